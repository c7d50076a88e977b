/*
 * Extends CatchingState. Start runs OnStart, calls GetBeCatcher, sets the throw animation and
 * plays the throw sound for the role; Update uses the base logic.
 */
using DG.Tweening;

public class ThrowState : CatchingState
{
	public ThrowState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}

	public override void End()
	{

	}

	public override void Init(string param)
	{

	}

	public override void Start()
	{
		OnStart();

		GetBeCatcher();


		this._ctrl.AnimatorComp.Throw(true);

		if (_ctrl.IsRole)
		{
			MgrMusic.Instance?.SoundPlayShot("Clip_Throw", MgrMusic.PlayType.Normal, 1);
		}
	}

	public override void Update()
	{
		base.Update();
	}
}

/*
 * Keeps a downed player limp. Start pushes the head down and resumes balance, and each Update
 * applies the LieDownOff ragdoll drive and fast-resumes balance. In water it switches to the swim
 * animation and drains health.
 */
using UnityEngine;

public class LieDownState : LandState
{
	private float _time = 0;

	public LieDownState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}

	public override bool CanMove()
	{
		return false;
	}

	public override void End()
	{
		this._ctrl.AnimatorComp.Swim(false);
	}

	public override void Init(string param)
	{

	}

	public override void Start()
	{
		base.Start();
		this._ctrl.JointComp.Head.Rigid.AddForce(Vector3.down * 40.0f, ForceMode.Impulse);
		this._ctrl.BalanceComp.Resume();
	}

	public override void Update()
	{
		if (PlayerStateCheck.IsInWater(this._ctrl))
		{
			this._ctrl.AnimatorComp.Climb(false);
			this._ctrl.AnimatorComp.Swim(true);
			DecreaseHp();
		}
		this._ctrl.BalanceComp.FastResume(Time.deltaTime);
		this._ctrl.JointComp.ActivateRagdoll(this._ctrl.JointComp.LieDownOff);
		this._ctrl.AnimatorComp.NoAction();
	}

	private void DecreaseHp()
	{
		// _time starts at 0, so damage lands on the first frame in water. Adding the interval
		// keeps leftover time, so there is one hit per DecreaseHpInterval.
		_time -= Time.deltaTime;
		if (_time <= 0)
		{
			_time += GameModeManager.JointCfg.DecreaseHpInterval;
			this._ctrl.OnDamage(null, 0, GameModeManager.GetDecreaseHp(_ctrl));
		}
	}
}

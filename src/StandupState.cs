/*
 * Brief stand-up phase. Start pushes the head down and starts a 0.6 s coroutine that moves to
 * Balance if the state is still StandUp. Until then, Update hands off to SwimBalance in water and
 * otherwise clears animation actions.
 */
using System.Collections;
using UnityEngine;

public class StandUpState : LandState
{
	private float _time;

	public StandUpState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}

	public override bool CanMove()
	{
		return false;
	}

	public override void End()
	{

	}

	public override void Init(string param)
	{

	}

	public override void Start()
	{
		base.Start();
		this._ctrl.JointComp.Head.Rigid.AddForce(Vector3.down * 40.0f, ForceMode.Impulse);
		this._ctrl.StartCoroutine(DelayStandUp());
	}

	private IEnumerator DelayStandUp()
	{
		yield return new WaitForSeconds(0.6f);
		if (this._ctrl.State == PlayerState.StandUp)
		{
			this._ctrl.SetBalanceState(PlayerState.Balance);
		}

	}

	public override void Update()
	{
		if (!LandCheck()) return;
		this._ctrl.AnimatorComp.NoAction();
	}
}

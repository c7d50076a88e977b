/*
 * Weak state. Start makes the ragdoll fully limp with DriveOff and clears the hands. Each Update
 * clears animation actions and calls Weak2UnBalance while BalanceComp.LieDownTime is positive.
 */
using UnityEngine;

public class WeakState : LandState
{
	public WeakState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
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
		this._ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
		this._ctrl.JointComp.ClearHand();
	}

	public override void Update()
	{
		this._ctrl.AnimatorComp.NoAction();

		if (this._ctrl.BalanceComp.LieDownTime > 0)
		{
			this._ctrl.BalanceComp.Weak2UnBalance();
		}
	}
}

/*
 * State after being thrown. Start stops pathing and makes the root, body and head limp while the
 * limbs keep PoseOn. Update moves to LieDown at once in water; otherwise it fast-resumes balance
 * and, once ground is within 1.2 below COMP, starts a 0.5 s coroutine that moves to LieDown.
 */
using System.Collections;
using UnityEngine;

public class ThrowInAirState : LandState
{
	/// <summary>
	/// Set when the landing coroutine starts, so Update starts it only once per Start.
	/// </summary>
	private bool _delayChange;

	public ThrowInAirState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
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
		this._delayChange = false;
		// AIPath has no null guard here and must be set.
		this._ctrl.AIPath.Stop();
		SetRagdoll();
	}

	/// <summary>
	/// Root, body and head get DriveOff, and every arm, leg and foot joint gets PoseOn.
	/// </summary>
	private void SetRagdoll()
	{
		this._ctrl.JointComp.Root.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.Root.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.Body.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.Body.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.Head.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.Head.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.UpperArm_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperLeg_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperLeg_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerLeg_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerLeg_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperLeg_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperLeg_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerLeg_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerLeg_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Foot_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Foot_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Foot_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Foot_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
	}

	public override void Update()
	{
		// Water wins over landing and switches to LieDown straight away.
		if (PlayerStateCheck.IsInWater(this._ctrl))
		{
			this._ctrl.SetBalanceState(PlayerState.LieDown);
			return;
		}
		this._ctrl.BalanceComp.FastResume(Time.deltaTime);
		this._ctrl.AnimatorComp.NoAction();
		// A 1.2-unit ray straight down from COMP, on the Ground layer only.
		if (!this._delayChange && Physics.Raycast(this._ctrl.JointComp.COMP.position, Vector3.down, 1.2f, (1 << LayerManager.Ground)))
		{
			this._ctrl.StartCoroutine(DelayLieDown());
		}
	}

	private IEnumerator DelayLieDown()
	{
		// Set before the wait, so Updates during the 0.5 s do not start a second coroutine.
		this._delayChange = true;
		yield return new WaitForSeconds(0.5f);
		// If the player left ThrowInAir during the wait, the switch is skipped.
		if (this._ctrl.State == PlayerState.ThrowInAir)
		{
			this._ctrl.SetBalanceState(PlayerState.LieDown);
		}
	}
}

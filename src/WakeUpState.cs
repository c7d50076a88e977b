/*
 * Wake-up sequence. Start resets the flags and runs a coroutine on GameModeManager that waits one
 * second, raises the player 4 units and enables ground checks. The first grounded Update sets the
 * upper body to PoseOn and the legs and feet to LieDownOff, then pushes the body and both upper
 * arms forward.
 */
using System.Collections;
using UnityEngine;

public class WakeUpState : LandState
{
	/// <summary>
	/// Latches after the first landing, so the pose and the impulses are applied once per Start.
	/// </summary>
	private bool _onGround = false;
	/// <summary>
	/// Stays false until DelayShow finishes, so no ground test runs during the first second.
	/// </summary>
	private bool _startCheck = false;

	public WakeUpState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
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
		var pos = _ctrl.Trans.position;
		pos.y = 9999;
	}

	/// <summary>
	/// Empty override: unlike the other land states, entering WakeUp leaves the current weapon as
	/// it is.
	/// </summary>
	protected override void OnStart()
	{
	}

	public override void Start()
	{
		base.Start();
		_onGround = false;
		_startCheck = false;

		// The coroutine runs on GameModeManager.Instance rather than on _ctrl, so its lifetime
		// follows that object.
		GameModeManager.Instance.StartCoroutine(DelayShow());
	}

	private IEnumerator DelayShow()
	{
		yield return new WaitForSeconds(1);
		var pos = _ctrl.Trans.position;
		// Vector3 is a struct, so the raised copy must be assigned back; for example, y = 1
		// becomes y = 5.
		pos.y += 4;
		_ctrl.Trans.position = pos;
		_startCheck = true;
	}

	public override void Update()
	{
		if (_startCheck && !_onGround && CheckOnGround())
		{
			_onGround = true;
			SetRagDoll();
			// Impulses of 20 along world forward (Vector3.forward), not along the player's facing.
			_ctrl.JointComp.Body.Rigid.AddForce(Vector3.forward * 20.0f, ForceMode.Impulse);
			_ctrl.JointComp.UpperArm_R.Rigid.AddForce(Vector3.forward * 20.0f, ForceMode.Impulse);
			_ctrl.JointComp.UpperArm_L.Rigid.AddForce(Vector3.forward * 20.0f, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Root, body, head and arms get PoseOn; legs and feet get LieDownOff.
	/// </summary>
	private void SetRagDoll()
	{
		_ctrl.JointComp.Root.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.Root.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.Body.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.Body.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.Head.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.Head.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.LowerArm_L.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
		_ctrl.JointComp.UpperLeg_R.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.UpperLeg_R.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.LowerLeg_R.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.LowerLeg_R.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.UpperLeg_L.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.UpperLeg_L.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.LowerLeg_L.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.LowerLeg_L.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.Foot_R.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.Foot_R.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.Foot_L.Joint.angularXDrive = _ctrl.JointComp.LieDownOff;
		_ctrl.JointComp.Foot_L.Joint.angularYZDrive = _ctrl.JointComp.LieDownOff;
	}
}

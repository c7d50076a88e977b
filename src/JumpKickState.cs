/*
 * Runs a jump kick on the ragdoll. Init turns a '|'-separated string into a direction, aims the
 * root joint along it, picks a target rotation and broadcasts the direction. Start turns on the
 * kick animation, sets the joint drives and subscribes to EVENT_JUMP_KICKING. Each Update eases
 * the root toward the target until _playing clears, then hands off to Equip, Balance or
 * SwimBalance.
 */
using UnityEngine;

public class JumpKickState : LandState
{
	/// <summary>
	/// Target root rotation chosen in Init and approached each Update.
	/// </summary>
	private Quaternion _qua;
	/// <summary>
	/// Set by Init; cleared by the kicking event or by End.
	/// </summary>
	private bool _playing = false;
	/// <summary>
	/// Seconds since Init, compared against the 2-second limit.
	/// </summary>
	private float _time = 0;

	public JumpKickState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}

	public override bool CanMove()
	{
		return false;
	}

	public override void End()
	{
		// End also clears _playing, so after a forced end the next Update hands off to another
		// state.
		this._ctrl.AnimatorComp.KickAtk(false);
		JumpKickEnd();
		_ctrl.Notify.release(NotifyType.EVENT_JUMP_KICKING, JumpKickEnd);
	}

	public override void Init(string param)
	{
		var dir = ValueParseTool.ToVector(param, '|');
		// For the role, dir is first turned by the main camera's yaw, so the input is read
		// relative to the camera; other controllers use dir as given.
		if (this._ctrl.IsRole)
		{
			this._ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * Quaternion.LookRotation(dir));
			// The target adds a -90° X turn and a Y turn from integer Random.Range(65, 90). The
			// upper bound is excluded, so the Y turn is 65 to 89 degrees.
			_qua = Quaternion.Inverse(Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * Quaternion.LookRotation(ValueParseTool.ToVector(param, '|')) * Quaternion.Euler(-90, 0, 0) * Quaternion.Euler(0, Random.Range(65, 90), 0));
		}
		else
		{
			this._ctrl.JointComp.Root.Joint.targetRotation = Quaternion.LookRotation(dir);

			_qua = Quaternion.Inverse(Quaternion.LookRotation(dir) * Quaternion.Euler(-90, 0, 0) * Quaternion.Euler(0, Random.Range(65, 90), 0));
		}

		_ctrl.Notify.broadcast(NotifyType.EVENT_JUMPKICKDATA, dir);
		_time = 0;
		_playing = true;
	}

	public override void Start()
	{
		base.Start();

		_ctrl.Notify.add(NotifyType.EVENT_JUMP_KICKING, JumpKickEnd);
		this._ctrl.AIPath?.Stop();
		this._ctrl.AnimatorComp.NoAction();
		this._ctrl.AnimatorComp.KickAtk(true);
		SetJoint();
		_ctrl.JointComp.FeetContact.RefreshCameraTime();
	}

	public override void Update()
	{
		// Runs before the water check, so actions are cleared even on the frame the state is left.
		this._ctrl.AnimatorComp.NoAction();
		if (PlayerStateCheck.IsInWater(_ctrl))
		{
			this._ctrl.SetBalanceState(PlayerState.SwimBalance);
			return;
		}

		// Once the kick is over, a weapon whose Container is this controller leads to Equip;
		// anything else leads to Balance.
		if (!_playing)
		{
			if (_ctrl.CurWpon != null && _ctrl.CurWpon.Container == _ctrl)
			{
				this._ctrl.SetBalanceState(PlayerState.Equip);
				return;
			}

			this._ctrl.SetBalanceState(PlayerState.Balance);
			return;
		}


		// The step is t = 4 × deltaTime. At 60 fps that is about 0.067, so each frame covers
		// roughly 7% of the remaining rotation.
		this._ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Lerp(this._ctrl.JointComp.Root.Joint.targetRotation, _qua, 4.0f * Time.deltaTime);

		_time += Time.deltaTime;
		// If the event has not arrived within 2 s, End is forced and the next Update switches
		// state.
		if (_time >= 2)
		{
			Debug.LogError("出现飞踢错误，重置状态");
			End();
		}
	}

	private void JumpKickEnd()
	{
		_playing = false;
	}

	private void SetJoint()
	{
		this._ctrl.JointComp.Root.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Root.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Body.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Body.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.Head.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.Head.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.UpperArm_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_R.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
		this._ctrl.JointComp.UpperLeg_R.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.UpperLeg_R.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.LowerLeg_R.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.LowerLeg_R.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.UpperLeg_L.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.UpperLeg_L.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.LowerLeg_L.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.LowerLeg_L.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.Foot_R.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.Foot_R.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.Foot_L.Joint.angularXDrive = this._ctrl.JointComp.LieDownOff;
		this._ctrl.JointComp.Foot_L.Joint.angularYZDrive = this._ctrl.JointComp.LieDownOff;
	}
}

/*
 * Holds the legs still while the lower body is idle. It can go on to run or to jump kick. On each
 * FixUpdate, Stand eases every leg joint back to its rest target and presses both feet toward the
 * ground.
 */
using UnityEngine;

public class State_LowerIdle : AnimatorState
{
	protected override AnimatorLayer _animLayer => AnimatorLayer.Lower;

	public State_LowerIdle(string name, PlayerCtrl ctrl) : base(name, ctrl)
	{
	}

	public override void Init()
	{
		_transitionList.Add(
			new Transition_LowerIdle2Run(
				this
				, _animator.Lower.LowerRun
				, _animator.Params));

		_transitionList.Add(
			new Transition_LowerIdle2JumpKick(
				this
				, _animator.Lower.LowerJumpKick
				, _animator.Params));
	}

	/// <summary>
	/// Left empty, so the next lower state starts from whatever leg pose idle last set.
	/// </summary>
	public override void End()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void FixUpdate()
	{
		base.FixUpdate();

		Stand();
	}

	private void Stand()
	{
		// Lerp rates match the fast-run rest branch: right leg 8 and 17, left leg 7 and 18, each
		// scaled by fixedDeltaTime.
		_joints.UpperLeg_R.Joint.targetRotation =
			Quaternion.Lerp(_joints.UpperLeg_R.Joint.targetRotation,
				_joints.UpperRightLegTarget, 8 * Time.fixedDeltaTime);

		_joints.LowerLeg_R.Joint.targetRotation =
			Quaternion.Lerp(_joints.LowerLeg_R.Joint.targetRotation,
				_joints.LowerRightLegTarget, 17 * Time.fixedDeltaTime);

		// Each foot is pushed twice per call: once scaled by Time.deltaTime here, and once by
		// Time.fixedDeltaTime below.
		_joints.Foot_R.Rigid.AddForce(
			-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.Impulse);

		_joints.Foot_L.Rigid.AddForce(
			-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.Impulse);

		_joints.UpperLeg_L.Joint.targetRotation =
			Quaternion.Lerp(_joints.UpperLeg_L.Joint.targetRotation,
				_joints.UpperLeftLegTarget, 7 * Time.fixedDeltaTime);

		_joints.LowerLeg_L.Joint.targetRotation =
			Quaternion.Lerp(_joints.LowerLeg_L.Joint.targetRotation,
				_joints.LowerLeftLegTarget, 18 * Time.fixedDeltaTime);

		_joints.Foot_R.Rigid.AddForce(
			-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);

		_joints.Foot_L.Rigid.AddForce(
			-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);
	}
}

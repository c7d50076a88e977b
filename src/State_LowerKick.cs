/*
 * Sets the lower body's jump-kick leg pose once in Start: the left leg straight at identity, the
 * right upper and lower leg bent slightly in x. The state then holds that pose, with no per-frame
 * work, until its transition returns it to lower idle.
 */
using UnityEngine;

public class State_LowerKick : AnimatorState
{
	protected override AnimatorLayer _animLayer => AnimatorLayer.Lower;

	public State_LowerKick(string name, PlayerCtrl ctrl) : base(name, ctrl)
	{
	}

	public override void Init()
	{
		_transitionList.Add(
			new Transition_JumpKickAtk2LowerIdle(
				this
				, _animator.Lower.LowerIdle
				, _animator.Params));
	}

	public override void End()
	{
	}

	public override void Start()
	{
		base.Start();

		_joints.UpperLeg_L.Joint.targetRotation = new Quaternion(0, 0, 0, 1);
		_joints.LowerLeg_L.Joint.targetRotation = new Quaternion(0, 0, 0, 1);

		_joints.UpperLeg_R.Joint.targetRotation = new Quaternion(-0.1f, 0, 0, 1);
		_joints.LowerLeg_R.Joint.targetRotation = new Quaternion(-0.3f, 0, 0, 1);
	}

	public override void Update()
	{
		base.Update();
	}

	public override void FixUpdate()
	{
		base.FixUpdate();
	}
}

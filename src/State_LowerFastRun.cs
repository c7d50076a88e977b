/*
 * Drives the legs during a fast run. It reuses the run state and replaces its stepping routine
 * with an alternating gait. Start raises AddSpeedPercent to 0.7, a 70% bonus that the jump kick
 * multiplies into its launch speed. Walking starts a step on whichever foot is behind, lifts that
 * leg a little more on each physics tick for half of StepDuration, then hands over to the other
 * leg. A leg that is not stepping eases back to its rest pose, and the feet are pushed down. On
 * exit the balance state is restored unless the next state rules it out.
 */
using UnityEngine;

public class State_LowerFastRun : State_LowerRun
{
	protected override AnimatorLayer _animLayer => AnimatorLayer.Lower;

	public override void Init()
	{
		_transitionList.Add(
			new Transition_FastRun2Idle(
				this,
				_animator.Lower.LowerIdle,
				_animator.Params));

		_transitionList.Add(
			new Transition_FastRun2Run(
				this,
				_animator.Lower.LowerRun,
				_animator.Params));
	}

	public override void End()
	{
		base.End();

		// Balance is restored only while power remains and the character is not going into Equip,
		// Die, HitFly or JumpKick.
		if (_ctrl.BalanceComp.Power > 0 && _ctrl.State != PlayerState.Equip && _ctrl.State != PlayerState.Die
		                                && _ctrl.State != PlayerState.HitFly &&
		                                _ctrl.State != PlayerState.JumpKick)
		{
			_ctrl.SetBalanceState(PlayerState.Balance);
		}
	}

	public State_LowerFastRun(string name, PlayerCtrl ctrl) : base(name, ctrl)
	{
	}

	public override void Start()
	{
		base.Start();
		
		_ctrl.AddSpeedPercent = 0.7f;
	}

	protected override void Walking()
	{
		// Compares world z positions. The foot with the smaller z starts a step, but only if no
		// step is running and that side's alert is clear. Both alerts are then set, which blocks
		// these checks while they stay set.
		if (WalkForward)
		{
			if (_joints.Foot_R.trans.position.z < _joints.Foot_L.trans.position.z && !StepLeft && !Alert_Leg_Right)
			{
				StepRight = true;
				Alert_Leg_Right = true;
				Alert_Leg_Left = true;
			}

			if (_joints.Foot_R.trans.position.z > _joints.Foot_L.trans.position.z && !StepRight && !Alert_Leg_Left)
			{
				StepLeft = true;
				Alert_Leg_Left = true;
				Alert_Leg_Right = true;
			}
		}

		if (StepRight)
		{
			// The step timer counts physics time, and the stepping foot is pressed down with
			// FeetMountForce × fixedDeltaTime on each tick.
			Step_R_timer += Time.fixedDeltaTime;

			_joints.Foot_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);

			if (WalkForward)
			{
				// These target changes add up on every tick: the stepping upper leg gains
				// 0.09×StepHeight in x, its lower leg loses twice that, and the other upper leg
				// loses 0.06×StepHeight. For example, StepDuration 0.4 and fixedDeltaTime 0.02
				// give a 0.2 s half-step, about ten ticks, so the upper leg's x rises by roughly
				// 0.9×StepHeight.
				_joints.UpperLeg_R.Joint.targetRotation = new Quaternion(
						_joints.UpperLeg_R.Joint.targetRotation.x
						+ 0.09f * GameModeManager.JointCfg.StepHeight,
						_joints.UpperLeg_R.Joint.targetRotation.y,
						_joints.UpperLeg_R.Joint.targetRotation.z,
						_joints.UpperLeg_R.Joint.targetRotation.w);

				_joints.LowerLeg_R.Joint.targetRotation = new Quaternion(
						_joints.LowerLeg_R.Joint.targetRotation.x
						- 0.09f * GameModeManager.JointCfg.StepHeight * 2f,
						_joints.LowerLeg_R.Joint.targetRotation.y,
						_joints.LowerLeg_R.Joint.targetRotation.z,

					_joints.LowerLeg_R.Joint.targetRotation.w);

				_joints.UpperLeg_L.Joint.targetRotation = new Quaternion(
					_joints.UpperLeg_L.Joint.targetRotation.x
					- 0.12f * GameModeManager.JointCfg.StepHeight / 2f,
					_joints.UpperLeg_L.Joint.targetRotation.y,
					_joints.UpperLeg_L.Joint.targetRotation.z,
					_joints.UpperLeg_L.Joint.targetRotation.w);
			}

			// Subtracting half the duration, rather than resetting to zero, carries the leftover
			// time into the next step. The other leg takes over only while still walking forward.
			if (Step_R_timer > GameModeManager.JointCfg.StepDuration * 0.5f)
			{
				Step_R_timer -= GameModeManager.JointCfg.StepDuration * 0.5f;
				StepRight = false;

				if (WalkForward)
				{
					StepLeft = true;
				}
			}
		}
		else
		{
			// Eases the leg toward its rest targets at 8 and 17 per second of physics time; at
			// fixedDeltaTime 0.02 that is 16% and 34% of the way per tick.
			_joints.UpperLeg_R.Joint.targetRotation =
				Quaternion.Lerp(_joints.UpperLeg_R.Joint.targetRotation,
					_joints.UpperRightLegTarget, 8 * Time.fixedDeltaTime);

			_joints.LowerLeg_R.Joint.targetRotation =
				Quaternion.Lerp(_joints.LowerLeg_R.Joint.targetRotation,
					_joints.LowerRightLegTarget, 17 * Time.fixedDeltaTime);

			// When neither leg steps, both else branches run, so each foot is pushed down twice
			// per tick.
			_joints.Foot_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);

			_joints.Foot_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);
		}
		//—————————————————————————左脚———————————————————————————
		if (StepLeft)
		{
			Step_L_timer += Time.fixedDeltaTime;
			_joints.Foot_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);

			//移动需要抬脚
			if (WalkForward)
			{
				_joints.UpperLeg_L.Joint.targetRotation =
					new Quaternion(
						_joints.UpperLeg_L.Joint.targetRotation.x
						+ 0.09f * GameModeManager.JointCfg.StepHeight,
						_joints.UpperLeg_L.Joint.targetRotation.y,
						_joints.UpperLeg_L.Joint.targetRotation.z,
						_joints.UpperLeg_L.Joint.targetRotation.w);

				_joints.LowerLeg_L.Joint.targetRotation = new Quaternion(
						_joints.LowerLeg_L.Joint.targetRotation.x
						- 0.09f * GameModeManager.JointCfg.StepHeight * 2f,
						_joints.LowerLeg_L.Joint.targetRotation.y,
						_joints.LowerLeg_L.Joint.targetRotation.z,
						_joints.LowerLeg_L.Joint.targetRotation.w);

				_joints.UpperLeg_R.Joint.targetRotation = new Quaternion(
					_joints.UpperLeg_R.Joint.targetRotation.x
					- 0.12f * GameModeManager.JointCfg.StepHeight / 2f,
					_joints.UpperLeg_R.Joint.targetRotation.y,
					_joints.UpperLeg_R.Joint.targetRotation.z,
					_joints.UpperLeg_R.Joint.targetRotation.w);
			}

			// Mirror of the right leg's hand-over. The left leg eases back slightly differently,
			// at rates 7 and 18.
			if (Step_L_timer > GameModeManager.JointCfg.StepDuration * 0.5f)
			{
				Step_L_timer -= GameModeManager.JointCfg.StepDuration * 0.5f;
				StepLeft = false;

				if (WalkForward)
				{
					StepRight = true;
				}
			}
		}
		else
		{
			_joints.UpperLeg_L.Joint.targetRotation =
				Quaternion.Lerp(_joints.UpperLeg_L.Joint.targetRotation,
					_joints.UpperLeftLegTarget, 7 * Time.fixedDeltaTime);

			_joints.LowerLeg_L.Joint.targetRotation =
				Quaternion.Lerp(_joints.LowerLeg_L.Joint.targetRotation,
					_joints.LowerLeftLegTarget, 18 * Time.fixedDeltaTime);

			_joints.Foot_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);

			_joints.Foot_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime,
				ForceMode.Impulse);
		}
	}
}

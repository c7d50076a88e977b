/*
 * Runs alternating left and right heavy punches on the upper body of a physics-driven character by
 * setting joint target rotations. Each punch is a coroutine started on the controller. Start
 * throws the first punch and subscribes ChoosePunch to MoveJoy, so every joystick event can throw
 * the next one. A punch first takes a wind-up pose and turns toward the nearest player if there is
 * one. After 0.1 s it strikes: it may add impulses, raises a damage-check flag and starts a delay
 * coroutine that later restores the arm. End unsubscribes, stops the coroutines and resets the
 * arms and the mass scale.
 */
using System.Collections;
using UnityEngine;

public class State_HeavyPunch : AnimatorState
{
	/// <summary>
	/// These flags are true from the start of a punch until its delay coroutine restores that arm.
	/// They stop a second punch on the same side, and together they tell the animator whether any
	/// punch is still active.
	/// </summary>
	protected bool _punchingLeft;
	protected bool _punchingRight;
	protected bool controlBody;
	/// <summary>
	/// Set to Time.time + 0.1 whenever a punch starts. ChoosePunch starts nothing before this time.
	/// </summary>
	protected float _nextPunchTime;
	protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

	/// <summary>
	/// One cached 0.1-second wait, shared by both punch coroutines and both delay coroutines.
	/// </summary>
	protected YieldInstruction _waitPunch = new WaitForSeconds(0.1f);

	private float _moveSpeed = 10f;

	/// <summary>
	/// Says which side throws next: false means left. Each punch that starts flips it.
	/// </summary>
	protected bool _preLeft;
	/// <summary>
	/// Handles to the latest coroutines, kept so End can stop them.
	/// </summary>
	private IEnumerator _leftYield;
	private IEnumerator _rightYield;
	private IEnumerator _delayLeftYield;
	private IEnumerator _delayRightYield;

	private PlayerCtrl _target;

	public State_HeavyPunch(string name, PlayerCtrl ctrl) : base(name, ctrl)
	{
		// While this is true, each punch also twists the Body joint toward the punching side.
		controlBody = true;
	}

	public override void Init()
	{
		_transitionList.Add(
			new Transition_HeavyPunch2UpperIdle(
				this
				, _animator.Upper.UpperIdle
				, _animator.Params));
	}

	public override void End()
	{
		_punchingLeft = false;
		_punchingRight = false;
		if (_leftYield != null)
		{
			_ctrl.StopCoroutine(_leftYield);
		}

		if (_rightYield != null)
		{
			_ctrl.StopCoroutine(_rightYield);
		}

		// The delay handles are never set back to null. So once a side has struck, every later End
		// stops that handle again and restores that arm. This also clears a damage flag left on
		// when a punch is cut off between its strike and its reset.
		if (_delayLeftYield != null)
		{
			_ctrl.StopCoroutine(_delayLeftYield);
			_animator.Params.HeavyLeftCheckingDmg = false;
			_joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
			_joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;
		}

		if (_delayRightYield != null)
		{
			_ctrl.StopCoroutine(_delayRightYield);
			_animator.Params.HeavyRightCheckingDmg = false;
			_joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
			_joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;
		}

		// Pairs with the add in Start; without it, joystick events would keep starting punches
		// after the state has ended.
		_ctrl.Notify.release(EventKey.MoveJoy, ChoosePunch);

		_ctrl.Notify.broadcast(EventKey.ChangeAttackType);

		// Undoes the mass scale of 3 set in Start.
		_ctrl.JointComp.SetMassScale(1);
	}

	public override void Start()
	{
		base.Start();

		// Punches once straight away; after that, MoveJoy events start further punches.
		ChoosePunch();

		_ctrl.Notify.add(EventKey.MoveJoy, ChoosePunch);

		_ctrl.JointComp.SetMassScale(3);
	}

	private void ChoosePunch()
	{
		// The nearest player is looked up again on every call and may be null. If it is null, the
		// punch keeps the current facing.
		_target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 12, false, 70);

		// Both blocks run in one call, but they never both start a punch. StartCoroutine runs
		// Punch_Left up to its first yield, and that sets _nextPunchTime to Time.time + 0.1, so
		// the right block's time check fails until 0.1 s later.
		if (!_preLeft && !_punchingLeft)
		{
			if (Time.time >= _nextPunchTime)
			{
				_preLeft = true;
				_leftYield = Punch_Left();
				_ctrl.StartCoroutine(_leftYield);

				if (_ctrl.IsRole)
				{
					_ctrl.PlayerAttackClip(3);
				}
			}
		}

		if (_preLeft && !_punchingRight)
		{
			if (Time.time >= _nextPunchTime)
			{
				_preLeft = false;
				_rightYield = Punch_Right();
				_ctrl.StartCoroutine(_rightYield);

				if (_ctrl.IsRole)
				{
					_ctrl.PlayerAttackClip(3);
				}
			}
		}
	}

	protected IEnumerator Punch_Left()
	{
		// Second guard against overlapping punches on the same side, in case the coroutine is
		// started while one is running.
		if (_punchingLeft)
		{
			yield break;
		}

		_punchingLeft = true;
		_nextPunchTime = Time.time + 0.1f;

		if (controlBody)
		{
			_joints.Body.Joint.targetRotation = new Quaternion(-0.05f, -0.2f, 0, 1);
		}

		// Wind-up pose. The left arm is drawn in, and the right arm is held as a guard.
		_joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.6f, 0, 0, 1);
		_joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.4f, 0, 1);
		_joints.UpperArm_R.Joint.targetRotation = new Quaternion(-0.2f, 0, 0.2f, 1);
		_joints.LowerArm_R.Joint.targetRotation = new Quaternion(1f, 0, 0, 1);

		if (_target != null)
		{
			// Flattens the direction to the target so only the heading changes. The look
			// rotation's x is swapped for the root's current x, then the inverse is written to the
			// root joint target.
			Vector3 dir = (_target.Trans.position - _ctrl.Trans.position).normalized;
			dir.y = 0;
			Quaternion look = Quaternion.LookRotation(dir);
			look.x = _ctrl.JointComp.Root.Joint.targetRotation.x;
			_ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(look);
		}

		yield return _waitPunch;

		// End clears this flag, so a punch cancelled during the wait skips its strike.
		if (_punchingLeft)
		{
			if (controlBody)
			{
				_joints.Body.Joint.targetRotation = new Quaternion(-0.05f, -0.5f, 0, 1);
			}

			_joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.6f, 0, 0, 1);
			// The strike differs from the wind-up only in a larger body twist and the lower left
			// arm's w component.
			_joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.4f, 0, 0.44f);
			_joints.UpperArm_R.Joint.targetRotation = new Quaternion(-0.2f, 0, 0.2f, 1);
			_joints.LowerArm_R.Joint.targetRotation = new Quaternion(1f, 0, 0, 1);

			if (_ctrl.State != PlayerState.BalanceButBeCatching)
			{
				Vector3 dir = _joints.Root.trans.forward;
				dir.y = 0;

				// Impulses are added only when the character is standing still and not being
				// caught. The hand gets PunchForce along the flattened forward, and the body gets
				// ten times that along the unflattened forward. For example, PunchForce 5 gives
				// impulses of 5 and 50.
				if (!_ctrl.AnimatorComp.Params.Move)
				{
					_joints.Hand_L.Rigid.AddForce(dir * GameModeManager.JointCfg.PunchForce
						, ForceMode.Impulse);

					_joints.Body.Rigid.AddForce(_joints.Root.trans.forward * GameModeManager.JointCfg.PunchForce * 10
						, ForceMode.Impulse);
				}
			}

			_animator.Params.HeavyLeftCheckingDmg = true;

			_delayLeftYield = DelayCoroutine_Left();
			_ctrl.StartCoroutine(_delayLeftYield);
		}
	}

	/// <summary>
	/// Timing from the punch start: strike at 0.1 s, damage check open from 0.1 s to 0.2 s, arm
	/// restored and flag cleared at about 0.3 s.
	/// </summary>
	private IEnumerator DelayCoroutine_Left()
	{
		yield return _waitPunch;

		_animator.Params.HeavyLeftCheckingDmg = false;

		yield return new WaitForSeconds(0.1f);

		_joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
		_joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;

		_punchingLeft = false;

		// Passes false only when neither side is still mid-punch.
		_ctrl.AnimatorComp.HeavyPunch(_punchingLeft || _punchingRight);
	}

	protected IEnumerator Punch_Right()
	{
		if (_punchingRight)
		{
			yield break;
		}

		// Mirrors Punch_Left with the signs flipped. In its strike only the body twist grows, from
		// 0.2 to 0.5, and the arm pose repeats the wind-up.
		_nextPunchTime = Time.time + 0.1f;
		_punchingRight = true;

		if (controlBody)
		{
			_joints.Body.Joint.targetRotation = new Quaternion(-0.05f, 0.2f, 0, 1);
		}

		_joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.2f, 0, -0.2f, 1);
		_joints.LowerArm_L.Joint.targetRotation = new Quaternion(-1f, 0, 0, 1);
		_joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.6f, 0, 0, 1);
		_joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, -0.4f, 0, 1);

		if (_target != null)
		{
			Vector3 dir = (_target.Trans.position - _ctrl.Trans.position).normalized;
			dir.y = 0;
			Quaternion look = Quaternion.LookRotation(dir);
			look.x = _ctrl.JointComp.Root.Joint.targetRotation.x;
			_ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(look);
		}

		yield return _waitPunch;

		if (_punchingRight)
		{
			if (controlBody)
			{
				_joints.Body.Joint.targetRotation = new Quaternion(-0.05f, 0.5f, 0, 1);
			}

			_joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.2f, 0, -0.2f, 1);
			_joints.LowerArm_L.Joint.targetRotation = new Quaternion(-1f, 0, 0, 1);
			_joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.6f, 0, 0, 1);
			_joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, -0.4f, 0, 1);

			// The same two conditions as the left punch, written as one test.
			if (_ctrl.State != PlayerState.BalanceButBeCatching && !_ctrl.AnimatorComp.Params.Move)
			{
				Vector3 dir = _joints.Root.trans.forward;
				dir.y = 0;

				_joints.Hand_R.Rigid.AddForce(dir * GameModeManager.JointCfg.PunchForce,
					ForceMode.Impulse);

				_joints.Body.Rigid.AddForce(_joints.Root.trans.forward * GameModeManager.JointCfg.PunchForce * 10,
					ForceMode.Impulse);
			}

			_animator.Params.HeavyRightCheckingDmg = true;

			_delayRightYield = DelayCoroutine_Right();
			_ctrl.StartCoroutine(_delayRightYield);
		}
	}

	private IEnumerator DelayCoroutine_Right()
	{
		yield return _waitPunch;

		_animator.Params.HeavyRightCheckingDmg = false;

		yield return new WaitForSeconds(0.1f);

		_joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
		_joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;

		_punchingRight = false;

		_ctrl.AnimatorComp.HeavyPunch(_punchingLeft || _punchingRight);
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

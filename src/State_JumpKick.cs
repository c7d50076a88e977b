/*
 * Performs a jump kick as an upper-layer state. A direction is cached from ChangeVelDir events.
 * Start resets a watchdog timer and, unless a kick is already running, launches the KickAtking
 * coroutine. The coroutine makes the player invincible, stiffens the body, sets the root's
 * velocity and facing from that direction, then runs timed phases: arm pose, damage window,
 * recovery. End undoes the invincibility, drives, tilt and flags, and stops the coroutine. Update
 * forces End after 2 seconds.
 */
using System.Collections;
using UnityEngine;

public class State_JumpKick : AnimatorState
{
	protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

	/// <summary>
	/// True while KickAtking runs. Start does not launch a second kick while it is set.
	/// </summary>
	protected bool _hasKick;

	/// <summary>
	/// The latest direction from ChangeVelDir. Its y is zeroed when a kick starts.
	/// </summary>
	private Vector3 _dir;

	/// <summary>
	/// Seconds since Start, read by the watchdog in Update.
	/// </summary>
	private float _time;

	private IEnumerator _curYield;

	public State_JumpKick(string name, PlayerCtrl ctrl) : base(name, ctrl)
	{
	}

	public override void Init()
	{
		// Subscribed once in Init rather than in Start, so the cached direction keeps tracking
		// ChangeVelDir while other states run.
		_ctrl.Notify.add<Vector3>(EventKey.ChangeVelDir, SetKickDir);

		_transitionList.Add(
			new Transition_JumpKickAtk2UpperIdle(
				this
				, _animator.Upper.UpperIdle
				, _animator.Params));
	}

	public override void End()
	{
		_ctrl.SetInvinsible(false);
		//出去的动作需要恢复一下
		_joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
		_joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;

		// Zeroes the x and z components of the root joint target and keeps y and w.
		var q = _joints.Root.Joint.targetRotation;
		q.x = 0;
		q.z = 0;
		_joints.Root.Joint.targetRotation = q;

		_hasKick = false;

		_animator.KickAtk(false);
		_animator.Params.KickCheckingDmg = false;

		_ctrl.Notify.broadcast(EventKey.KickCollEnd);

		// Stopping the coroutine keeps it from reopening the damage check or broadcasting
		// KickCollEnd after the state has ended.
		if (_curYield != null)
		{
			_ctrl.StopCoroutine(_curYield);
		}
	}

	public override void Start()
	{
		base.Start();

		_time = 0;

		if (!_hasKick)
		{
			_ctrl.OnDamage();
			_curYield = KickAtking();
			_ctrl.StartCoroutine(_curYield);
		}
	}

	private void SetKickDir(Vector3 dir)
	{
		_dir = dir;
	}

	protected IEnumerator KickAtking()
	{
		_ctrl.SetInvinsible(true);
		_hasKick = true;

		_dir.y = 0;

		//身体要锁住
		_joints.Body.Joint.angularXDrive = _joints.BalanceOn;
		// BalanceOn replaces the core stiffness until End puts CoreStiffness back.
		_joints.Body.Joint.angularYZDrive = _joints.BalanceOn;

		//加速度 = 朝向 * 当前速度
		_ctrl.JointComp.Root.Rigid.velocity
			= _ctrl.WindVel 
			  + Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * new Vector3(_dir.x, 0, _dir.z) *
			  _ctrl.CurSpeed * (1 + _ctrl.AddSpeedPercent) + new Vector3(0, _ctrl.JointComp.Root.Rigid.velocity.y, 0);

		//且目标朝向为该方向
		Quaternion local =
			Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) *
			Quaternion.LookRotation(new Vector3(_dir.x, 0, _dir.z));

		// The velocity set above is the camera-yaw-rotated direction times CurSpeed × (1 +
		// AddSpeedPercent), plus WindVel, with the vertical speed kept. For example, CurSpeed 6
		// with the fast-run bonus of 0.7 gives 10.2. Here the look rotation's x is replaced by the
		// root's current x before the inverse is written.
		local.x = _ctrl.JointComp.Root.Joint.targetRotation.x;

		_ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(local);

		// Uses the raw cached _dir, not the camera-rotated one. For example, _dir (1, 0, 0) passes
		// (18, 9, 0).
		_ctrl.JointComp.SetVelocity(_dir * 18 + Vector3.up * 9);

		if (_ctrl.IsRole)
		{
			MgrMusic.Instance?.SoundPlayShot("Clip_JumpKick", MgrMusic.PlayType.Unique);
		}
		
		// Timing from launch: arms posed at 0.1 s, damage check on from 0.15 s to 0.95 s, kick
		// finished at 1.15 s.
		yield return new WaitForSeconds(0.1f);

		_joints.UpperArm_R.Joint.targetRotation = new Quaternion(0f, 0, -0.3f, 1);
		_joints.LowerArm_R.Joint.targetRotation = new Quaternion(0, 0, -0.1f, 1);
		_joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.5f, -0.5f, -0.3f, 1);
		_joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.5f, -1f, 1);

		yield return new WaitForSeconds(0.05f);

		_animator.Params.KickCheckingDmg = true;

		yield return new WaitForSeconds(0.8f);

		_animator.Params.KickCheckingDmg = false;

		yield return new WaitForSeconds(0.2f);

		_hasKick = false;
	
		_animator.KickAtk(false);

		_ctrl.Notify.broadcast(EventKey.KickCollEnd);
	}

	public override void Update()
	{
		base.Update();
		_time += Time.deltaTime;

		// Watchdog: if the state is still active 2 s after Start, End is called directly, without
		// any transition.
		if (_time >= 2)
		{
			Debug.LogError("出现错误");
			End();
		}
	}

	public override void FixUpdate()
	{
		base.FixUpdate();
	}
}

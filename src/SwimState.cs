/*
 * Swimming state. Start resets the timers and, for the role, plays the swim sound. Each Update
 * clears the other action animations and picks the next step in priority order: climb, keep
 * swimming while losing health, limp arms over water, or return to Balance. End stops the swim
 * animation and the sound.
 */
using UnityEngine;
using DG.Tweening;

public class SwimState : PlayerStateBase
{
	private float _time = 0;
	private Vector3 _dir;
	private RaycastHit _hit;

	public SwimState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}
	public override bool CanMove()
	{
		return true;
	}

	public override void End()
	{
		this._ctrl.AnimatorComp.Swim(false);
		if (_ctrl.IsRole)
		{
			MgrMusic.Instance?.PauseClip("Clip_Swimming");
		}

	}

	public override void Init(string param)
	{

	}

	public override void Start()
	{
		OnStart();
		// Zero makes the first DecreaseHp call apply damage at once.
		_time = 0;
		_ctrl.BalanceComp.ResumeTime = 0;
		if (_ctrl.IsRole)
		{
			MgrMusic.Instance?.SoundPlayShot("Clip_Swimming", MgrMusic.PlayType.Normal, 1);
		}
	}

	public override void Update()
	{
		this._ctrl.AnimatorComp.Punch(false);
		this._ctrl.AnimatorComp.Catch(false);
		this._ctrl.AnimatorComp.Catching(false);
		this._ctrl.AnimatorComp.Climb(false);
		this._ctrl.AnimatorComp.Climbing(false);
		this._ctrl.AnimatorComp.Throw(false);
		this._ctrl.AnimatorComp.Struggle(false);
		CheckGround();
	}

	private void CheckGround()
	{
		// Checked first, so a grabbable ledge within 2 units wins over staying in water.
		if (PlayerStateCheck.CanClimb(this._ctrl))
		{
			this._ctrl.SetBalanceState(PlayerState.Climb);
		}
		else if (PlayerStateCheck.IsInWater(this._ctrl))
		{
			this._ctrl.AnimatorComp.Climb(false);
			this._ctrl.AnimatorComp.Swim(true);
			this._ctrl.JointComp.DeactivateRagdoll_Swim();
			DecreaseHp();
		}
		else if (Physics.SphereCast(this._ctrl.JointComp.COMP.position, 0.5f, Vector3.down, out _hit, 0.6f, (1 << LayerManager.Water)))
		{
			this._ctrl.AnimatorComp.Climb(false);
			this._ctrl.AnimatorComp.Swim(true);
			this._ctrl.JointComp.DeactivateRagdoll_Swim();
			DecreaseHp();
		}
		else if (PlayerStateCheck.IsOnWater(this._ctrl))
		{
			SetArmsRagdoll();
		}
		else
		{
			this._ctrl.SetBalanceState(PlayerState.Balance);
		}
	}

	/// <summary>
	/// Only the four arm joints get DriveOff; the drives on the other joints stay as they were.
	/// </summary>
	private void SetArmsRagdoll()
	{
		this._ctrl.JointComp.UpperArm_R.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.LowerArm_R.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.UpperArm_L.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.LowerArm_L.Joint.angularXDrive = this._ctrl.JointComp.DriveOff;
		this._ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = this._ctrl.JointComp.DriveOff;
	}

	private void DecreaseHp()
	{
		// The interval accumulates leftover time; for example, an interval of 1 at 60 fps gives
		// one hit every 60 frames.
		_time -= Time.deltaTime;
		if (_time <= 0)
		{
			_time += GameModeManager.JointCfg.DecreaseHpInterval;
			this._ctrl.OnDamage(null, 0, GameModeManager.GetDecreaseHp(_ctrl));
		}
	}
}

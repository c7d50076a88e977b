/*
 * Base class for on-land states. Start runs the shared OnStart, LandCheck moves to SwimBalance
 * when in water, and CheckOnGround wraps the ground probe. ResumePower meters automatic power
 * recovery.
 */
using UnityEngine;

public abstract class LandState : PlayerStateBase
{
	private float _resumePowerTime;
	private RaycastHit _hit;
	private float _remainPower;
	private float _resumeInterval;

	public LandState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
	{

	}

	public override void Start()
	{
		OnStart();
	}

	public bool LandCheck()
	{
		if (PlayerStateCheck.IsInWater(this._ctrl))
		{
			this._ctrl.SetBalanceState(PlayerState.SwimBalance);
			return false;
		}

		return true;
	}

	protected bool CheckOnGround()
	{
		return PlayerStateCheck.IsOnGround(this._ctrl);
	}

	/// <summary>
	/// 恢复体力
	/// </summary>
	public void ResumePower()
	{
		// Remembers the last power value. Any drop pushes recovery back by DelayResumePowerTime;
		// after that, AutoResumePower fires once every ResumePowerInveral seconds.
		if (this._ctrl.BalanceComp.Power > _remainPower)
		{
			_remainPower = _ctrl.BalanceComp.Power;
		}
		else if (this._ctrl.BalanceComp.Power < _remainPower)
		{
			_resumePowerTime = Time.time + GameModeManager.JointCfg.DelayResumePowerTime;
			_remainPower = this._ctrl.BalanceComp.Power;
		}

		if (Time.time > _resumePowerTime)
		{
			_resumeInterval -= Time.deltaTime;
			if (_resumeInterval <= 0)
			{
				_resumeInterval = GameModeManager.JointCfg.ResumePowerInveral;
				this._ctrl.BalanceComp.AutoResumePower();
			}
		}
	}
}

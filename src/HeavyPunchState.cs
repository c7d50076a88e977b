/*
 * Heavy-punch state. Start throws a punch at once, and the local player can repeat it from the
 * move joystick or fight button. When the controller's Notify raises HeavyPunchStart, the state
 * exits to SwimBalance in water or Balance on land. Update keeps power recovering and lets the
 * ragdoll go limp when airborne.
 */
using UnityEngine;

/// <summary>
/// 重拳
/// </summary>
public class HeavyPunchState : LandState
{
    private RaycastHit _hit;
    private Quaternion _qua;

    public bool OnGround
    {
        get;
        private set;
    }

    public HeavyPunchState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override bool CanMove()
    {
        return OnGround;
    }

    public override void End()
    {
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.MoveJoy.onTouchEnd -= Punch;
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(false, false);
            JoystickManager.Instance.FightCommonBtn.onTouchEnd -= Punch;
        }

        // Releases the handler Start added, so a later HeavyPunchStart cannot change state after
        // leaving.
        _ctrl.Notify.release((ushort)NotifyType.HeavyPunchStart, CheckEndState);
    }

    public override void Init(string param)
    {
    }

    public override void Start()
    {
        base.Start();
        Punch();

        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.MoveJoy.onTouchEnd += Punch;
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(true, false);
            JoystickManager.Instance.FightCommonBtn.onTouchEnd += Punch;
        }

        _ctrl.Notify.add((ushort)NotifyType.HeavyPunchStart, CheckEndState);
    }

    private void CheckEndState()
    {
        if (PlayerStateCheck.IsInWater(_ctrl))
        {
            _ctrl.SetBalanceState(PlayerState.SwimBalance);
        }
        else
        {
            _ctrl.SetBalanceState(PlayerState.Balance);
        }
    }

    /// <summary>
    /// Sets the heavy-punch animator flag and broadcasts HeavyPunch on the controller's Notify
    /// channel.
    /// </summary>
    private void Punch()
    {
        _ctrl.AnimatorComp.HeavyPunch(true);
        _ctrl.Notify.broadcast((ushort)NotifyType.HeavyPunch);
    }

    public override void Update()
    {
        if (!LandCheck())
        {
            return;
        }

        ResumePower();

        OnGround = CheckOnGround();
        // Airborne joints use the DriveOff drive; on the ground the ragdoll is deactivated.
        if (!OnGround)
        {
            _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
        }
        else
        {
            _ctrl.JointComp.DeactivateRagdoll();
        }
    }
}

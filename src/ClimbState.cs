/*
 * The climbing state. Entry sets the climb animation, hooks the joystick for the role and sets the
 * behaviour tree's JustClimb variable. Joystick input becomes a camera-relative direction that
 * either continues the climb or lets go. Each frame, once climbing is no longer possible, the
 * player drops to SwimBalance in water or Balance otherwise. While climbing continues, power
 * drains at fixed intervals.
 */
using UnityEngine;

public class ClimbState : PlayerStateBase
{
    private Vector3 _dir;

    private Vector3 Direction;

    private float _decreaseHpTime;
    private float _decreasePowerTime;

    public ClimbState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override bool CanMove()
    {
        // Only the role can move while climbing.
        if (_ctrl.IsRole)
        {
            return true;
        }
        return false;
    }

    public override void End()
    {
        _ctrl.AnimatorComp.Climb(false);
        _ctrl.AnimatorComp.Climbing(false);
        _ctrl.AnimatorComp.Swim(false);
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.MoveJoy.onMove -= Climb;
        }
    }

    public override void Init(string param)
    {
    }

    public override void Start()
    {
        OnStart();
        _decreaseHpTime = 0;
        _ctrl.AnimatorComp.Climb(true);
        _ctrl.AnimatorComp.Swim(false);
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.MoveJoy.onMove += Climb;
        }
        _ctrl.BehaviorTree.GetVariable("JustClimb").SetValue(true);
    }

    private void Climb(Vector2 dir)
    {
        // The joystick x/y is rotated by the camera's yaw into the world XZ plane. With a yaw of
        // 90, input (0,1) gives about (1,0,0).
        this.Direction = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * new Vector3(dir.x, 0, dir.y);
        if (_ctrl.IsRole)
        {
            // This acts only while the animator is in Climb, where the upper layer's state is
            // treated as State_Climb.
            if (_ctrl.AnimatorComp.CurState.Equals("Climb"))
            {
                if (PlayerStateCheck.CanClimb(_ctrl, Direction))
                {
                    ((_ctrl.AnimatorComp.Upper.CurState as State_Climb)).PlayClimb();
                }
                else
                {
                    (_ctrl.AnimatorComp.Upper.CurState as State_Climb).LetGo();
                }
            }
        }
    }

    public override void Update()
    {
        _ctrl.AnimatorComp.NoAction();
        if (!PlayerStateCheck.CanClimb(_ctrl))
        {
            if (PlayerStateCheck.IsInWater(_ctrl))
            {
                _ctrl.SetBalanceState(PlayerState.SwimBalance);
            }
            else
            {
                _ctrl.SetBalanceState(PlayerState.Balance);
            }
            return;
        }
        DecreasePower(); 
    }

    private void DecreasePower()
    {
        // The timer counts down and fires when it drops below zero. The field starts at 0 and is
        // not reset in Start, so the first drain comes on the first Update.
        _decreasePowerTime -= Time.deltaTime;
        if (_decreasePowerTime < 0)
        {
            _decreasePowerTime = GameModeManager.JointCfg.DecreasePowerInterval_Climb;
            // The damage has no source and equals a share of total power: 100 total with a percent
            // of 0.05 deals 5 per interval.
            _ctrl.OnDamage(null, _ctrl.BalanceComp.TotalPower * GameModeManager.JointCfg.DecreasePowerPerTime_ClimbPercent);
        }
    }
}

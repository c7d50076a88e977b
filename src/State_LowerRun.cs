/*
 * Runs the lower body while running. Each fixed step, Walking adds to a run timer that raises a
 * speed bonus and can hand over to fast run, then alternates right and left leg steps by bending
 * joint target rotations and pressing the feet down. Start turns on forward walking, and End
 * clears the step flags, timers and speed bonus so the next entry begins a fresh cycle.
 * Notification 103 can also reset the bonus from outside.
 */
using UnityEngine;

public class State_LowerRun : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Lower;

    public State_LowerRun(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {

    }

    public override void Init()
    {
        _transitionList.Add(new Transition_Run2Idle(this, _animator.Lower.LowerIdle, _animator.Params));
        _transitionList.Add(new Transition_Run2FastRun(this, _animator.Lower.LowerFastRun, _animator.Params));

        // Notification 103 triggers ResetRunTime, so outside code can cancel the build-up toward
        // fast run and restore the base speed.
        _ctrl.Notify.add(103, ResetRunTime);
    }

    public override void End()
    {
        ResetWalkCycle();
        WalkForward = false;

        ResetRunTime();
    }

    /// <summary>
    /// Walking calls this on every fixed step outside OnStep, so the ramp always restarts from zero
    /// when OnStep is entered again.
    /// </summary>
    void ResetRunTime()
    {
        _runTime = 0;
        _ctrl.AddSpeedPercent = 0;
        _ctrl.CurSpeed = _ctrl.BalanceSpeed;
    }

    public override void Start()
    {
        base.Start();

        // Without WalkForward, Walking never sets a step flag, and the legs only relax toward
        // their rest targets.
        WalkForward = true;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();

        Walking();
    }

    protected void ResetWalkCycle()
    {
        StepRight = false;
        StepLeft = false;
        Step_R_timer = 0;
        Step_L_timer = 0;
        Alert_Leg_Right = false;
        Alert_Leg_Left = false;
    }

    /// <summary>
    /// StepRight and StepLeft mark the leg that is lifting, the timers measure how long that step
    /// has run, and the Alert flags gate the foot-position test in Walking.
    /// </summary>
    protected bool WalkForward = false;
    protected bool StepRight = false;
    protected bool StepLeft = false;
    protected float Step_L_timer = 0;
    protected float Step_R_timer = 0;
    protected bool Alert_Leg_Right = false;
    protected bool Alert_Leg_Left = false;

    float _runTime = 0;
    /// <summary>
    /// 行走
    /// </summary>
    protected virtual void Walking()
    {
        //奔跑
        if (_ctrl.State == PlayerState.OnStep)
        {
            _runTime += Time.fixedDeltaTime;
            // Mathf.Lerp clamps its fraction to 0..1, so the bonus stops at 0.7. With
            // FastRunReadyTime 2, the role reaches 0.35 at 0.5 s and switches at 1 s, while an AI
            // of level 3 or more takes the full 2 s. Lower AI levels gain no bonus here.
            if (_ctrl.IsRole)
            {
                _ctrl.AddSpeedPercent = Mathf.Lerp(0, 0.7f, _runTime / (GameModeManager.JointCfg.FastRunReadyTime * 0.5f));//蓄力奔跑
                if (_runTime >= GameModeManager.JointCfg.FastRunReadyTime * 0.5f)
                {
                    _ctrl.SetBalanceState(PlayerState.FastRun);
                    // Returning skips the leg cycle for this tick once FastRun has been requested.
                    return;
                }
            }
            else if (_ctrl.AILevel >= 3)
            {
                _ctrl.AddSpeedPercent = Mathf.Lerp(0, 0.7f, _runTime / GameModeManager.JointCfg.FastRunReadyTime);//蓄力奔跑
                if (_runTime >= GameModeManager.JointCfg.FastRunReadyTime)
                {
                    _ctrl.SetBalanceState(PlayerState.FastRun);
                    return;
                }
            }
        }
        else
        {
            ResetRunTime();
        }

        if (WalkForward)
        {
            // Foot positions are compared on world z. A right foot behind the left starts a right
            // step, unless a left step is running.
            if (_joints.Foot_R.trans.position.z < _joints.Foot_L.trans.position.z && StepLeft == false && Alert_Leg_Right == false)
            {
                StepRight = true;
                Alert_Leg_Right = true;
                Alert_Leg_Left = false;
            }

            if (_joints.Foot_R.trans.position.z > _joints.Foot_L.trans.position.z && StepRight == false && Alert_Leg_Left == false)
            {
                StepLeft = true;
                Alert_Leg_Left = false;
                Alert_Leg_Right = true;
            }
        }

        //Calculate U-D Movement base on walkcycle
        if (StepRight)
        {
            // The foot is pressed down each tick with FeetMountForce scaled by the tick length, as
            // an impulse.
            Step_R_timer += Time.fixedDeltaTime;

            //MOUNT FOOT
            _joints.Foot_R.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);

            if (WalkForward)
            {
                // Each tick adds to the current x component instead of setting it, so the bend
                // grows for the whole step. The upper leg gains (1 - SlopeDir.y) + 0.09 *
                // StepHeight, the lower leg loses (1 - SlopeDir.y) + 0.18 * StepHeight, and the
                // other upper leg gains (1 - SlopeDir.y) - 0.06 * StepHeight. When SlopeDir.y is
                // 1, only the StepHeight terms remain.
                _joints.UpperLeg_R.Joint.targetRotation = new Quaternion(1 - _ctrl.SlopeDir.y + _joints.UpperLeg_R.Joint.targetRotation.x + 0.09f * GameModeManager.JointCfg.StepHeight,
                    _joints.UpperLeg_R.Joint.targetRotation.y,
                    _joints.UpperLeg_R.Joint.targetRotation.z,
                    _joints.UpperLeg_R.Joint.targetRotation.w);

                _joints.LowerLeg_R.Joint.targetRotation = new Quaternion(-(1 - _ctrl.SlopeDir.y) + _joints.LowerLeg_R.Joint.targetRotation.x - 0.09f * GameModeManager.JointCfg.StepHeight * 2,
                    _joints.LowerLeg_R.Joint.targetRotation.y,
                    _joints.LowerLeg_R.Joint.targetRotation.z,
                    _joints.LowerLeg_R.Joint.targetRotation.w);

                //Stablize other upper leg
                _joints.UpperLeg_L.Joint.targetRotation = new Quaternion(1 - _ctrl.SlopeDir.y + _joints.UpperLeg_L.Joint.targetRotation.x - 0.12f * GameModeManager.JointCfg.StepHeight / 2,
                    _joints.UpperLeg_L.Joint.targetRotation.y,
                    _joints.UpperLeg_L.Joint.targetRotation.z,
                    _joints.UpperLeg_L.Joint.targetRotation.w);
            }

            // Subtracting keeps the overshoot. With StepDuration 0.3 and 0.02 s ticks, the step
            // ends at 0.32 and the next right step starts with 0.02 counted. The left step starts
            // next, so the legs alternate.
            if (Step_R_timer > GameModeManager.JointCfg.StepDuration)
            {
                Step_R_timer -= GameModeManager.JointCfg.StepDuration;
                StepRight = false;//CUT OFF


                if (WalkForward)
                {
                    StepLeft = true;
                }
            }
        }
        else//back To Idle
        {
            // The idle leg eases toward its rest targets by 8 and 17 times the tick, for example
            // 0.16 and 0.34 at 0.02 s. The left leg uses 7 and 18.
            _joints.UpperLeg_R.Joint.targetRotation = Quaternion.Lerp(_joints.UpperLeg_R.Joint.targetRotation, _joints.UpperRightLegTarget, 8 * Time.fixedDeltaTime);
            _joints.LowerLeg_R.Joint.targetRotation = Quaternion.Lerp(_joints.LowerLeg_R.Joint.targetRotation, _joints.LowerRightLegTarget, 17 * Time.fixedDeltaTime);

            //Feets are affected by gravity
            _joints.Foot_R.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);

            // Both feet are pushed here, so with both legs idle each foot gets two impulses per
            // tick.
            _joints.Foot_L.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);
        }

        if (StepLeft)
        {
            Step_L_timer += Time.fixedDeltaTime;

            _joints.Foot_L.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);

            if (WalkForward)
            {
                _joints.UpperLeg_L.Joint.targetRotation = new Quaternion(1 - _ctrl.SlopeDir.y + _joints.UpperLeg_L.Joint.targetRotation.x + 0.09f * GameModeManager.JointCfg.StepHeight,
                    _joints.UpperLeg_L.Joint.targetRotation.y,
                    _joints.UpperLeg_L.Joint.targetRotation.z,
                    _joints.UpperLeg_L.Joint.targetRotation.w);

                _joints.LowerLeg_L.Joint.targetRotation = new Quaternion(-(1 - _ctrl.SlopeDir.y) + _joints.LowerLeg_L.Joint.targetRotation.x - 0.09f * GameModeManager.JointCfg.StepHeight * 2,
                    _joints.LowerLeg_L.Joint.targetRotation.y,
                    _joints.LowerLeg_L.Joint.targetRotation.z,
                    _joints.LowerLeg_L.Joint.targetRotation.w);

                //Stablize other upper leg
                _joints.UpperLeg_R.Joint.targetRotation = new Quaternion(1 - _ctrl.SlopeDir.y + _joints.UpperLeg_R.Joint.targetRotation.x - 0.12f * GameModeManager.JointCfg.StepHeight / 2,
                    _joints.UpperLeg_R.Joint.targetRotation.y,
                    _joints.UpperLeg_R.Joint.targetRotation.z,
                    _joints.UpperLeg_R.Joint.targetRotation.w);
            }

            // The left step hands over to the right leg and carries over any extra time in the
            // same way.
            if (Step_L_timer > GameModeManager.JointCfg.StepDuration)
            {
                Step_L_timer -= GameModeManager.JointCfg.StepDuration;
                StepLeft = false;
                if (WalkForward)
                {
                    StepRight = true;
                }
            }
        }
        else//back To Idle
        {
            _joints.UpperLeg_L.Joint.targetRotation = Quaternion.Lerp(_joints.UpperLeg_L.Joint.targetRotation, _joints.UpperLeftLegTarget, 7 * Time.fixedDeltaTime);
            _joints.LowerLeg_L.Joint.targetRotation = Quaternion.Lerp(_joints.LowerLeg_L.Joint.targetRotation, _joints.LowerLeftLegTarget, 18 * Time.fixedDeltaTime);

            //Feets are affected by gravity
            _joints.Foot_R.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);

            _joints.Foot_L.Rigid.AddForce(
                -Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.Impulse);
        }
    }
}

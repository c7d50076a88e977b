/*
 * Drives the upper-body arm swing while the character runs, as a physics-driven animator state on
 * the upper layer. Start sets WalkForward and turns off collisions between each arm and the
 * same-side leg, body and head. End turns those collisions back on, clears the walk cycle and
 * restores the arm and body joint targets. Each physics tick, FixUpdate runs Walking. Walking
 * picks a first side by comparing the hands' z positions, then alternates timed right and left
 * steps. During a step the lower arm is pushed forward and fixed joint targets are set, while the
 * idle arm eases back to its rest target and both hands are pushed down.
 */
using UnityEngine;

/// <summary>
/// Uses the protected fields below as the walk-cycle state shared between Start, End,
/// ResetWalkCycle and Walking; subclasses can override Walking and reach the same fields.
/// </summary>
public class State_UpperRun : AnimatorState
{
    /// <summary>
    /// Set in Start and cleared in End. While it is true, Walking may pick a first side, writes the
    /// step poses, and hands each finished step to the other side.
    /// </summary>
    protected bool WalkForward;
    protected bool StepRight;
    protected bool StepLeft;

    /// <summary>
    /// Seconds spent in the current left or right step. Each is advanced by fixedDeltaTime and
    /// reset to zero when it passes _handStepTime or in ResetWalkCycle.
    /// </summary>
    protected float Step_L_timer;
    protected float Step_R_timer;

    /// <summary>
    /// Both latches are set together when the first step is chosen and cleared in ResetWalkCycle.
    /// Once they are set, the z-position test in Walking starts no further step until the cycle is
    /// reset, so the timers alone drive the alternation.
    /// </summary>
    protected bool Alert_Arm_Right;
    protected bool Alert_Arm_Left;

    /// <summary>
    /// Places this state on the upper animator layer.
    /// </summary>
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    /// <summary>
    /// Length of one hand step in seconds. With a 0.02 s fixed step, a step lasts about ten or
    /// eleven ticks before its timer passes this value, depending on float rounding.
    /// </summary>
    private float _handStepTime = 0.2f;

    public State_UpperRun(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    /// <summary>
    /// Registers the transitions out of this state. Each gets this state as From, a state from the
    /// animator's upper set as To, and the parameter block its condition reads.
    /// </summary>
    public override void Init()
    {
        _transitionList.Add(new Transition_Run2Idle(this, _animator.Upper.UpperIdle, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2Punch(this, _animator.Upper.Punch, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2Catch(this, _animator.Upper.Catch, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2Struggle(this, _animator.Upper.Struggle, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2SwimIdle(this, _animator.Upper.SwimIdle, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2Climb(this, _animator.Upper.Climb, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2HeadAtk(this, _animator.Upper.HeadAtk, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2JumpKickAtk(this, _animator.Upper.KickAtk, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2HeavyPunch(this, _animator.Upper.HeavyPunch, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2THWponIdle(this, _animator.Upper.THWponIdle, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2SHWponIdle(this, _animator.Upper.SHWponIdle, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2SHWponIdle_Finger(this, _animator.Upper.SHWponIdle_Finger, _animator.Params));
        _transitionList.Add(new Transition_UpperIdle2RangedWponIdle(this, _animator.Upper.RangedWponIdle, _animator.Params));
    }

    /// <summary>
    /// Undoes Start. It first clears the step flags, timers and latches so the next Start picks a
    /// fresh first side, and stops forward walking, before restoring collisions and joint targets.
    /// </summary>
    public override void End()
    {
        ResetWalkCycle();
        WalkForward = false;

        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.UpperLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.LowerLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.Body.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.LowerArm_L.Col, false);

        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.UpperLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.LowerLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.Body.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.UpperArm_L.Col, false);

        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.UpperLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.LowerLeg_L.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.Body.Col, false);

        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.UpperLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.LowerLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.Body.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.LowerArm_R.Col, false);

        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.UpperLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.LowerLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.Body.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.UpperArm_R.Col, false);

        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.UpperLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.LowerLeg_R.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.Body.Col, false);

        // Head pairs are re-enabled last here, while Start disables them within each arm's group.
        // End also re-enables pairs between neighbouring segments of the same arm, which Start
        // does not touch.
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.Head.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.Head.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.Head.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.Head.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.Head.Col, false);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.Head.Col, false);

        // Snaps the arm joints straight back to their stored rest targets instead of easing, and
        // gives the body a fixed target, so the next state does not inherit a mid-swing pose.
        _joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
        _joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;
        _joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
        _joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;
        _joints.Body.Joint.targetRotation = new Quaternion(-0.05f, 0, 0, 1);
    }

    public override void Start()
    {
        base.Start();

        // Set before any FixUpdate can run Walking, so the first tick can choose a starting side.
        WalkForward = true;

        // Lets the swinging arms pass through the same-side legs, body and head instead of
        // colliding with them; End reverses each of these pairs.
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.UpperLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.LowerLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.Body.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_L.Col, _ctrl.JointComp.Head.Col, true);

        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.UpperLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.LowerLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.Head.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_L.Col, _ctrl.JointComp.Body.Col, true);

        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.UpperLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.LowerLeg_L.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.Head.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_L.Col, _ctrl.JointComp.Body.Col, true);

        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.UpperLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.LowerLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.Head.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.Hand_R.Col, _ctrl.JointComp.Body.Col, true);

        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.UpperLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.LowerLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.Head.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.LowerArm_R.Col, _ctrl.JointComp.Body.Col, true);

        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.UpperLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.LowerLeg_R.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.Head.Col, true);
        Physics.IgnoreCollision(_ctrl.JointComp.UpperArm_R.Col, _ctrl.JointComp.Body.Col, true);
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Walking runs here, not in Update, because it applies rigidbody forces and advances its
    /// timers by fixedDeltaTime.
    /// </summary>
    public override void FixUpdate()
    {
        base.FixUpdate();
        Walking();
    }

    /// <summary>
    /// Called from End. It leaves WalkForward alone, so callers set that separately.
    /// </summary>
    protected void ResetWalkCycle()
    {
        StepRight = false;
        StepLeft = false;
        Step_R_timer = 0;
        Step_L_timer = 0;

        Alert_Arm_Right = false;
        Alert_Arm_Left = false;
    }

    /// <summary>
    /// Each tick the right side is handled before the left. When both blocks write the same joint
    /// target, the left block's value stands, and a right step that ends here starts the left step
    /// within the same tick.
    /// </summary>
    protected virtual void Walking()
    {
        if (WalkForward)
        {
            // Picks the first side. If the right hand is behind the left in world z, the left step
            // starts; if it is ahead, the right step starts. Equal z starts nothing, and the test
            // repeats next tick. Setting both latches makes the second test fail in this tick and
            // every later one.
            if (_joints.Hand_R.trans.position.z < _joints.Hand_L.trans.position.z && !StepRight && !Alert_Arm_Left)
            {
                StepLeft = true;
                Alert_Arm_Right = true;
                Alert_Arm_Left = true;
            }

            if (_joints.Hand_R.trans.position.z > _joints.Hand_L.trans.position.z && !StepLeft && !Alert_Arm_Right)
            {
                StepRight = true;
                Alert_Arm_Left = true;
                Alert_Arm_Right = true;
            }
        }

        if (StepRight)
        {
            Step_R_timer += Time.fixedDeltaTime;
            // Pushes the right lower arm along its own forward axis with a velocity change scaled
            // by the configured FeetMountForce and the frame delta.
            _joints.LowerArm_R.Rigid.AddForce(_joints.LowerArm_R.trans.forward * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.VelocityChange);
            if (WalkForward)
            {
                // Fixed joint targets for the right-step pose, written on every tick of the step.
                // The left-arm values set here are then eased toward rest by the left else branch
                // in the same tick, because StepLeft is false.
                _joints.Body.Joint.targetRotation = new Quaternion(-0.05f, 0.2f, 0, 1);
                _joints.UpperArm_R.Joint.targetRotation = new Quaternion(1f, -0.3f, 0, 1);
                _joints.LowerArm_R.Joint.targetRotation = new Quaternion(1f, -1f, 0.55f, 1);
                _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.29f, 1f, -0.49f, 1);
                _joints.LowerArm_L.Joint.targetRotation = new Quaternion(0, 0, 0, 1);
            }

            // Ends the right step once its timer passes _handStepTime. While walking forward, it
            // hands over to the left step, which then runs below in this same tick. If WalkForward
            // is false, the step simply ends and no new one starts.
            if (Step_R_timer > _handStepTime)
            {
                Step_R_timer = 0;
                StepRight = false;
                if (WalkForward)
                {
                    StepLeft = true;
                }
            }
        }
        else
        {
            // Outside a right step, the right arm targets move a fixed fraction of the remaining
            // gap toward rest each tick. At a 0.02 s step that is 8 × 0.02 = 0.16 for the upper
            // arm and 17 × 0.02 = 0.34 for the lower arm.
            _joints.UpperArm_R.Joint.targetRotation = Quaternion.Lerp(_joints.UpperArm_R.Joint.targetRotation,
                _joints.UpperRightArmTarget, 8 * Time.fixedDeltaTime);
            _joints.LowerArm_R.Joint.targetRotation = Quaternion.Lerp(_joints.LowerArm_R.Joint.targetRotation, _joints.LowerRightArmTarget,
                17 * Time.fixedDeltaTime);

            // Pulls both hands downward by the same configured value, scaled by the frame delta.
            _joints.Hand_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.VelocityChange);
            _joints.Hand_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.VelocityChange);
        }

        if (StepLeft)
        {
            Step_L_timer += Time.fixedDeltaTime;
            _joints.LowerArm_L.Rigid.AddForce(_joints.LowerArm_L.trans.forward * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.VelocityChange);
            if (WalkForward)
            {
                // Mirror of the right-step pose. These writes replace the right-arm targets that
                // the right else branch eased earlier in this tick.
                _joints.Body.Joint.targetRotation = new Quaternion(-0.05f, -0.2f, 0, 1);
                _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-1f, -0.3f, 0, 1);
                _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-1f, -1f, -0.55f, 1);
                _joints.UpperArm_R.Joint.targetRotation = new Quaternion(-0.29f, 1f, 0.49f, 1);
                _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0, 0, 0, 1);
            }

            // On timeout the right step is started and the method returns. The right block picks
            // it up on the next tick, so the new step gets no time added now.
            if (Step_L_timer > _handStepTime)
            {
                Step_L_timer = 0;
                StepLeft = false;
                if (WalkForward)
                {
                    StepRight = true;
                    return;
                }
            }
        }
        else
        {
            // Same easing for the left arm with factors 7 and 18, which gives 0.14 and 0.36 of the
            // gap per tick at a 0.02 s step.
            _joints.UpperArm_L.Joint.targetRotation =
                Quaternion.Lerp(_joints.UpperArm_L.Joint.targetRotation, _joints.UpperLeftArmTarget, 7 * Time.fixedDeltaTime);
            _joints.LowerArm_L.Joint.targetRotation =
                Quaternion.Lerp(_joints.LowerArm_L.Joint.targetRotation, _joints.LowerLeftArmTarget, 18 * Time.fixedDeltaTime);

            // This downward push is scaled by fixedDeltaTime. When neither side is stepping, both
            // else branches run, so each hand is pushed down twice per tick.
            _joints.Hand_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.VelocityChange);
            _joints.Hand_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.fixedDeltaTime, ForceMode.VelocityChange);
        }
    }
}

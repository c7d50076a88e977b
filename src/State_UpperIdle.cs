/*
 * Default upper-body state that lists transitions to the punch, catch, struggle, swim, climb,
 * head, kick and weapon states. On Start and on every FixUpdate it writes the stored body and arm
 * target rotations back onto the joints, so the upper body holds its rest pose. Walking alternates
 * left and right step phases per physics step, choosing the side by which foot lies further along
 * world z. Walking2 is a coroutine that steps the arms through four poses one second apart.
 */
using System.Collections;
using UnityEngine;

public class State_UpperIdle : AnimatorState
{
    /// <summary>
    /// StepRight and StepLeft mark which side's step is in progress. Walking hands over from one to
    /// the other when that side's timer passes StepDuration.
    /// </summary>
    private bool StepRight;
    private bool StepLeft;
    private float Step_L_timer;
    private float Step_R_timer;
    /// <summary>
    /// The alert flags latch: each detection branch in Walking can fire only while its own flag is
    /// clear, and either branch sets both flags.
    /// </summary>
    private bool Alert_Leg_Right;
    private bool Alert_Leg_Left;
    /// <summary>
    /// True while Walking2 runs, from its first pose until its last one-second wait ends.
    /// </summary>
    private bool _run;

    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_UpperIdle(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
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

    public override void End()
    {
    }

    public override void Start()
    {
        base.Start();
        ResetPlayerPose();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();
        // FixUpdate rewrites the body and arm targets on every physics step, replacing any pose
        // another state left on these joints.
        _joints.Body.Joint.targetRotation = _joints.BodyTarget;
        ResetPlayerPose();
    }

    private void ResetPlayerPose()
    {
        _joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
        _joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;
        _joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
        _joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;
    }

    IEnumerator Walking2()
    {
        _run = true;
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.15f, 0.5f, -1, 1);
        _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.2f, 0.5f, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.5f, 0, 0.3f, 1);
        _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, 0, 0, 1);
        // Four poses held one second each, so the coroutine lasts about four seconds.
        yield return new WaitForSeconds(1);
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.15f, 1f, -1, 1);
        _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.2f, 0.5f, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.3f, 0.2f, 0.5f, 1);
        _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, 0, 0, 1);
        yield return new WaitForSeconds(1);
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.5f, 0, -0.2f, 1);
        _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, 0, 0, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.15f, 1, 1, 1);
        _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, -0.2f, -0.5f, 1);
        yield return new WaitForSeconds(1);
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.3f, 0.2f, -0.5f, 1);
        _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, 0, 0, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.15f, 1, 1, 1);
        _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, -0.2f, -0.5f, 1);
        yield return new WaitForSeconds(1);
        _run = false;
    }
    private void Walking()
    {
        // Comparing the feet on world z picks the side. With the right foot at lower z, a right
        // step starts unless a left step is running or the right alert is already set.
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
        if (StepRight)
        {
            // The timer accumulates fixed steps. Once it passes StepDuration it resets and hands
            // over to the left step, so each step lasts just over StepDuration.
            Step_R_timer += Time.fixedDeltaTime;

            _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.15f, 0.5f, -1, 1);
            _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.2f, 0.5f, 1);
            _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.5f, 0, 0.3f, 1);
            _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, 0, 0, 1);

            if (Step_R_timer > GameModeManager.JointCfg.StepDuration)
            {
                Step_R_timer = 0;
                StepRight = false;
                StepLeft = true;
            }
        }
        else
        {
            // With no right step active, the right arm targets come from Lerp with t = 8 ×
            // fixedDeltaTime and t = 17 × fixedDeltaTime. At a 0.02 s fixed step that is t = 0.16
            // and t = 0.34.
            _joints.UpperArm_R.Joint.targetRotation = Quaternion.Lerp(_joints.UpperLeg_R.Joint.targetRotation, _joints.UpperRightArmTarget, 8f * Time.fixedDeltaTime);
            _joints.LowerArm_R.Joint.targetRotation = Quaternion.Lerp(_joints.LowerLeg_R.Joint.targetRotation, _joints.LowerRightArmTarget, 17f * Time.fixedDeltaTime);
        }

        if (StepLeft)
        {
            Step_L_timer += Time.fixedDeltaTime;

            _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.15f, 0.5f, -1, 1);
            _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.3f, -0.2f, 0.5f, 1);
            _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.5f, 0, 0.3f, 1);
            _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.3f, 0, 0, 1);

            // When the left step times out, control passes back to the right step, closing the
            // alternation.
            if (Step_L_timer > GameModeManager.JointCfg.StepDuration)
            {
                Step_L_timer = 0;
                StepLeft = false;
                StepRight = true;
                return;
            }
        }
        else
        {
            // Without a left step, the left leg eases toward its rest targets at t = 7 and 18
            // times fixedDeltaTime. Both feet also get a downward impulse of FeetMountForce ×
            // deltaTime on each call.
            _joints.UpperLeg_L.Joint.targetRotation = Quaternion.Lerp(_joints.UpperLeg_L.Joint.targetRotation, _joints.UpperLeftLegTarget, 7f * Time.fixedDeltaTime);
            _joints.LowerLeg_L.Joint.targetRotation = Quaternion.Lerp(_joints.LowerLeg_L.Joint.targetRotation, _joints.LowerLeftLegTarget, 18f * Time.fixedDeltaTime);

            _joints.Foot_R.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.Impulse);
            _joints.Foot_L.Rigid.AddForce(-Vector3.up * GameModeManager.JointCfg.FeetMountForce * Time.deltaTime, ForceMode.Impulse);
        }

    }
}

/*
 * Holds a two-handed weapon ready pose on the upper layer by writing fixed arm target rotations on
 * Start and again on every Update, before base.Update. It lists transitions to the upper idle
 * state and to both two-handed attacks.
 */
using UnityEngine;

public class State_THWponIdle : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_THWponIdle(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_THWponIdle2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
        _transitionList.Add(new Transition_THWponIdle2THWponAtk(this, _animator.Upper.THWponAtk, _animator.Params));
        _transitionList.Add(new Transition_THWponIdle2THWponAtk2(this, _animator.Upper.THWponAtk2, _animator.Params));
    }

    public override void End()
    {
        
    }

    public override void Start()
    {
        base.Start();
        Idle();
    }

    /// <summary>
    /// Reapplying the arm pose each frame restores it after the attack states, whose End methods
    /// reset the body and head but not the arms.
    /// </summary>
    public override void Update()
    {
        Idle();
        base.Update();
    }

    private void Idle()
    {
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.5f, 0.2f, 0f, 1f));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.5f, 0.2f, 0f, 1f));
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5f, -0.6f, 0f, 1f));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.5f, -0.6f, 0f, 1f));
    }
}

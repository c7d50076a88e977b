/*
 * Keeps a held ranged weapon in its carry pose while the upper body idles, reapplying the pose on
 * entry and every Update, and offers transitions to idle, both attacks and catching.
 */
using UnityEngine;

public class State_RangedWponIdle : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_RangedWponIdle(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_RangedWponIdle2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
        _transitionList.Add(new Transition_RangedWponIdle2RangedWponAtk(this, _animator.Upper.RangedWponAtk, _animator.Params));
        _transitionList.Add(new Transition_RangedWponIdle2RangedWponAtk2(this, _animator.Upper.RangedWponAtk2, _animator.Params));
        _transitionList.Add(new Transition_RangedWponIdle2Catch(this, _animator.Upper.Catch, _animator.Params));
    }

    public override void End()
    {
        _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.PoseOn;
        _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.PoseOn;
    }

    public override void Start()
    {
        base.Start();
        TakeWpon();
    }

    public override void Update()
    {
        TakeWpon();
        base.Update();
    }
    private RangedWponLogic _curWpon;
    private void TakeWpon()
    {
        // The cast is redone only when CurWpon changes. A weapon that is not a RangedWponLogic
        // yields null, and the pose is skipped.
        if (_curWpon != _ctrl.CurWpon) _curWpon = _ctrl.CurWpon as RangedWponLogic;
        _curWpon?.SetTakePose(_ctrl);
    }
}

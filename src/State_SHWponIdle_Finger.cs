/*
 * Holds the body, right arm and, when one is held, the weapon in the finger stance pose while idle
 * on the upper layer. The pose is applied on Start and re-applied every Update so it cannot drift.
 * Transitions lead to upper idle or either finger attack, and leaving restores the left upper arm
 * drives to PoseOn.
 */
using System;
using UnityEngine;

public class State_SHWponIdle_Finger : AnimatorState
{
  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SHWponIdle_Finger(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle_Finger2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle_Finger2SHWponAtk_Finger(this, _animator.Upper.SHWponAtk_Finger, _animator.Params));
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle_Finger2SHWponAtk_Finger2(this, _animator.Upper.SHWponAtk_Finger2, _animator.Params));
  }

  public override void End()
  {
    _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
    _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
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

  private void TakeWpon()
  {
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.3f, 0.0f, 0.5f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1f, -0.3f, 0.0f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0.0f, -0.3f, 0.0f, 1f));
    // The weapon is reset to identity only when one is held; the UnityEngine.Object comparison
    // also counts a destroyed weapon as missing.
    if (!((UnityEngine.Object) _ctrl.CurWpon != (UnityEngine.Object) null))
      return;
    _ctrl.CurWpon.SetTargetRotation(new Quaternion(0.0f, 0.0f, 0.0f, 1f));
  }
}

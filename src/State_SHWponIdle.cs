/*
 * Holds the right arm, forearm, hand and, when one is held, the weapon in a carry pose while a
 * single-hand weapon is idle on the upper layer. The targets are applied on Start and again on
 * every Update, so other motion cannot leave the pose drifted. Transitions lead back to upper idle
 * or into either single-hand attack.
 */
using System;
using UnityEngine;

public class State_SHWponIdle : AnimatorState
{
  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SHWponIdle(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle2SHWponAtk(this, _animator.Upper.SHWponAtk, _animator.Params));
    _transitionList.Add((TransitionBase) new Transition_SHWponIdle2SHWponAtk2(this, _animator.Upper.SHWponAtk2, _animator.Params));
  }

  public override void End()
  {
    // On exit the left upper arm drives return to PoseOn and the right hand target is
    // straightened.
    _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = this._ctrl.JointComp.PoseOn;
    _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = this._ctrl.JointComp.PoseOn;
    _ctrl.JointComp.Hand_R.SetTargetRotation(Quaternion.identity);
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
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.1f, -0.81f, 0.37f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, -0.18f, 0.27f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.1f, -0.24f, -0.4f, 1f));
    // Without a weapon only the weapon pose is skipped; the arm pose still applies. The
    // UnityEngine.Object comparison also treats a destroyed weapon as absent.
    if (!((UnityEngine.Object) _ctrl.CurWpon != (UnityEngine.Object) null))
      return;
    _ctrl.CurWpon.SetTargetRotation(new Quaternion(0.0f, -0.2f, -1f, 1f));
  }
}

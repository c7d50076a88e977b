/*
 * Keeps a swimming player's head up and body tipped forward while an arm stroke that pushes the
 * body ahead plays over and over. Every FixUpdate starts a Wave coroutine if none is running and
 * re-applies the head and body targets. Wave steps the arms through poses over about 0.5 s (0.05,
 * 0.05, 0.05, 0.15, 0.1, 0.1) and clears _wave at the end, so strokes run back to back. End levels
 * the head and body.
 */
using System.Collections;
using UnityEngine;

public class State_SwimIdle : AnimatorState
{
  /// <summary>
  /// Stays set for the whole stroke. Wave sets it before its first yield, so the next FixUpdate
  /// sees it and starts no second stroke.
  /// </summary>
  private bool _wave;

  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SwimIdle(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SwimIdle2Climb(this, _animator.Upper.Climb, _animator.Params));
    _transitionList.Add((TransitionBase) new Transition_SwimIdle2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
  }

  public override void End()
  {
    _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0.0f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(0.0f, 0.0f, 0.0f, 1f));
  }

  public override void Start()
  {
    base.Start();
  }

  public override void Update()
  {
    base.Update();
  }

  public override void FixUpdate()
  {
    base.FixUpdate();
    if (!_wave)
      _ctrl.StartCoroutine(Wave());
    _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0.5f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.5f, 0.0f, 0.0f, 1f));
  }

  /// <summary>
  /// Pulls the root toward a depth of half the player's y scale below SurfaceY by adding 10 times
  /// the gap to its velocity. With SurfaceY 0, root at -2 and scale 1 it adds 10 × (0 + 2 − 0.5) =
  /// 15 upward; above that depth the term is negative and pulls down.
  /// </summary>
  private void Calculate()
  {
    _joints.Root.Rigid.velocity = _joints.Root.Rigid.velocity + Vector3.up * 10f * (GameModeManager.Instance.SurfaceY - this._joints.Root.trans.position.y - ((Component) this._ctrl).transform.localScale.y * 0.5f);
  }

  private IEnumerator Wave()
  {
    _wave = true;
    // Each stroke begins by setting the dive drive's position damper to zero.
    _joints.DiveStiffness.positionDamper = 0.0f;
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -1.32f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.81f, -0.82f, 0.46f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 1.31f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.65f, -0.92f, -0.46f, 1f));
    yield return new WaitForSeconds(0.05f);
    // Repeats the opening reach pose, holding it for another 0.05 s.
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -1.32f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.81f, -0.82f, 0.46f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 1.31f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.65f, -0.92f, -0.46f, 1f));
    yield return new WaitForSeconds(0.05f);
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -0.09f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.14f, -0.87f, -0.04f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 0.21f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.1f, -0.92f, 0.14f, 1f));
    // The thrust is horizontal: forward's y is zeroed without normalizing, then 30 times it is
    // added to the root velocity, e.g. (0, 0, 30) when facing +z.
    Vector3 forward = _ctrl.JointComp.Root.trans.forward;
    forward.y = 0.0f;
    _ctrl.JointComp.Root.Rigid.velocity += forward * 30f;
    yield return new WaitForSeconds(0.05f);
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -0.09f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.39f, -0.87f, -0.04f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 0.21f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.37f, -0.92f, 0.14f, 1f));
    yield return new WaitForSeconds(0.15f);
    // The recovery poses bring the arms back to the reach pose the stroke started from.
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -0.72f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1.76f, -0.77f, 0.76f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 0.35f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.32f, -1.07f, -0.71f, 1f));
    yield return new WaitForSeconds(0.1f);
    _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.15f, 0.0f, -1.32f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.81f, -0.82f, 0.46f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.15f, 0.0f, 1.31f, 1f));
    _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.65f, -0.92f, -0.46f, 1f));
    yield return new WaitForSeconds(0.1f);
    // Clearing the flag here lets the next FixUpdate start another stroke.
    _wave = false;
  }
}

/*
 * Makes the head and body twitch randomly while struggling, reusing the State_Punch base with
 * controlBody off. Each Update starts a Struggle coroutine when none is running. The coroutine
 * sets random head and body tilts, waits 0.4 s, then levels both.
 */
using System;
using System.Collections;
using UnityEngine;

public class State_Struggle : State_Punch
{
  bool _struggle;
  /// <summary>
  /// A single cached wait object reused by every struggle cycle.
  /// </summary>
  protected YieldInstruction _waitStruggle = new WaitForSeconds(0.4f);

  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_Struggle(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
    this.controlBody = false;
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_Struggle2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
  }

  public override void End()
  {
    // Only the head target is leveled on exit.
    _joints.Head.Joint.targetRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1f);
  }

  public override void Start()
  {
    base.Start();
  }

  public override void Update()
  {
    if (!_struggle)
      _ctrl.StartCoroutine(Struggle());
    base.Update();
  }

  private IEnumerator Struggle()
  {
    if (_struggle)
      yield break;
    _struggle = true;
    // Each axis is independently +0.3 or -0.3 because Range(0, 2) returns 0 or 1, giving eight
    // possible tilts for the head and eight for the body.
    _joints.Head.Joint.targetRotation = new Quaternion(UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, 1f);
    _joints.Body.Joint.targetRotation = new Quaternion(UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, UnityEngine.Random.Range(0, 2) == 0 ? 0.3f : -0.3f, 1f);
    yield return this._waitStruggle;
    if (!_struggle)
      yield break;
    _struggle = false;
    _joints.Head.Joint.targetRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1f);
    _joints.Body.Joint.targetRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1f);
  }
}

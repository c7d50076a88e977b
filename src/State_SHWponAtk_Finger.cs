/*
 * Plays a single-hand weapon thrust on the upper animator layer as a coroutine that poses the
 * right arm, body and weapon, then pushes the hand forward with per-frame impulses. Start
 * subscribes Stop to notification 106 and CalculateWponCount to notification 9, then launches
 * WponAtk unless _play is set. End releases both subscriptions, re-enables rotation, removes yaw
 * from the body target and stops the coroutine. Turning stays disabled from the start of the
 * thrust until its end.
 */
using System.Collections;
using UnityEngine;

public class State_SHWponAtk_Finger : AnimatorState
{
  /// <summary>
  /// Set when the thrust begins and cleared only in End, so repeated Start calls before End do not
  /// replay it.
  /// </summary>
  bool _play;
  IEnumerator _curYield;
  bool _needCal;

  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SHWponAtk_Finger(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SHWponAtk_Finger2SHWponIdle_Finger(this, _animator.Upper.SHWponIdle_Finger, _animator.Params));
  }

  public override void End()
  {
    _ctrl.Notify.release((ushort) 106, new Callback(Stop));
    _ctrl.Notify.release((ushort) 9, new Callback(CalculateWponCount));
    _play = false;
    _ctrl.CanRotate = true;
    _ctrl.AnimatorComp.SingleHandWponAtk_Finger(false);
    _ctrl.AnimatorComp.WponCheckingDmg(false);
    Quaternion targetRotation = _ctrl.JointComp.Body.Joint.targetRotation;
    targetRotation.y = 0.0f;
    _ctrl.JointComp.Body.Joint.targetRotation = targetRotation;
    Stop();
  }

  void Stop()
  {
    if (_curYield == null)
      return;
    _ctrl.StopCoroutine(_curYield);
  }

  /// <summary>
  /// Notification 9 can arrive more than once per thrust; _needCal, which only Start re-arms,
  /// limits recalculation to the first arrival.
  /// </summary>
  void CalculateWponCount()
  {
    if (!_needCal)
      return;
    _needCal = false;
    _ctrl.CurWpon.CalRemainCount();
  }

  public override void Start()
  {
    base.Start();
    _ctrl.Notify.add((ushort) 106, new Callback(Stop));
    _ctrl.Notify.add((ushort) 9, new Callback(CalculateWponCount));
    if (_play)
      return;
    this._needCal = true;
    this._curYield = this.WponAtk();
    this._ctrl.StartCoroutine(this._curYield);
  }

  private IEnumerator WponAtk()
  {
    _play = true;
    _ctrl.CanRotate = false;
    _ctrl.AnimatorComp.WponCheckingDmg(false);
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, -1f, 0.0f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.35f, 0.0f, 0.25f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0.4f, 0.2f, 0.0f, 1f));
    if (_ctrl.CurWpon != null)
      _ctrl.CurWpon.SetTargetRotation(new Quaternion(0.1f, 0.0f, 2.03f, 1f));
    // A 0.3 s wind-up with damage checking off, after which the strike pose turns it on.
    yield return new WaitForSeconds(0.3f);
    _ctrl.AnimatorComp.WponCheckingDmg(true);
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, -0.4f, 0.0f, 1f));
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1f, 0.0f, 0.25f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0.0f, 0.0f, 0.0f, 1f));
    if (_ctrl.CurWpon != null)
      _ctrl.CurWpon.SetTargetRotation(new Quaternion(0.1f, -0.69f, 2.03f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.0f, 0.0f, 1f));
    // The push keeps forward's x and z with y zeroed and no normalizing, so a facing tilted up or
    // down gives a shorter horizontal push.
    float time = 0.0f;
    float angularSpeed = 3000f;
    Vector3 dir = _ctrl.Trans.forward;
    dir.y = 0.0f;
    // Each frame adds an impulse of 3000 × deltaTime along dir until more than 0.1 s has passed;
    // at 60 fps that is 50 per frame over six or seven frames, roughly 300 to 350 in total, and
    // near that at other frame rates.
    while (time <= 0.1f)
    {
      time += Time.deltaTime;
      _ctrl.JointComp.Hand_R.Rigid.AddForce(dir * angularSpeed * Time.deltaTime, ForceMode.Impulse);
      yield return new WaitForEndOfFrame();
    }
    // A short hold after the push, then the arm returns to a rest pose and the checking and attack
    // flags are cleared.
    yield return new WaitForSeconds(0.2f);
    _ctrl.AnimatorComp.WponCheckingDmg(true);
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.5f, -0.3f, 0.0f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.2f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0.0f, 0.0f, 0.0f, 1f));
    if (_ctrl.CurWpon != null)
      _ctrl.CurWpon.SetTargetRotation(new Quaternion(0.0f, 0.0f, 1f, 1f));
    _ctrl.AnimatorComp.WponCheckingDmg(false);
    _ctrl.AnimatorComp.SingleHandWponAtk_Finger(false);
    _ctrl.CanRotate = true;
    if (_ctrl.CurWpon.RemainHitCount <= 0)
      _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
  }
}

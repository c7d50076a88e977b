/*
 * Plays a one-handed swing for the finger weapon stance on the upper animator layer as a timed
 * coroutine that drives the right arm, hand and body through joint target rotations. Start
 * subscribes Stop to notification 106 and launches WponAtk unless _play is set. End unsubscribes,
 * clears the attack and damage flags, frees the forearm and hand axes, removes yaw from the body
 * target and stops the coroutine. The swing takes about 0.6 s, with damage checking active for 0.3
 * s of it.
 */
using System.Collections;
using UnityEngine;

public class State_SHWponAtk_Finger2 : AnimatorState
{
  /// <summary>
  /// Set when the swing begins and cleared only in End, so calling Start again before End does not
  /// restart it.
  /// </summary>
  bool _play;
  IEnumerator _curYield;
  /// <summary>
  /// Armed in each Start and cleared by CalculateWponCount, so the remaining count is recalculated
  /// at most once per swing.
  /// </summary>
  bool _needCal;

  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SHWponAtk_Finger2(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SHWponAtk_Finger2_2SHWponIdle_Finger(this, _animator.Upper.SHWponIdle_Finger, _animator.Params));
  }

  public override void End()
  {
    _ctrl.Notify.release((ushort) 106, new Callback(Stop));
    _play = false;
    _ctrl.CanRotate = true;
    _ctrl.AnimatorComp.SingleHandWponAtk_Finger2(false);
    _ctrl.AnimatorComp.WponCheckingDmg2(false);
    // Zeroing only y removes the twist from the swing's last body pose (0.3) and leaves the x, z
    // and w components as they were.
    Quaternion targetRotation = _ctrl.JointComp.Body.Joint.targetRotation;
    targetRotation.y = 0.0f;
    _ctrl.JointComp.Body.Joint.targetRotation = targetRotation;
    // Reverses the Locked forearm motion set by WponAtk so these axes rotate freely again.
    _ctrl.JointComp.LowerArm_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.LowerArm_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.LowerArm_R.Joint.angularZMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularZMotion = ConfigurableJointMotion.Free;
    // Stopped after the resets so a running swing cannot afterwards overwrite the restored state.
    Stop();
  }

  void Stop()
  {
    // Null before the first Start.
    if (_curYield == null)
      return;
    _ctrl.StopCoroutine(_curYield);
  }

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
    if (_play)
      return;
    this._needCal = true;
    this._curYield = this.WponAtk();
    this._ctrl.StartCoroutine(this._curYield);
  }

  private IEnumerator WponAtk()
  {
    _play = true;
    // Arm drives switch to the core drive and the forearm is locked so the whole arm tracks the
    // swing targets rigidly.
    _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
    _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
    _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
    _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
    _ctrl.JointComp.LowerArm_R.Joint.angularXMotion = ConfigurableJointMotion.Locked;
    _ctrl.JointComp.LowerArm_R.Joint.angularYMotion = ConfigurableJointMotion.Locked;
    _ctrl.JointComp.LowerArm_R.Joint.angularZMotion = ConfigurableJointMotion.Locked;
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.8f, -0.5f, 0.0f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5f, 0.0f, 0.2f, 1f));
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.1f, 0.24f, -0.4f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(0.2f, 0.0f, 0.0f, 1f));
    // The launch is 5 up plus 8 along the facing, e.g. (0, 5, 8) when facing +z, about 9.4 in
    // magnitude.
    _ctrl.JointComp.SetVelocity(Vector3.up * 5f + _ctrl.Trans.forward * 8f);
    yield return new WaitForSeconds(0.1f);
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.4f, -0.67f, -1f, 1f));
    yield return new WaitForSeconds(0.1f);
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(Quaternion.identity);
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.79f, -0.15f, 0.4f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.39f, 0.0f, 0.0f, 1f));
    // Damage checking covers only the 0.3 s strike pose.
    _ctrl.AnimatorComp.WponCheckingDmg2(true);
    yield return new WaitForSeconds(0.3f);
    _ctrl.AnimatorComp.WponCheckingDmg2(false);
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.3f, 0.0f, 1f));
    yield return new WaitForSeconds(0.1f);
    _ctrl.AnimatorComp.SingleHandWponAtk_Finger2(false);
    // With no hits left on the weapon, the player moves to the balance state with the "Drop"
    // argument.
    if (_ctrl.CurWpon.RemainHitCount <= 0)
      _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
  }
}

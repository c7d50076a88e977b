/*
 * Plays a one-handed weapon swing on the upper animator layer as a timed coroutine that poses the
 * right arm, hand and body through joint target rotations. Start subscribes Stop to notification
 * 106 and launches WponAtk unless _play is already set. End unsubscribes, clears the flags, frees
 * the right forearm and hand axes, removes yaw from the body target and stops the coroutine. The
 * swing runs about 0.6 s (0.1 + 0.1 + 0.3 + 0.1).
 */
using System.Collections;
using UnityEngine;

public class State_SHWponAtk2 : AnimatorState
{
  /// <summary>
  /// Set when the swing coroutine begins and cleared only in End, so a second Start before End does
  /// not replay the swing.
  /// </summary>
  bool _play;
  IEnumerator _curYield;
  /// <summary>
  /// Armed in each Start; CalculateWponCount clears it, so the weapon's remaining count is
  /// recalculated at most once per swing.
  /// </summary>
  bool _needCal;

  protected override AnimatorLayer _animLayer
  {
    get
    {
      return AnimatorLayer.Upper;
    }
  }

  public State_SHWponAtk2(string name, PlayerCtrl ctrl)
    : base(name, ctrl)
  {
  }

  public override void Init()
  {
    _transitionList.Add((TransitionBase) new Transition_SHWponAtk2_2SHWponIdle(this, _animator.Upper.SHWponIdle, _animator.Params));
  }

  public override void End()
  {
    _ctrl.Notify.release((ushort) 106, new Callback(Stop));
    _play = false;
    _ctrl.CanRotate = true;
    _ctrl.AnimatorComp.SingleHandWponAtk2(false);
    _ctrl.AnimatorComp.WponCheckingDmg2(false);
    // Only the y component is zeroed, dropping the twist the swing leaves (for example the 0.3 set
    // before its last wait) while x, z and w keep their values.
    Quaternion targetRotation = _ctrl.JointComp.Body.Joint.targetRotation;
    targetRotation.y = 0.0f;
    _ctrl.JointComp.Body.Joint.targetRotation = targetRotation;
    // Undoes the Locked motion WponAtk puts on the forearm, returning these axes to free rotation.
    _ctrl.JointComp.LowerArm_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.LowerArm_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.LowerArm_R.Joint.angularZMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
    _ctrl.JointComp.Hand_R.Joint.angularZMotion = ConfigurableJointMotion.Free;
    // Stopping after the resets means a swing still running cannot later overwrite the restored
    // joint and animator state.
    Stop();
  }

  void Stop()
  {
    // Null until the first Start creates the coroutine.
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
    // Upper arm and forearm take the core drive so they follow the swing targets, and the forearm
    // is locked so the arm swings as one piece.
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
    // The launch vector is 5 up plus 8 along the facing; facing +z gives (0, 5, 8), about 9.4 in
    // magnitude.
    _ctrl.JointComp.SetVelocity(Vector3.up * 5f + _ctrl.Trans.forward * 8f);
    yield return new WaitForSeconds(0.1f);
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.4f, -0.67f, -1f, 1f));
    yield return new WaitForSeconds(0.1f);
    _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1f, 0.0f, 0.0f, 1f));
    _ctrl.JointComp.LowerArm_R.SetTargetRotation(Quaternion.identity);
    _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.79f, -0.15f, 0.4f, 1f));
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.39f, 0.0f, 0.0f, 1f));
    // Damage checking is on only for the 0.3 s strike pose and is switched off before the
    // follow-through.
    _ctrl.AnimatorComp.WponCheckingDmg2(true);
    yield return new WaitForSeconds(0.3f);
    _ctrl.AnimatorComp.WponCheckingDmg2(false);
    _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.3f, 0.0f, 1f));
    yield return new WaitForSeconds(0.1f);
    _ctrl.AnimatorComp.SingleHandWponAtk2(false);
    // When the weapon has no hits left, the player is put into the balance state with the "Drop"
    // argument.
    if (_ctrl.CurWpon.RemainHitCount <= 0)
      _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
  }
}

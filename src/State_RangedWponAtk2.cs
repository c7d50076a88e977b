/*
 * Runs the second ranged-weapon attack as a short lunge. Start subscribes to notifications 106 and
 * 9 and launches WponAtk once. The coroutine sets the second attack pose, drives the body forward
 * for about 0.05 s after 0.1 s, waits 0.05 s, then returns to the carry pose and drops a spent
 * weapon. End also centres the head and restores the upper-leg drives to CoreStiffness.
 */
using System.Collections;
using UnityEngine;

public class State_RangedWponAtk2 : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_RangedWponAtk2(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {

    }

    public override void Init()
    {
        _transitionList.Add(new Transition_RangedWponAtk2_2RangedWponIdle(this, _animator.Upper.RangedWponIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.Notify.release(106, Stop);
        _ctrl.Notify.release(9, CalculateWponCount);
        _play = false;
        _ctrl.AnimatorComp.RangedWponAtk2(false);
        _ctrl.AnimatorComp.WponCheckingDmg2(false);

        Quaternion cur = _ctrl.JointComp.Body.Joint.targetRotation;
        cur.y = 0;
        _ctrl.JointComp.Body.Joint.targetRotation = cur;
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0;
        _ctrl.JointComp.Body.Rigid.drag = 0;

        _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0f, 0f, 0f, 1f));
        _ctrl.JointComp.UpperLeg_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperLeg_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;

        _ctrl.JointComp.UpperLeg_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperLeg_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;

        if (_ctrl.CurWpon != null) _ctrl.CurWpon.ActionFx(false);

        Stop();
    }

    private void Stop()
    {
        if (_curYield != null) _ctrl.StopCoroutine(_curYield);
    }

    public override void Start()
    {
        base.Start();

        _ctrl.Notify.add(106, Stop);
        _ctrl.Notify.add(9, CalculateWponCount);
        _curWpon = _ctrl.CurWpon as RangedWponLogic;
        // _play stays true until End, so re-entering Start does not overlap lunges, and _needCal
        // arms a single CalRemainCount for notification 9.
        if (_play == false)
        {
            _needCal = true;
            _curYield = WponAtk();
            _ctrl.StartCoroutine(_curYield);
        }
    }

    private void CalculateWponCount()
    {
        if (_needCal)
        {
            _needCal = false;
            _ctrl.CurWpon.CalRemainCount();
        }
    }

    private bool _play;
    private IEnumerator _curYield;
    private RangedWponLogic _curWpon;
    private bool _needCal;
    IEnumerator WponAtk()
    {
        //锁定动画状态
        _play = true;

        _curWpon?.SetAttackPose2();

        yield return new WaitForSeconds(0.1f);
        float time = 0f;

        // Velocity is flattened forward times 24000 times deltaTime, plus 2 upward. At 0.016 s
        // frames that is 384 forward, and the loop ends once summed time passes 0.05, which is
        // after four frames.
        float angularSpeed = 24000;
        Vector3 dir = _ctrl.Trans.forward;
        dir.y = 0;
        while (time <= 0.05f)
        {
            time += Time.deltaTime;
            _ctrl.JointComp.SetVelocity(dir * angularSpeed * Time.deltaTime + Vector3.up * 2);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.05f);

        _curWpon?.SetTakePose2(_ctrl);
        _ctrl.CurWpon.ActionFx(false);
        _ctrl.AnimatorComp.RangedWponAtk2(false);
        // A spent weapon is dropped the same way as after the first ranged attack.
        if (_ctrl.CurWpon.RemainHitCount <= 0)
        {
            //武器掉落
            _ctrl.CurWpon._wponRigid.AddForce(_ctrl.Trans.right * 3.5f + Vector3.up * 10, ForceMode.Impulse);
            (_ctrl.CurWpon as RangedWponLogic).ResetJointComp();

            _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
        }
    }
}

/*
 * Runs one ranged-weapon attack. Start subscribes to notifications 106 and 9 and launches WponAtk,
 * which holds the attack pose and effect for 0.2 s, returns to the carry pose, and drops the
 * weapon when no hits remain. End unsubscribes, clears the animator flags, levels the body twist,
 * zeroes arm and body drag, and stops the coroutine.
 */
using System.Collections;
using UnityEngine;

public class State_RangedWponAtk : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_RangedWponAtk(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {

    }

    public override void Init()
    {
        _transitionList.Add(new Transition_RangedWponAtk2RangedWponIdle(this, _animator.Upper.RangedWponIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.Notify.release(106, Stop);
        _ctrl.Notify.release(9, CalculateWponCount);
        _play = false;
        _ctrl.AnimatorComp.RangedWponAtk(false);
        _ctrl.AnimatorComp.WponCheckingDmg(false);

        Quaternion cur = _ctrl.JointComp.Body.Joint.targetRotation;
        cur.y = 0;
        _ctrl.JointComp.Body.Joint.targetRotation = cur;
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0;
        _ctrl.JointComp.Body.Rigid.drag = 0;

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
        // _play is set in WponAtk and cleared only in End, so a second Start without End launches
        // nothing.
        if (_play == false)
        {
            _needCal = true;
            _curYield = WponAtk();
            _ctrl.StartCoroutine(_curYield);
        }
    }

    private void CalculateWponCount()
    {
        // _needCal limits CalRemainCount to one call per attack, however often notification 9
        // fires.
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

        _curWpon?.SetAttackPose();
        _ctrl.CurWpon.ActionFx(true);
        yield return new WaitForSeconds(0.2f);

        _curWpon?.SetTakePose(_ctrl);
        _ctrl.CurWpon.ActionFx(false);
        _ctrl.AnimatorComp.RangedWponAtk(false);
        // A spent weapon gets an impulse sideways and upward, its joints are reset, and the body
        // returns to Balance with "Drop".
        if (_ctrl.CurWpon.RemainHitCount <= 0)
        {
            //武器掉落
            _ctrl.CurWpon._wponRigid.AddForce(_ctrl.Trans.right * 3.5f + Vector3.up * 10, ForceMode.Impulse);
            (_ctrl.CurWpon as RangedWponLogic).ResetJointComp();

            _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
        }
    }
}

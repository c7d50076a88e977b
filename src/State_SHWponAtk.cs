/*
 * Plays one single-hand weapon swing with the right arm. Start subscribes to notifications 106 and
 * 9 and launches WponAtk once per entry. The coroutine stiffens and locks the arm, then runs a
 * fixed timeline of target rotations while opening and closing the damage check. It then clears
 * the attack flag and goes to Balance if no hits remain. End frees the joint locks, re-enables
 * rotation and stops the coroutine.
 */
using System.Collections;
using UnityEngine;

public class State_SHWponAtk : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    public State_SHWponAtk(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {

    }

    public override void Init()
    {
        _transitionList.Add(new Transition_SHWponAtk2SHWponIdle(this, _animator.Upper.SHWponIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.Notify.release(106, Stop);
        _ctrl.Notify.release(9, CalculateWponCount);
        _play = false;
        _ctrl.CanRotate = true;

        _ctrl.AnimatorComp.SingleHandWponAtk(false);
        _ctrl.AnimatorComp.WponCheckingDmg(false);

        Quaternion cur = _ctrl.JointComp.Body.Joint.targetRotation;
        cur.y = 0;
        _ctrl.JointComp.Body.Joint.targetRotation = cur;
        // Freeing the lower arm and hand undoes the locks that WponAtk applies, including when End
        // cuts a swing short.
        _ctrl.JointComp.LowerArm_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
        _ctrl.JointComp.LowerArm_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
        _ctrl.JointComp.LowerArm_R.Joint.angularZMotion = ConfigurableJointMotion.Free;
        _ctrl.JointComp.Hand_R.Joint.angularXMotion = ConfigurableJointMotion.Free;
        _ctrl.JointComp.Hand_R.Joint.angularYMotion = ConfigurableJointMotion.Free;
        _ctrl.JointComp.Hand_R.Joint.angularZMotion = ConfigurableJointMotion.Free;

        Stop();
    }

    private void Stop()
    {
        if (_curYield != null) _ctrl.StopCoroutine(_curYield);
    }

    private void CalculateWponCount()
    {
        if (_needCal)
        {
            _needCal = false;
            _ctrl.CurWpon.CalRemainCount();
        }
    }

    public override void Start()
    {
        base.Start();

        _ctrl.Notify.add(106, Stop);
        _ctrl.Notify.add(9, CalculateWponCount);
        // _play stays true until End, so repeated Start calls never overlap swings.
        if (_play == false)
        {
            _needCal = true;
            _curYield = WponAtk();
            _ctrl.StartCoroutine(_curYield);
        }
    }

    private bool _play;
    private IEnumerator _curYield;
    private bool _needCal;
    IEnumerator WponAtk()
    {
        //锁定动画状态
        _play = true;

        _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;

        // Locked angular motion stops the lower arm and hand turning against their connected
        // bodies, so forearm, hand and weapon move as one piece.
        _ctrl.JointComp.LowerArm_R.Joint.angularXMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.LowerArm_R.Joint.angularYMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.LowerArm_R.Joint.angularZMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.Hand_R.Joint.angularXMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.Hand_R.Joint.angularYMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.Hand_R.Joint.angularZMotion = ConfigurableJointMotion.Locked;
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.8f, -0.5f, 0, 1));
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5f, 0f, 0.2f, 1));
        _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.8f, 0.6f, -0.8f, 1));

        // Timeline from the start: at 0.1 s the hand turns and damage checking begins; at 0.2 s
        // the upper arm and body swing; at 0.5 s checking ends and the body eases back; at 0.6 s
        // the attack flag clears.
        yield return new WaitForSeconds(0.1f);

        _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(-0.4f, -0.67f, -1f, 1));
        _ctrl.AnimatorComp.WponCheckingDmg(true);

        yield return new WaitForSeconds(0.1f);
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1, 0.04f, 0.37f, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 1, 0, 1));

        yield return new WaitForSeconds(0.3f);

        _ctrl.AnimatorComp.WponCheckingDmg(false);
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.3f, 0, 1));


        yield return new WaitForSeconds(0.1f);
        _ctrl.AnimatorComp.SingleHandWponAtk(false);
        // Unlike the ranged states, no impulse is applied to the weapon before returning to
        // Balance with "Drop".
        if (_ctrl.CurWpon.RemainHitCount <= 0)
        {
            _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
        }
    }
}

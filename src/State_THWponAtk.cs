/*
 * Runs a two-handed weapon attack on the upper animator layer as a timed physics coroutine. Start
 * subscribes to the AnimStop and WponCountChange notifications and launches WponAtk unless an
 * attack is already playing. WponAtk poses and damps the joints, waits, then spins the body with
 * torque while damage checking is on. End unsubscribes, clears the flags, drag and rotation lock,
 * and stops the coroutine. _play is the guard shared by all three; only End clears it, so a
 * finished attack blocks a new one until the state has been ended.
 */
using System.Collections;
using UnityEngine;

public class State_THWponAtk : AnimatorState
{
    private bool _play;
    /// <summary>
    /// Holds the running WponAtk enumerator so Stop can cancel that exact coroutine through
    /// StopCoroutine.
    /// </summary>
    private IEnumerator _curYield;

    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;
    /// <summary>
    /// Set by Start for each launched attack and cleared by the first WponCountChange notification,
    /// so CalRemainCount runs at most once per attack.
    /// </summary>
    private bool _needCal = false;
    public State_THWponAtk(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_THWponAtk2THWponIdle(this, _animator.Upper.THWponIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.Notify.release(NotifyTag.AnimStop, Stop);
        _ctrl.Notify.release(NotifyTag.WponCountChange, CalculateWponCount);
        _play = false;
        _ctrl.CanRotate = true;
        _ctrl.AnimatorComp.TwoHandWponAtk(false);
        _ctrl.AnimatorComp.WponCheckingDmg(false);
        // Only the y component of the body's target rotation is zeroed, which undoes the yaw set
        // during the swing and keeps x, z and w.
        var temp = _ctrl.JointComp.Body.Joint.targetRotation;
        temp.y = 0;
        _ctrl.JointComp.Body.Joint.targetRotation = temp;
        // Drag is reset here as well as in WponAtk because the coroutine can be stopped during its
        // 0.3 s wind-up, while drag is still 200.
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0;
        _ctrl.JointComp.Body.Rigid.drag = 0;
        if (_ctrl.CurWpon != null)
        {
            _ctrl.CurWpon.ActionFx(false);
        }
        Stop();
    }
    private void Stop()
    {
        if (_curYield != null)
        {
            _ctrl.StopCoroutine(_curYield);
        }
    }
    public override void Start()
    {
        base.Start();
        _ctrl.Notify.add(NotifyTag.AnimStop, Stop);
        _ctrl.Notify.add(NotifyTag.WponCountChange, CalculateWponCount);
        if (!_play)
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

    IEnumerator WponAtk()
    {
        _play = true;
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1, 0, 0, 1));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.5f, 0.2f, 0.4f, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.3f, 0, 0.1f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-1, 0, 0, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 1, 0, 1));
        // A drag of 200 strongly damps these rigidbodies, so the limbs settle into the wind-up
        // pose instead of swinging freely.
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 200;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 200;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 200;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 200;
        _ctrl.JointComp.Body.Rigid.drag = 200;
        _ctrl.CurWpon.ActionFx(true);

        yield return new WaitForSeconds(0.3f);

        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0;
        _ctrl.JointComp.Body.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1, -0.5f, 0, 1));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(1, 0, 0, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.5f, 0, 0, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.3f, -0.5f, 0, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0.25f, 0, 1));
        _ctrl.CanRotate = false;

        _ctrl.AnimatorComp.WponCheckingDmg(true);
        var speed = 1000.0f;
        var time = 0.5f;
        // The spin lasts 0.5 s, or ends sooner once End sets _play to false. Speed falls by 300
        // per second, so starting from 1000 it is about 850 at the end. At 60 fps each frame
        // applies an up-axis impulse of about 1000 × 0.0167 ≈ 16.7.
        while (time > 0 && _play)
        {
            time -= Time.deltaTime;
            speed -= 300 * Time.deltaTime;
            _ctrl.JointComp.AddTorqueGroup(Vector3.up * speed * Time.deltaTime, ForceMode.Impulse);
            yield return new WaitForEndOfFrame();
        }
        _ctrl.AnimatorComp.WponCheckingDmg(false);
        _ctrl.CurWpon.ActionFx(false);
        _ctrl.CanRotate = true;
        _ctrl.AnimatorComp.TwoHandWponAtk(false);
        // When the weapon has no hits left, the player is sent to the Balance state with the
        // "Drop" argument.
        if (_ctrl.CurWpon.RemainHitCount <= 0)
        {
            _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
        }
        yield break;
    }
}

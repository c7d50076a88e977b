/*
 * Runs a second two-handed weapon attack on the upper animator layer in stages: a damped wind-up,
 * a raised pose, a strike with damage checking on, and a short forward dash driven through
 * SetVelocity. Start subscribes to the notifications and launches the WponAtk coroutine unless
 * _play is already set. End unsubscribes, clears the flags, restores drag, the head and body
 * rotations and the weapon scale, and then stops the coroutine. The weapon is scaled to 1 for the
 * dash and back to 0.8 afterward. End repeats that reset, so an attack that is cut short is back
 * at 0.8 once End runs.
 */
using System.Collections;
using UnityEngine;

public class State_THWponAtk2 : AnimatorState
{
    private bool _play;
    private IEnumerator _curYield;

    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;
    private bool _needCal = false;
    public State_THWponAtk2(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_THWponAtk2_2THWponIdle(this, _animator.Upper.THWponIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.Notify.release(NotifyTag.AnimStop, Stop);
        _ctrl.Notify.release(NotifyTag.WponCountChange, CalculateWponCount);
        _play = false;
        _ctrl.CanRotate = true;
        _ctrl.AnimatorComp.TwoHandWponAtk2(false);
        _ctrl.AnimatorComp.WponCheckingDmg2(false);
        var temp = _ctrl.JointComp.Body.Joint.targetRotation;
        temp.y = 0;
        _ctrl.JointComp.Body.Joint.targetRotation = temp;
        // Unlike the first attack, this one turns the head during the swing, so End resets the
        // head target to identity.
        _ctrl.JointComp.Head.Joint.targetRotation = new Quaternion(0, 0, 0, 1);
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0;
        _ctrl.JointComp.Body.Rigid.drag = 0;
        if (_ctrl.CurWpon != null)
        {
            _ctrl.CurWpon.ActionFx(false);
            // Puts the weapon back to 0.8 in case the attack ended during the dash, when its scale
            // is 1.
            _ctrl.CurWpon.transform.localScale = Vector3.one * 0.8f;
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
    }

    IEnumerator WponAtk()
    {
        _play = true;
        // Drag is raised before the pose targets are set, so the limbs are already damped as they
        // move into the wind-up.
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 200;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 200;
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 200;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 200;
        _ctrl.JointComp.Body.Rigid.drag = 200;
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1, 0, 0, 1));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.5f, 0.2f, 0.4f, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.3f, 0, 0.1f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-1, 0, 0, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(0, -1, 0, 1));
        _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0, 0.75f, 0, 1));
        _ctrl.CurWpon.ActionFx(true);

        // The fixed waits of 0.1 s and then 0.3 s mean the strike pose with damage checking on
        // begins about 0.4 s after Start.
        yield return new WaitForSeconds(0.1f);

        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1, -0.6f, 0, 1));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.5f, 0.2f, 0, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-1, 0, 0.1f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-1, 0, 0, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.25f, -1, 0, 1));
        _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0, 0.75f, 0, 1));

        yield return new WaitForSeconds(0.3f);

        // Damage checking stays on through the following 0.1 s wait, the dash, and the 0.1 s coast
        // after it.
        _ctrl.AnimatorComp.WponCheckingDmg2(true);
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(1, 0, 0, 1));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.5f, 0.2f, 0.4f, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-1, 0.25f, 0.1f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-1, 0, 0, 1));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.25f, -1, 0, 1));
        _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0, 0.75f, 0, 1));
        _ctrl.CanRotate = false;
        
        yield return new WaitForSeconds(0.1f);
        // The weapon is enlarged only for the dash and is shrunk back to 0.8 once the coast ends.
        _ctrl.CurWpon.transform.localScale = Vector3.one * 1f;
       
        float time = 0;
        var speed = 8000;
        // The dash direction is the player's forward vector with y zeroed, so the push stays
        // horizontal.
        var dir = _ctrl.Trans.forward;
        dir.y = 0;
        // The loop runs while the accumulated time is at most 0.05 s, which is about three or four
        // frames at 60 fps. Each frame passes dir × 8000 × deltaTime to SetVelocity, roughly 133
        // units when deltaTime is 0.0167.
        while (time <= 0.05f)
        {
            time += Time.deltaTime;
            _ctrl.JointComp.SetVelocity(dir * speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.1f);
        // After a 0.1 s coast, a zero velocity ends the dash.
        _ctrl.JointComp.SetVelocity(Vector3.zero);
        _ctrl.CurWpon.transform.localScale = Vector3.one * 0.8f;
        _ctrl.AnimatorComp.WponCheckingDmg2(false);
        _ctrl.CurWpon.ActionFx(false);
        // The body target drops the y component set for the strike before rotation is unlocked.
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05f, 0, 0, 1));
        _ctrl.CanRotate = true;
        _ctrl.AnimatorComp.TwoHandWponAtk2(false);
        // As in the first attack, a weapon with no hits left sends the player to Balance with
        // "Drop".
        if (_ctrl.CurWpon.RemainHitCount <= 0)
        {
            _ctrl.SetBalanceState(PlayerState.Balance, null, "Drop");
        }
        yield break;
    }
}

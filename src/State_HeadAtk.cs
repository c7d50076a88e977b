/*
 * Upper-layer head-butt. Start runs the HeadAtking coroutine unless one is already under way, and
 * keeps its handle so End can stop it. End restores the body drives, the pose, the flags and
 * invincibility, so leaving the state early undoes everything the coroutine set.
 */
using System.Collections;
using UnityEngine;

public class State_HeadAtk : AnimatorState
{
    protected bool _headHit;
    private IEnumerator _curYield;
    private bool _sprint;

    protected override AnimatorLayer _animLayer
    {
        get
        {
            return AnimatorLayer.Upper;
        }
    }

    public State_HeadAtk(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_HeadAtk2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

    public override void End()
    {
        _ctrl.SetInvinsible(false);

        _joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
        _joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;
        _headHit = false;
        _sprint = false;
        _animator.HeadAtk(false);
        _joints.Body.Joint.targetRotation = new Quaternion(0, 0, 0, 1);

        _animator.Params.HeadCheckingDmg = false;

        if (_curYield != null)
            _ctrl.StopCoroutine(_curYield);
    }

    public override void Start()
    {
        base.Start();
        if (!_headHit)
        {
            _curYield = HeadAtking();
            _ctrl.StartCoroutine(_curYield);
        }
    }

    /// <summary>
    /// Timeline: at 0 s the player becomes invincible and the body tilts. At 0.1 s the body drive
    /// switches to BalanceOn and the body and arms swing forward. From 0.25 s to 0.45 s the lunge
    /// and the head damage flag are on. Then the attack flag clears, and a FastRun state falls back
    /// to Balance.
    /// </summary>
    protected IEnumerator HeadAtking()
    {
        _headHit = true;
        _ctrl.SetInvinsible(true);

        _joints.Body.Joint.targetRotation = new Quaternion(1, 0, 0, 1);
        yield return new WaitForSeconds(0.1f);
        _joints.Body.Joint.angularXDrive = _joints.BalanceOn;
        _joints.Body.Joint.angularYZDrive = _joints.BalanceOn;

        _joints.Body.Joint.targetRotation = new Quaternion(-1.5f, 0, 0, 1);

        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.5f, -0.18f, -0.12f, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(-0.5f, -0.18f, 0.12f, 1);

        yield return new WaitForSeconds(0.15f);
        _sprint = true;
       
        _animator.Params.HeadCheckingDmg = true;
        yield return new WaitForSeconds(0.2f);
        _sprint = false;
        _animator.Params.HeadCheckingDmg = false;
        _headHit = false;
        _animator.HeadAtk(false);
        if(_ctrl.State == PlayerState.FastRun)
            _ctrl.SetBalanceState(PlayerState.Balance);
    }

    public override void Update()
    {

        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();

        if(_sprint)
        {
            var forward = _joints.Root.trans.forward;
            // Setting y to zero keeps the push horizontal, so the push gets weaker as the root
            // pitches. For example, a forward of (0, 0.6, 0.8) gives an impulse of (0, 0, 40) on
            // each physics step.
            forward.y = 0;
            _joints.Root.Rigid.AddForce(forward * 50, ForceMode.Impulse);
        }
    }

}

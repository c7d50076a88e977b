/*
 * Upper-layer state that pulls the player up a ledge in repeated cycles. Start grips with both
 * arms. While IsRole is false, each FixUpdate calls PlayClimb, which takes power for a cycle and
 * starts a new Climb coroutine only when none is running. The coroutine sets moveUp for a short
 * window, and during that window FixUpdate replaces the root's velocity with an upward push. End
 * sets _end so that a coroutine still running after the state exits stops gripping again.
 */
using System.Collections;
using UnityEngine;

public class State_Climb : AnimatorState
{
    /// <summary>
    /// True while a Climb coroutine runs; it keeps PlayClimb from starting cycles that overlap.
    /// </summary>
    public bool _climb { get; private set; }
    /// <summary>
    /// Height of the root's upper half above SurfaceY. It is recomputed only while moveUp is set,
    /// so the forward push keeps using the last value between cycles.
    /// </summary>
    private float _climbOffsetY = 0;
    private bool _end;
    private float _consumePowerTime = 0;
    private bool moveUp;

    protected override AnimatorLayer _animLayer
    {
        get
        {
            return AnimatorLayer.Upper;
        }
    }

    public State_Climb(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_Climb2SwimIdle(this, _animator.Upper.SwimIdle, _animator.Params));
        _transitionList.Add(new Transition_Climb2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

    public override void End()
    {
        _end = true;

        _ctrl.AnimatorComp.Climbing(false);
    }

    public override void Start()
    {
        base.Start();

        _end = false;
        _ctrl.JointComp.DeactivateRagdoll_Climb();
        Catch();
        _ctrl.AnimatorComp.Climbing(true);
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();

        if(!_ctrl.IsRole)
            PlayClimb();
        if (moveUp)
        {
            // Example: a root y of 1.0, a scale y of 2 and a SurfaceY of 1.5 give an offset of
            // 0.5, so the upward speed is 26.5 and the forward push is 1.5 per step; a negative
            // offset counts as 0.
            _climbOffsetY = _ctrl.JointComp.Root.trans.position.y + _ctrl.transform.localScale.y * 0.5f - GameModeManager.Instance.SurfaceY;
            _ctrl.JointComp.Root.Rigid.velocity = new Vector3(0, 26 + (_climbOffsetY<0?0: _climbOffsetY), 0);
        }
        _ctrl.JointComp.Root.Rigid.velocity += _ctrl.JointComp.Root.trans.forward * (1 + (_climbOffsetY < 0 ? 0 : _climbOffsetY));
    }

    public void PlayClimb()
    {
      
        if (!_climb)
        {
            // Each cycle costs twice the configured climb percentage of TotalPower, taken through
            // OnDamage with no source.
            _ctrl.OnDamage(null, _ctrl.BalanceComp.TotalPower * GameModeManager.JointCfg.DecreasePowerPerTime_ClimbPercent * 2);

            _ctrl.StartCoroutine(Climb());
        }
    }

    public void LetGo()
    {
        _ctrl.AnimatorComp.Climbing(false);
        _ctrl.JointComp.Body.Joint.targetRotation = _ctrl.JointComp.BodyTarget;
        _ctrl.JointComp.UpperArm_R.Joint.targetRotation = _ctrl.JointComp.UpperRightArmTarget;
        _ctrl.JointComp.LowerArm_R.Joint.targetRotation = _ctrl.JointComp.LowerRightArmTarget;

        _ctrl.JointComp.UpperArm_L.Joint.targetRotation = _ctrl.JointComp.UpperLeftArmTarget;
        _ctrl.JointComp.LowerArm_L.Joint.targetRotation = _ctrl.JointComp.LowerLeftArmTarget;
    }

    /// <summary>
    /// Timeline from the start: grip at 0 s, pull the arms in at 0.1 s, release the grips and rise
    /// from 0.5 s to 0.7 s, then grip again. The coroutine runs on the controller, so it keeps
    /// going after the state ends. Each step checks _end, but moveUp and _climb are reset either
    /// way, so the next climb starts from a clean state.
    /// </summary>
    private IEnumerator Climb()
    {
        _climb = true;
        if (!_end)
        {
            Catch();
            _ctrl.AnimatorComp.Climbing(true);
        }
        yield return new WaitForSeconds(0.1f);
        if (!_end)
        {
            GetSelfUp();
        }
        yield return new WaitForSeconds(0.4f);
        if (!_end)
        {
            moveUp = true;
            _ctrl.AnimatorComp.Climbing(false);
        }
        yield return new WaitForSeconds(0.2f);
        moveUp = false;
        _climb = false;
        if (!_end)
        {
            Catch();
            _ctrl.AnimatorComp.Climbing(true);
        }
    }

    private void Catch()
    {
        _ctrl.JointComp.Head.SetTargetRotation(new Quaternion(0.440f, 0f, 0, 1));

        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.480f, -0.41f, -0.25f, 1));
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.480f, -0.41f, 0.25f, 1));

        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.370f, -0.56f, 0.27f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.370f, -0.56f, -0.27f, 1));
    }

    private void GetSelfUp()
    {
        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.37f, -0.87f, -0.2f, 1));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(0f, -0.5f, -1f, 1));

        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.37f, -0.87f, 0.2f, 1));
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0f, -0.5f, 1f, 1));
    }
}

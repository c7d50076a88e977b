/*
 * Throws alternating left and right punches for as long as the upper-body state is active.
 * FixUpdate starts a punch coroutine on the controller for each free hand once the shared cooldown
 * has passed. Each punch winds up, strikes with impulses, then starts a delay coroutine that
 * closes the damage window and returns the arm to rest. End stops all four coroutines and resets
 * the flags and arm targets.
 */
using System.Collections;
using UnityEngine;

public class State_Punch : AnimatorState
{
    public State_Punch(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
        // With controlBody set, each punch also sets the body joint's target rotation during both
        // wind-up and strike.
        controlBody = true;
    }

    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;
    protected bool _punchingLeft = false;
    protected bool _punchingRight = false;
    protected bool controlBody = false;
    /// <summary>
    /// Both hands share this cooldown, and a punch on either side moves it 0.2 s ahead, which
    /// staggers the hands.
    /// </summary>
    protected float _nextPunchTime;
    /// <summary>
    /// Wind-up time between the pose and the strike; one instance is reused for every punch.
    /// </summary>
    protected YieldInstruction _waitPunch = new WaitForSeconds(0.15f);

    IEnumerator _leftYield;
    IEnumerator _rightYield;
    IEnumerator _delayLeftYield;
    IEnumerator _delayRightYield;
    public override void Init()
    {
        _transitionList.Add(new Transition_Punch2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

    public override void End()
    {
        _punchingLeft = false;
        _punchingRight = false;
        _animator.Params.LeftHandCheckingDmg = false;
        _animator.Params.RightHandCheckingDmg = false;

        if (_leftYield != null) _ctrl.StopCoroutine(_leftYield);
        if (_rightYield != null) _ctrl.StopCoroutine(_rightYield);
        if (_delayLeftYield != null) _ctrl.StopCoroutine(_delayLeftYield);
        if (_delayRightYield != null) _ctrl.StopCoroutine(_delayRightYield);

        _joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
        _joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;
        _joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
        _joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;
    }

    public override void Start()
    {
        base.Start();

    }
    protected IEnumerator Punch_Left()
    {
        // Starting again while this hand is mid-punch does nothing.
        if (_punchingLeft) yield break;

        _punchingLeft = true;
        _nextPunchTime = Time.time + 0.2f;
        if (controlBody) _joints.Body.Joint.targetRotation = new Quaternion(-0.15f, 0.15f, 0, 1);
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(0.77f, -0.61f, -0.11f, 1);
        _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.9f, -0.69f, -0.29f, 1.05f);
        yield return _waitPunch;

        // Rechecked after the wait, so a flag cleared in the meantime skips the strike.
        if (_punchingLeft)
        {
            if (controlBody) _joints.Body.Joint.targetRotation = new Quaternion(-0.15f, -0.15f, 0, 1);
            _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.74f, 0, 0, 1);
            _joints.LowerArm_L.Joint.targetRotation = new Quaternion(-0.2f, -0.54f, 0, 0.44f);
            // In BalanceButBeCatching no impulse is applied. Otherwise the hand is pushed along
            // the root's forward flattened to horizontal, and the body along the full forward,
            // both with PunchForce.
            if (_ctrl.State != PlayerState.BalanceButBeCatching)
            {
                Vector3 forward = _joints.Root.trans.forward;
                forward.y = 0;
                _joints.Hand_L.Rigid.AddForce(forward * GameModeManager.JointCfg.PunchForce, ForceMode.Impulse);
                _joints.Body.Rigid.AddForce(_joints.Root.trans.forward * GameModeManager.JointCfg.PunchForce, ForceMode.Impulse);
            }
            // The damage check opens here and closes 0.3 s later, and the arm rests 0.1 s after
            // that. A punch therefore keeps its hand busy for about 0.55 s.
            _animator.Params.LeftHandCheckingDmg = true;
            _delayLeftYield = DelayCoroutine_Left();
            _ctrl.StartCoroutine(_delayLeftYield);
        }
    }

    IEnumerator DelayCoroutine_Left()
    {
        yield return new WaitForSeconds(0.3f);
        _animator.Params.LeftHandCheckingDmg = false;
        yield return new WaitForSeconds(0.1f);
        _joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;
        _joints.LowerArm_L.Joint.targetRotation = _joints.LowerLeftArmTarget;
        // Clearing the flag last keeps FixUpdate from starting a new left punch before the arm is
        // back at rest.
        _punchingLeft = false;
    }

    protected IEnumerator Punch_Right()
    {
        if (_punchingRight) yield break;

        // Same sequence as Punch_Left with mirrored poses.
        _nextPunchTime = Time.time + 0.2f;
        _punchingRight = true;
        if (controlBody) _joints.Body.Joint.targetRotation = new Quaternion(-0.15f, -0.15f, 0, 1);
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(-0.77f, -0.61f, -0.11f, 1);
        _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.43f, -0.09f, 0.53f, 1);
        yield return _waitPunch;

        if (_punchingRight)
        {
            if (controlBody) _joints.Body.Joint.targetRotation = new Quaternion(-0.15f, 0.15f, 0, 1);
            _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.74f, 0, 0, 1);
            _joints.LowerArm_R.Joint.targetRotation = new Quaternion(0.2f, -0.54f, 0, 0.44f);
            if (_ctrl.State != PlayerState.BalanceButBeCatching)
            {
                Vector3 forward = _joints.Root.trans.forward;
                forward.y = 0;
                _joints.Hand_R.Rigid.AddForce(forward * GameModeManager.JointCfg.PunchForce, ForceMode.Impulse);
                _joints.Body.Rigid.AddForce(_joints.Root.trans.forward * GameModeManager.JointCfg.PunchForce, ForceMode.Impulse);
            }
            _animator.Params.RightHandCheckingDmg = true;
            _delayRightYield = DelayCoroutine_Right();
            _ctrl.StartCoroutine(_delayRightYield);
        }
    }

    IEnumerator DelayCoroutine_Right()
    {
        yield return new WaitForSeconds(0.3f);
        _animator.Params.RightHandCheckingDmg = false;
        yield return new WaitForSeconds(0.1f);
        _joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
        _joints.LowerArm_R.Joint.targetRotation = _joints.LowerRightArmTarget;
        _punchingRight = false;
    }
    public override void Update()
    {
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();
        // StartCoroutine runs Punch_Left up to its first yield at once, so _nextPunchTime moves
        // ahead before the right check. At Time.time 5.0 the left punch starts and the right one
        // waits until 5.2.
        if (_punchingLeft == false && Time.time >= _nextPunchTime)
        {
            _leftYield = Punch_Left();
            _ctrl.StartCoroutine(_leftYield);
        }

        if (_punchingRight == false && Time.time >= _nextPunchTime)
        {
            _rightYield = Punch_Right();
            _ctrl.StartCoroutine(_rightYield);
        }
    }
}

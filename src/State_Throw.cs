/*
 * Throws whichever players are held in either hand. Start clears the catch flags and runs the
 * Throw coroutine. Throw releases each hand's grip joint and waits one physics step. It then
 * switches the held players to ThrowInAir and launches them with an impulse along the body's
 * forward direction plus an upward part. Finally it restores this player's arm and body targets
 * and its joint drives.
 */
using System.Collections;
using UnityEngine;

public class State_Throw : AnimatorState
{
    protected override AnimatorLayer _animLayer => AnimatorLayer.Upper;

    YieldInstruction waitForSecond = new WaitForSeconds(0.5f);
    YieldInstruction resume = new WaitForSeconds(0.2f);

    public State_Throw(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_Throw2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

    public override void End()
    {
    }

    public override void Start()
    {
        base.Start();
        _ctrl.AnimatorComp.Catch(false);
        _ctrl.AnimatorComp.Catching(false);
        _ctrl.StartCoroutine(Throw());
    }

    private void ThrowUp()
    {
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(2.25f, -5.55f, -0.25f, 1);
        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-2.25f, -5.55f, -0.25f, 1);
    }

    public override void Update()
    {
        base.Update();
    }

    IEnumerator Throw()
    {
        PlayerCtrl _leftHandCtrl = null;
        PlayerCtrl _rightHandCtrl = null;
        if (_joints.Hand_L_Contact.hasJoint)
        {
            // The held player is the PlayerCtrl on the root of the rigidbody that the hand's
            // FixedJoint connects to, read before the joint is released.
            _leftHandCtrl = _joints.Hand_L_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
            // A break force of zero lets the physics step break the grip joint. The
            // WaitForFixedUpdate after both hands gives that step time to run before the launch.
            _joints.Hand_L_Contact.FixedJoint.breakForce = 0;
        }
        if (_joints.Hand_R_Contact.hasJoint)
        {
            _rightHandCtrl = _joints.Hand_R_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
            _joints.Hand_R_Contact.FixedJoint.breakForce = 0;
        }
        yield return new WaitForFixedUpdate();
        var targetRotation = _joints.Body.Joint.targetRotation;
        // The throw direction is captured once, so both held players are pushed along the same
        // direction.
        var throwDir = _joints.Body.trans.forward;
        if (_leftHandCtrl != null)
        {
            _leftHandCtrl.SetBalanceState(PlayerState.ThrowInAir, null, null);
            // OnDamage receives this player as the source and zero for both numeric arguments.
            _leftHandCtrl.OnDamage(_ctrl, 0, 0);
        }
        if (_rightHandCtrl != null)
        {
            _rightHandCtrl.SetBalanceState(PlayerState.ThrowInAir, null, null);
            _rightHandCtrl.OnDamage(_ctrl, 0, 0);
        }

        if (_leftHandCtrl != null)
        {
            // The upward impulse is ThrowForcePowerY minus the held player's Weight, with a floor
            // of 40. With a power of 100, a weight of 70 gives 40 and a weight of 20 gives 80.
            _leftHandCtrl.JointComp.Root.Rigid.AddForce(
                throwDir * _joints.ThrowForcePowerXZ + (Vector3.up * Mathf.Max((_joints.ThrowForcePowerY - _leftHandCtrl.Weight), 40f)),
                ForceMode.Impulse);
        }

        if (_rightHandCtrl != null)
        {
            _rightHandCtrl.JointComp.Root.Rigid.AddForce(
                throwDir * _joints.ThrowForcePowerXZ + Vector3.up * Mathf.Max((_joints.ThrowForcePowerY - _rightHandCtrl.Weight), 40f),
                ForceMode.Impulse);
        }
        
        // The body target is re-read after the launch and only its x component is overwritten,
        // keeping its y, z and w.
        targetRotation = _joints.Body.Joint.targetRotation;
        targetRotation.x = -0.05f;
        _joints.Body.Joint.targetRotation = targetRotation;
        _joints.UpperArm_R.Joint.targetRotation = _joints.UpperRightArmTarget;
        _joints.UpperArm_L.Joint.targetRotation = _joints.UpperLeftArmTarget;

        _ctrl.AnimatorComp.Catch(false);
        _ctrl.AnimatorComp.Catching(false);
        _ctrl.AnimatorComp.Throw(false);

        // After the throw, every arm joint and the body get the PoseOn drive on both angular axes.
        _joints.UpperArm_L.Joint.angularXDrive = _joints.PoseOn;
        _joints.UpperArm_L.Joint.angularYZDrive = _joints.PoseOn;
        _joints.LowerArm_L.Joint.angularXDrive = _joints.PoseOn;
        _joints.LowerArm_L.Joint.angularYZDrive = _joints.PoseOn;
        _joints.Body.Joint.angularXDrive = _joints.PoseOn;
        _joints.Body.Joint.angularYZDrive = _joints.PoseOn;
        _joints.UpperArm_R.Joint.angularXDrive = _joints.PoseOn;
        _joints.UpperArm_R.Joint.angularYZDrive = _joints.PoseOn;
        _joints.LowerArm_R.Joint.angularXDrive = _joints.PoseOn;
        _joints.LowerArm_R.Joint.angularYZDrive = _joints.PoseOn;
        _joints.Body.Joint.angularXDrive = _joints.PoseOn;
        _joints.Body.Joint.angularYZDrive = _joints.PoseOn;
    }
}

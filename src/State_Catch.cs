/*
 * Upper-layer state that reaches toward a target with both arms. Each frame, Update sets the reach
 * pose before it checks transitions, and the move to Catching is checked before the return to
 * UpperIdle. While the Catching flag is off, the body leans according to where the target's head
 * is; once the flag is on, only the arm pose is set.
 */
using UnityEngine;

public class State_Catch : AnimatorState
{
    protected override AnimatorLayer _animLayer
    {
        get
        {
            return AnimatorLayer.Upper;
        }
    }

    public State_Catch(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_Catch2Catching(this, _animator.Upper.Catching, _animator.Params));
        _transitionList.Add(new Transition_Catch2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

    public override void End()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        PutTheHandsUp();
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();
    }

    private void PutTheHandsUp()
    {
        float animorf = 0;

        if (!_animator.Params.Catching)
        {
            if(_ctrl.Target != null)
            {
                // Inverting a unit rotation negates its x, so animorf is the look rotation's x
                // with its sign flipped; when both heads are level the look rotation has no pitch
                // and animorf is 0.
                animorf = Quaternion.Inverse(Quaternion.LookRotation(_ctrl.Target.JointComp.Head.trans.position - _ctrl.JointComp.Head.trans.position)).x;
            }

            // Example: with no target, or a target at the same height, animorf is 0 and the body
            // target is (-0.4, 0, 0, 1).
            _joints.Body.Joint.targetRotation = new Quaternion(animorf - 0.4f, 0, 0, 1);
        }
        _joints.UpperArm_R.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.UpperArm_R.Joint.angularYZDrive = _joints.ReachStiffness;
        _joints.LowerArm_R.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.LowerArm_R.Joint.angularYZDrive = _joints.ReachStiffness;

        _joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
        _joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;

        // animorf also moves the arms. At 0 the right arm target is (0.58, -0.88, 0.8, 1), and the
        // left arm below uses the same values with x and z negated.
        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.58f + animorf, -0.88f - animorf, 0.8f, 1);

        _joints.UpperArm_L.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.UpperArm_L.Joint.angularYZDrive = _joints.ReachStiffness;
        _joints.LowerArm_L.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.LowerArm_L.Joint.angularYZDrive = _joints.ReachStiffness;

        _joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
        _joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;

        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.58f- animorf, -0.88f- animorf, -0.8f, 1);
    }
}

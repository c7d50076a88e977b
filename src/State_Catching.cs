/*
 * Upper-layer state used while holding something. Start turns off the colliders of both hands,
 * upper arms and lower arms, and End turns the same six back on, so the two methods must stay
 * paired. Transitions go to Throw first, then to UpperIdle. On each physics step, RaiseUp lifts
 * the body and arms by the shared RaiseUpY value.
 */
using UnityEngine;

public class State_Catching : AnimatorState
{
    protected override AnimatorLayer _animLayer
    {
        get
        {
            return AnimatorLayer.Upper;
        }
    }

    public State_Catching(string name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void Init()
    {
        _transitionList.Add(new Transition_Catching2Throw(this, _animator.Upper.Throw, _animator.Params));
        _transitionList.Add(new Transition_Catching2UpperIdle(this, _animator.Upper.UpperIdle, _animator.Params));
    }

	/// <summary>
	/// Turns back on the colliders that Start turned off; the state machine calls End on every
	/// exit, whichever transition fires.
	/// </summary>
	public override void End()
	{
        _ctrl.JointComp.Hand_L.Col.enabled = true;
        _ctrl.JointComp.Hand_R.Col.enabled = true;
        _ctrl.JointComp.UpperArm_R.Col.enabled = true;
        _ctrl.JointComp.UpperArm_L.Col.enabled = true;
        _ctrl.JointComp.LowerArm_R.Col.enabled = true;
        _ctrl.JointComp.LowerArm_L.Col.enabled = true;
    }

    public override void Start()
    {
        base.Start();

        _ctrl.JointComp.Hand_L.Col.enabled = false;
        _ctrl.JointComp.Hand_R.Col.enabled = false;
        _ctrl.JointComp.UpperArm_R.Col.enabled = false;
        _ctrl.JointComp.UpperArm_L.Col.enabled = false;
        _ctrl.JointComp.LowerArm_R.Col.enabled = false;
        _ctrl.JointComp.LowerArm_L.Col.enabled = false;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixUpdate()
    {
        base.FixUpdate();
        RaiseUp();
    }

    private void RaiseUp()
    {
        // Example: a RaiseUpY of 0.2 gives the body (0.2, 0, 0, 1), the right arm (0.78, -1.08,
        // 0.8, 1) and the left arm (-0.78, -1.08, -0.8, 1).
        _joints.Body.Joint.targetRotation = new Quaternion(_joints.RaiseUpY, 0, 0, 1);

        // The arm joints use ReachStiffness and the body uses CoreStiffness, the same split as in
        // the Catch state's reach pose.
        _joints.UpperArm_R.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.UpperArm_R.Joint.angularYZDrive = _joints.ReachStiffness;
        _joints.LowerArm_R.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.LowerArm_R.Joint.angularYZDrive = _joints.ReachStiffness;

        _joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
        _joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;

        _joints.UpperArm_R.Joint.targetRotation = new Quaternion(0.58f + _joints.RaiseUpY, -0.88f - _joints.RaiseUpY, 0.8f, 1);

        _joints.UpperArm_L.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.UpperArm_L.Joint.angularYZDrive = _joints.ReachStiffness;
        _joints.LowerArm_L.Joint.angularXDrive = _joints.ReachStiffness;
        _joints.LowerArm_L.Joint.angularYZDrive = _joints.ReachStiffness;

        _joints.Body.Joint.angularXDrive = _joints.CoreStiffness;
        _joints.Body.Joint.angularYZDrive = _joints.CoreStiffness;

        _joints.UpperArm_L.Joint.targetRotation = new Quaternion(-0.58f - _joints.RaiseUpY, -0.88f - _joints.RaiseUpY, -0.8f, 1);
    }
}

/*
 * Drives the physical ragdoll of one player. Each JointEntity wraps the ConfigurableJoint,
 * Rigidbody and Collider of one body part. JointsComponent switches those parts between stiffness
 * presets, applies group forces and velocities, and tracks a center-of-mass marker. Init must come
 * first: it stores the PlayerCtrl and runs PlayerSetup, which builds the drive presets, records
 * each joint's starting targetRotation and fills the fifteen-slot joint list that the group
 * methods loop over. OnUpdate moves the marker, and OnFixedUpdate caps velocities, returning early
 * until Init has stored a controller. Grabs are released through the FixedJoints on the two hand
 * contacts, which also moves the held player to a new state.
 */
using UnityEngine;

[System.Serializable]
public class JointEntity
{
    public Transform trans;

    public ConfigurableJoint Joint;
    public Rigidbody Rigid;
    public Collider Col;

    public void Init()
    {
    }

    public void SetTargetRotation(Quaternion qua) {
        Joint.targetRotation = qua;
    }

    /// <summary>
    /// angularXDrive acts about the joint's X axis and angularYZDrive about Y and Z, so both must
    /// be set to stiffen the whole rotation.
    /// </summary>
    public void SetAngularXYZDrive(JointDrive x, JointDrive yz) {
        Joint.angularXDrive = x;
        Joint.angularYZDrive = yz;
    }
    
    /// <summary>
    /// Writes the joint's massScale, not Rigidbody.mass, so the mass read by CenterOfMass is
    /// unchanged.
    /// </summary>
    public void SetMass(float mass) {
        Joint.massScale = mass;
    }

    public void SetConnectMass(float connectMass) {
        Joint.connectedMassScale = connectMass;
    }
}

[System.Serializable]
public class JointsComponent
{
    /// <summary>
    /// Hidden in the Inspector but still serialized; it sits in slot 0 of the joint list and is
    /// what GetNearestJoint falls back to.
    /// </summary>
    [HideInInspector]
    public JointEntity Root;

    public JointEntity Body;
    public JointEntity Head;

    public JointEntity UpperArm_R;
    public JointEntity LowerArm_R;
    
    public JointEntity UpperArm_L;
    public JointEntity LowerArm_L;
    
    public JointEntity UpperLeg_R;
    public JointEntity LowerLeg_R;

    public JointEntity UpperLeg_L;
    public JointEntity LowerLeg_L;

    public JointEntity Foot_R;
    public JointEntity Foot_L;

    public JointEntity Hand_R;
    public JointEntity Hand_L;

    /// <summary>
    /// The FixedJoint on each hand contact holds whatever that hand has grabbed, and ClearHand
    /// breaks it.
    /// </summary>
    public PlayerHand Hand_R_Contact;
    public PlayerHand Hand_L_Contact;

    public PlayerFeet FeetContact;

    /// <summary>
    /// Moved to the mass-weighted center of the parts on each OnUpdate.
    /// </summary>
    public Transform COMP;
    public Transform MouthTrans;

    /// <summary>
    /// PlayerSetup rebuilds every JointDrive preset in this block during Init, so Inspector values
    /// set for them are replaced.
    /// </summary>
    public JointDrive BalanceOn;                            //平衡状态

    public JointDrive PoseOn;                   //姿势
    public JointDrive Run;                      //冲刺
    public JointDrive CoreStiffness;            //核心强度
    public JointDrive ReachStiffness;
    public JointDrive DiveStiffness;            //跳水强度
    public JointDrive ClimbStiffness;           //攀爬
    public JointDrive JumpKickOff;              //跳煎
    public JointDrive DriveOff;                 //驾车
    public JointDrive LieDownOff;               //眩晕强度
    public JointDrive Die;                      //死亡强度
    public JointDrive Wpon;                     //武器强度

    [Header("扔人参数")]
    public float RaiseUpY = 0.45f;
    public float ThrowForcePowerXZ = 2500f;
    public float ThrowForcePowerY = 3500f;
    public float jumpForce = 18f;

    [Header("Balance Properties")]
    public bool autoGetUpWhenPossible = true;

    public bool useStepPrediction = true;
    public float balanceHeight = 2.5f;
    /// <summary>
    /// balanceStrength, coreStrength, limbStrength and armReachStiffness feed the position springs
    /// in PlayerSetup; changing them after Init has no effect until the presets are rebuilt.
    /// </summary>
    public float balanceStrength = 5000f;
    public float coreStrength = 1500.0f;
    public float limbStrength = 500;

    [Header("Reach Properties")] public float armReachStiffness = 2000f;

    /// <summary>
    /// 当前物理
    /// </summary>
    public JointDrive CurDrive { get; private set; }

    private PlayerCtrl _ctrl;

    /// <summary>
    /// Rest-pose targets captured from the joints in PlayerSetup; ResetPlayerPose writes the body
    /// and arm ones back.
    /// </summary>
    [HideInInspector]
    public Quaternion HeadTarget;
    [HideInInspector]
    public Quaternion BodyTarget;
    [HideInInspector]
    public Quaternion UpperRightArmTarget;
    [HideInInspector]
    public Quaternion LowerRightArmTarget;
    [HideInInspector]
    public Quaternion UpperLeftArmTarget;
    [HideInInspector]
    public Quaternion LowerLeftArmTarget;
    [HideInInspector]
    public Quaternion UpperRightLegTarget;
    [HideInInspector]
    public Quaternion LowerRightLegTarget;
    [HideInInspector]
    public Quaternion UpperLeftLegTarget;
    [HideInInspector]
    public Quaternion LowerLeftLegTarget;
    /// <summary>
    /// Slot order matters: 0 Root, 1 Body, 2 Head, 3–10 arms and legs, 11–12 feet, 13–14 hands.
    /// GetNearestJoint excludes slots 11 to 14 by index.
    /// </summary>
    private JointEntity[] _jointList;

    /// <summary>
    /// Must run before any other member; until then _jointList is null and the drive presets keep
    /// their serialized values.
    /// </summary>
    public void Init(PlayerCtrl ctrl)
    {
        _ctrl = ctrl;
        PlayerSetup();
    }

    public void OnUpdate()
    {
        CenterOfMass();
    }

    /// <summary>
    /// Setting breakForce to 0 lets the physics engine break the root's FixedJoint under any load
    /// on a coming step. Nothing happens when the root has no FixedJoint.
    /// </summary>
    public void ClearRootJoint()
    {
        if (_ctrl.JointComp.Root.trans.GetComponent<FixedJoint>() != null) {
            _ctrl.JointComp.Root.trans.GetComponent<FixedJoint>().breakForce = 0;
        }
    }

    /// <summary>
    /// Turns climbing off, then releases each hand that has a FixedJoint. The owner of the grabbed
    /// body is read from the connected body's root before the joint is broken. That owner returns
    /// to Balance if it was in BalanceButBeCatching and goes to ThrowInAir otherwise. A grabbed
    /// body without a PlayerCtrl is let go with no state change.
    /// </summary>
    public void ClearHand()
    {
        _ctrl.AnimatorComp.Climbing(false);
        if (Hand_R_Contact.FixedJoint != null) {
            PlayerCtrl hit = null;
            if (Hand_R_Contact.FixedJoint != null && Hand_R_Contact.FixedJoint.connectedBody != null)
            {
                hit = Hand_R_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
            }
            // breakForce 0 breaks the joint during a following physics step rather than at once;
            // OnFixedUpdate clears hasJoint once the joint is gone.
            Hand_R_Contact.FixedJoint.breakForce = 0;

            if (hit != null)
            {
                if (hit.State == PlayerState.BalanceButBeCatching)
                {
                    hit.SetBalanceState(PlayerState.Balance);
                }
                else
                {
                    hit.SetBalanceState(PlayerState.ThrowInAir);
                }
            }          
        }
        if (Hand_L_Contact.FixedJoint != null) {
            PlayerCtrl hit = null;
            if (Hand_L_Contact.FixedJoint != null && Hand_L_Contact.FixedJoint.connectedBody != null)
            {
                hit = Hand_L_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
            }
            Hand_L_Contact.FixedJoint.breakForce = 0;

            if (hit != null)
            {
                if (hit.State == PlayerState.BalanceButBeCatching)
                {
                    hit.SetBalanceState(PlayerState.Balance);
                }
                else
                {
                    hit.SetBalanceState(PlayerState.ThrowInAir);
                }
            }
        }
    }

    public void OnFixedUpdate()
    {
        if (_ctrl == null) {
            return;
        }

        // A broken joint is destroyed and its reference then compares equal to null, so hasJoint
        // is cleared here to match.
        if (Hand_L_Contact.FixedJoint == null)
        {
            Hand_L_Contact.hasJoint = false;
        }

        if(Hand_R_Contact.FixedJoint == null)
        {
            Hand_R_Contact.hasJoint = false;
        }
        
        // Caps the velocity of all fifteen parts on each physics step.
        SetMaxVel(_ctrl.JointComp.Root.Rigid);
        SetMaxVel(_ctrl.JointComp.Head.Rigid);

        SetMaxVel(_ctrl.JointComp.UpperArm_R.Rigid);
        SetMaxVel(_ctrl.JointComp.UpperArm_L.Rigid);

        SetMaxVel(_ctrl.JointComp.LowerArm_R.Rigid);
        SetMaxVel(_ctrl.JointComp.LowerArm_L.Rigid);

        SetMaxVel(_ctrl.JointComp.Body.Rigid);

        SetMaxVel(_ctrl.JointComp.UpperLeg_R.Rigid);
        SetMaxVel(_ctrl.JointComp.UpperLeg_L.Rigid);

        SetMaxVel(_ctrl.JointComp.LowerLeg_R.Rigid);
        SetMaxVel(_ctrl.JointComp.LowerLeg_L.Rigid);

        SetMaxVel(_ctrl.JointComp.Foot_R.Rigid);
        SetMaxVel(_ctrl.JointComp.Foot_L.Rigid);

        SetMaxVel(_ctrl.JointComp.Hand_R.Rigid);
        SetMaxVel(_ctrl.JointComp.Hand_L.Rigid);
    }

    
    /// <summary>
    /// Clamps each axis on its own to [-20, 20]. For example, (30, -5, 25) becomes (20, -5, 20).
    /// Because the axes are capped separately, a diagonal speed can still reach about 34.6.
    /// </summary>
    void SetMaxVel(Rigidbody rigid) {
        rigid.velocity = new Vector3(
            Mathf.Clamp(rigid.velocity.x, -20, 20),
            Mathf.Clamp(rigid.velocity.y, -20, 20),
            Mathf.Clamp(rigid.velocity.z, -20, 20)
        );
    }

    /// <summary>
    /// Restores only Body and the four arm targets; Head and leg targets stay as they are.
    /// </summary>
    private void ResetPlayerPose()
    {
        Body.Joint.targetRotation = BodyTarget;

        UpperArm_R.Joint.targetRotation = UpperRightArmTarget;
        LowerArm_R.Joint.targetRotation = LowerRightArmTarget;

        UpperArm_L.Joint.targetRotation = UpperLeftArmTarget;
        LowerArm_L.Joint.targetRotation = LowerLeftArmTarget;
    }

    /// <summary>
    /// Builds every preset with unlimited maximumForce. The spring sets how hard a joint pulls
    /// toward its targetRotation, and the damper sets how much motion is resisted. With defaults,
    /// BalanceOn (spring 5000, damper 0) holds firmly, while Die (25, 2) or Run (25, 1) leaves a
    /// limb nearly slack.
    /// </summary>
    void PlayerSetup()
    {
        Wpon = new JointDrive();
        Wpon.positionSpring = balanceStrength;
        Wpon.positionDamper = 40;
        Wpon.maximumForce = Mathf.Infinity;

        BalanceOn = new JointDrive();
        BalanceOn.positionSpring = balanceStrength;
        BalanceOn.positionDamper = 0;
        BalanceOn.maximumForce = Mathf.Infinity;

        PoseOn = new JointDrive();
        PoseOn.positionSpring = limbStrength;
        PoseOn.positionDamper = 0;
        PoseOn.maximumForce = Mathf.Infinity;

        JumpKickOff = new JointDrive();
        JumpKickOff.positionSpring = 100;
        JumpKickOff.positionDamper = 10;
        JumpKickOff.maximumForce = Mathf.Infinity;

        Run = new JointDrive();
        Run.positionSpring = 25;
        Run.positionDamper = 1;
        Run.maximumForce = Mathf.Infinity;

        DiveStiffness = new JointDrive();
        DiveStiffness.positionSpring = limbStrength;
        DiveStiffness.positionDamper = 0;
        DiveStiffness.maximumForce = Mathf.Infinity;

        CoreStiffness = new JointDrive();
        CoreStiffness.positionSpring = coreStrength;
        CoreStiffness.positionDamper = 0;
        CoreStiffness.maximumForce = Mathf.Infinity;

        ReachStiffness = new JointDrive();
        ReachStiffness.positionSpring = armReachStiffness;
        ReachStiffness.positionDamper = 0;
        ReachStiffness.maximumForce = Mathf.Infinity;

        ClimbStiffness = new JointDrive();
        ClimbStiffness.positionSpring = 100;
        ClimbStiffness.positionDamper = 10;
        ClimbStiffness.maximumForce = Mathf.Infinity;

        DriveOff = new JointDrive();
        DriveOff.positionSpring = 25;
        DriveOff.positionDamper = 0;
        DriveOff.maximumForce = Mathf.Infinity;

        LieDownOff = new JointDrive();
        LieDownOff.positionSpring = 50;
        LieDownOff.positionDamper = 1;
        LieDownOff.maximumForce = Mathf.Infinity;

        Die = new JointDrive();
        Die.positionSpring = 25;
        Die.positionDamper = 2;
        Die.maximumForce = Mathf.Infinity;

        // Records the current targetRotation values as the rest pose. This must happen before
        // anything changes targetRotation, or ResetPlayerPose would restore the changed values.
        BodyTarget = Body.Joint.targetRotation;
        HeadTarget = Head.Joint.targetRotation;

        UpperRightArmTarget = UpperArm_R.Joint.targetRotation;
        LowerRightArmTarget = LowerArm_R.Joint.targetRotation;

        UpperLeftArmTarget = UpperArm_L.Joint.targetRotation;
        LowerLeftArmTarget = LowerArm_L.Joint.targetRotation;

        UpperRightLegTarget = UpperLeg_R.Joint.targetRotation;
        LowerRightLegTarget = LowerLeg_R.Joint.targetRotation;

        UpperLeftLegTarget = UpperLeg_L.Joint.targetRotation;
        LowerLeftLegTarget = LowerLeg_L.Joint.targetRotation;

        _jointList = new JointEntity[15];
        _jointList[0] = Root;
        _jointList[1] = Body;
        _jointList[2] = Head;

        _jointList[3] = UpperArm_R;
        _jointList[4] = LowerArm_R;

        _jointList[5] = UpperArm_L;
        _jointList[6] = LowerArm_L;

        _jointList[7] = UpperLeg_R;
        _jointList[8] = LowerLeg_R;

        _jointList[9] = UpperLeg_L;
        _jointList[10] = LowerLeg_L;

        _jointList[11] = Foot_R;
        _jointList[12] = Foot_L;

        _jointList[13] = Hand_R;
        _jointList[14] = Hand_L;
    }

    /// <summary>
    /// 获取两点最近
    /// </summary>
    public JointEntity GetNearestJoint(JointEntity entity, JointEntity ignore = null)
    {
        // Scans slots 0–10, skipping entity and ignore, and keeps the smallest squared distance,
        // which ranks the same as true distance without a square root. If no slot is nearer than
        // 99999 squared units (about 316 units), slot 0, Root, is returned.
        var total = _jointList.Length;
        var minDis = 99999f;
        var targetIndex = 0;

        for (int i = 0; i < total; i++)
        {
            var target = _jointList[i];
            // Slots 11 to 14 are feet and hands, so they never count as nearest.
            if (i == 11 || i == 12 || i == 13 || i == 14 || target == entity)
            {
                continue;
            }
            if (target == ignore)
            {
                continue;
            }
            var dis = Vector3.SqrMagnitude(target.trans.position - entity.trans.position);
            if (dis < minDis)
            {
                minDis = dis;
                targetIndex = i;
            }
        }

        return _jointList[targetIndex];
    }

    /// <summary>
    /// 获取两点最近
    /// </summary>
    public JointEntity GetNearestJoint(Vector3 pos)
    {
        // Same scan from a world point, with only feet and hands excluded. With Root at (0,0,0),
        // Body at (0,1,0) and pos (0,0.8,0), the squared distances 0.64 and 0.04 pick Body.
        var total = _jointList.Length;
        var minDis = 99999f;
        var targetIndex = 0;

        for (int i = 0; i < total; i++)
        {
            var target = _jointList[i];
            if (i == 11 || i == 12 || i == 13 || i == 14)
            {
                continue;
            }
            var dis = Vector3.SqrMagnitude(target.trans.position - pos);
            if (dis < minDis)
            {
                minDis = dis;
                targetIndex = i;
            }
        }

        return _jointList[targetIndex];
    }

    /// <summary>
    /// Sets both mass scales on Body and the four arm joints only; head, legs and feet keep their
    /// own.
    /// </summary>
    public void SetMassScale(float massScale)
    {
        UpperArm_L.Joint.massScale = massScale;
        UpperArm_L.Joint.connectedMassScale = massScale;

        UpperArm_R.Joint.massScale = massScale;
        UpperArm_R.Joint.connectedMassScale = massScale;

        LowerArm_L.Joint.massScale = massScale;
        LowerArm_L.Joint.connectedMassScale = massScale;

        LowerArm_R.Joint.massScale = massScale;
        LowerArm_R.Joint.connectedMassScale = massScale;

        Body.Joint.massScale = massScale;
        Body.Joint.connectedMassScale = massScale;
    }

    /// <summary>
    /// Covers all fifteen parts, including hands and feet, so it needs Init to have filled
    /// _jointList.
    /// </summary>
    public void SetDrag(float drag)
    {
        var total = _jointList.Length;

        for (int i = 0; i < total; i++)
        {
            var target = _jointList[i];
            target.Rigid.drag = drag;
        }
    }

    /// <summary>
    /// Weighted average of thirteen parts, with the hands left out: the sum of mass × position
    /// divided by the total mass. With mass 1 at x=0 and mass 3 at x=4, the point lands at (0+12)/4
    /// = 3.
    /// </summary>
    void CenterOfMass()
    {
        COMP.position =
            (       Root.Rigid.mass * Root.trans.position
                  + Body.Rigid.mass* Body.trans.position
                  + Head.Rigid.mass* Head.trans.position
                  + UpperArm_R.Rigid.mass * UpperArm_R.trans.position + LowerArm_R.Rigid.mass * LowerArm_R.trans.position
                  + UpperArm_L.Rigid.mass * UpperArm_L.trans.position + LowerArm_L.Rigid.mass * LowerArm_L.trans.position
                  + UpperLeg_R.Rigid.mass * UpperLeg_R.trans.position + LowerLeg_R.Rigid.mass * LowerLeg_R.trans.position
                  + UpperLeg_L.Rigid.mass * UpperLeg_L.trans.position + LowerLeg_L.Rigid.mass * LowerLeg_L.trans.position
                  + Foot_R.Rigid.mass* Foot_R.trans.position
                  + Foot_L.Rigid.mass* Foot_L.trans.position)
            /
            (Root.Rigid.mass+ Body.Rigid.mass + Head.Rigid.mass + UpperArm_R.Rigid.mass
             + LowerArm_R.Rigid.mass + UpperArm_L.Rigid.mass + LowerArm_L.Rigid.mass + UpperLeg_R.Rigid.mass + LowerLeg_R.Rigid.mass
             + UpperLeg_L.Rigid.mass + LowerLeg_L.Rigid.mass + Foot_R.Rigid.mass+ Foot_L.Rigid.mass);
    }

    /// <summary>
    /// Gives Root, Head, the arms, the legs and the feet the same drive; hands are not touched.
    /// Body changes only for Die and otherwise keeps its previous drive, so the torso stays as
    /// stiff as before.
    /// </summary>
    public void ActivateRagdoll(JointDrive drive)
    {
        CurDrive = drive;

        Root.Joint.angularXDrive = drive;
        Root.Joint.angularYZDrive = drive;

        // JointDrive is a struct, so Equals compares field values: any drive with the same values
        // as Die also takes this branch.
        if (CurDrive.Equals(Die))
        {
            Body.Joint.angularXDrive = drive;
            Body.Joint.angularYZDrive = drive;   
        }

        Head.Joint.angularXDrive = drive;
        Head.Joint.angularYZDrive = drive;

        UpperArm_R.Joint.angularXDrive = drive;
        UpperArm_R.Joint.angularYZDrive = drive;

        LowerArm_R.Joint.angularXDrive = drive;
        LowerArm_R.Joint.angularYZDrive = drive;

        UpperArm_L.Joint.angularXDrive = drive;
        UpperArm_L.Joint.angularYZDrive = drive;

        LowerArm_L.Joint.angularXDrive = drive;
        LowerArm_L.Joint.angularYZDrive = drive;

        UpperLeg_R.Joint.angularXDrive = drive;
        UpperLeg_R.Joint.angularYZDrive = drive;

        LowerLeg_R.Joint.angularXDrive = drive;
        LowerLeg_R.Joint.angularYZDrive = drive;

        UpperLeg_L.Joint.angularXDrive = drive;
        UpperLeg_L.Joint.angularYZDrive = drive;

        LowerLeg_L.Joint.angularXDrive = drive;
        LowerLeg_L.Joint.angularYZDrive = drive;

        Foot_R.Joint.angularXDrive = drive;
        Foot_R.Joint.angularYZDrive = drive;

        Foot_L.Joint.angularXDrive = drive;
        Foot_L.Joint.angularYZDrive = drive;
    }

    /// <summary>
    /// Returns to normal control: Root gets BalanceOn, and head, body, arms, legs and feet get
    /// PoseOn. CurDrive reports BalanceOn, and the hands keep their drives.
    /// </summary>
    public void DeactivateRagdoll()
    {
        CurDrive = BalanceOn;

        Root.Joint.angularXDrive = BalanceOn;
        Root.Joint.angularYZDrive = BalanceOn;

        Head.Joint.angularXDrive = PoseOn;
        Head.Joint.angularYZDrive = PoseOn;

        Body.Joint.angularXDrive = PoseOn;
        Body.Joint.angularYZDrive = PoseOn;

        UpperArm_R.Joint.angularXDrive = PoseOn;
        UpperArm_R.Joint.angularYZDrive = PoseOn;

        LowerArm_R.Joint.angularYZDrive = PoseOn;
        
        UpperArm_L.Joint.angularXDrive = PoseOn;
        UpperArm_L.Joint.angularYZDrive = PoseOn;

        LowerArm_L.Joint.angularYZDrive = PoseOn;
        LowerArm_L.Joint.angularXDrive = PoseOn;
        LowerArm_R.Joint.angularXDrive = PoseOn;

        UpperLeg_R.Joint.angularXDrive = PoseOn;
        UpperLeg_R.Joint.angularYZDrive = PoseOn;

        LowerLeg_R.Joint.angularXDrive = PoseOn;
        LowerLeg_R.Joint.angularYZDrive = PoseOn;

        UpperLeg_L.Joint.angularXDrive = PoseOn;
        UpperLeg_L.Joint.angularYZDrive = PoseOn;

        LowerLeg_L.Joint.angularXDrive = PoseOn;
        LowerLeg_L.Joint.angularYZDrive = PoseOn;

        Foot_R.Joint.angularXDrive = PoseOn;
        Foot_R.Joint.angularYZDrive = PoseOn;

        Foot_L.Joint.angularXDrive = PoseOn;
        Foot_L.Joint.angularYZDrive = PoseOn;
    }
    
    /// <summary>
    /// Root and upper body hold their normal presets, while legs and feet take the softer
    /// ClimbStiffness (spring 100, damper 10). Body keeps whatever drive it had.
    /// </summary>
    public void DeactivateRagdoll_Climb()
    {
        CurDrive = ClimbStiffness;

        Root.Joint.angularXDrive = BalanceOn;
        Root.Joint.angularYZDrive = BalanceOn;

        Head.Joint.angularXDrive = PoseOn;
        Head.Joint.angularYZDrive = PoseOn;

        UpperArm_R.Joint.angularXDrive = PoseOn;
        UpperArm_R.Joint.angularYZDrive = PoseOn;

        LowerArm_R.Joint.angularXDrive = PoseOn;
        LowerArm_R.Joint.angularYZDrive = PoseOn;

        UpperArm_L.Joint.angularXDrive = PoseOn;
        UpperArm_L.Joint.angularYZDrive = PoseOn;

        LowerArm_L.Joint.angularXDrive = PoseOn;
        LowerArm_L.Joint.angularYZDrive = PoseOn;

        UpperLeg_R.Joint.angularXDrive = ClimbStiffness;
        UpperLeg_R.Joint.angularYZDrive = ClimbStiffness;

        LowerLeg_R.Joint.angularXDrive = ClimbStiffness;
        LowerLeg_R.Joint.angularYZDrive = ClimbStiffness;

        UpperLeg_L.Joint.angularXDrive = ClimbStiffness;
        UpperLeg_L.Joint.angularYZDrive = ClimbStiffness;

        LowerLeg_L.Joint.angularXDrive = ClimbStiffness;
        LowerLeg_L.Joint.angularYZDrive = ClimbStiffness;

        Foot_R.Joint.angularXDrive = ClimbStiffness;
        Foot_R.Joint.angularYZDrive = ClimbStiffness;

        Foot_L.Joint.angularXDrive = ClimbStiffness;
        Foot_L.Joint.angularYZDrive = ClimbStiffness;
    }

    /// <summary>
    /// Root keeps balance, head and arms get DiveStiffness, and legs and feet get the soft
    /// LieDownOff. Body is left unchanged.
    /// </summary>
    public void DeactivateRagdoll_Swim()
    {
        CurDrive = DiveStiffness;

        Root.Joint.angularXDrive = BalanceOn;
        Root.Joint.angularYZDrive = BalanceOn;

        Head.Joint.angularXDrive = DiveStiffness;
        Head.Joint.angularYZDrive = DiveStiffness;

        UpperArm_R.Joint.angularXDrive = DiveStiffness;
        UpperArm_R.Joint.angularYZDrive = DiveStiffness;

        LowerArm_R.Joint.angularXDrive = DiveStiffness;
        LowerArm_R.Joint.angularYZDrive = DiveStiffness;

        UpperArm_L.Joint.angularXDrive = DiveStiffness;
        UpperArm_L.Joint.angularYZDrive = DiveStiffness;

        LowerArm_L.Joint.angularXDrive = DiveStiffness;
        LowerArm_L.Joint.angularYZDrive = DiveStiffness;

        UpperLeg_R.Joint.angularXDrive = LieDownOff;
        UpperLeg_R.Joint.angularYZDrive = LieDownOff;

        LowerLeg_R.Joint.angularXDrive = LieDownOff;
        LowerLeg_R.Joint.angularYZDrive = LieDownOff;

        UpperLeg_L.Joint.angularXDrive = LieDownOff;
        UpperLeg_L.Joint.angularYZDrive = LieDownOff;

        LowerLeg_L.Joint.angularXDrive = LieDownOff;
        LowerLeg_L.Joint.angularYZDrive = LieDownOff;

        Foot_R.Joint.angularXDrive = LieDownOff;
        Foot_R.Joint.angularYZDrive = LieDownOff;

        Foot_L.Joint.angularXDrive = LieDownOff;
        Foot_L.Joint.angularYZDrive = LieDownOff;
    }

    /// <summary>
    /// Replaces each part's velocity with the same value; the per-axis cap still applies on the
    /// next OnFixedUpdate.
    /// </summary>
    public void SetVelocity(Vector3 vel)
    {
        var total = _jointList.Length;

        for (int i = 0; i < total; i++)
        {
            var target = _jointList[i];
            target.Rigid.velocity = vel;
        }
    }

    /// <summary>
    /// With ForceMode.Force or Impulse, heavier parts gain less speed from the same force; with
    /// Acceleration or VelocityChange, all parts move alike.
    /// </summary>
    public void AddForceGroup(Vector3 force, ForceMode mode)
    {
        var total = _jointList.Length;

        for (int i = 0; i < total; i++)
        {
            var target = _jointList[i];
            target.Rigid.AddForce(force, mode);
        }
    }

    /// <summary>
    /// Only root, body, upper arms and the four leg segments get the torque. maxAngularVelocity is
    /// lifted to infinity first so the engine's default cap does not clip the spin, and it stays
    /// lifted after the call.
    /// </summary>
    public void AddTorqueGroup(Vector3 torque, ForceMode mode)
    {
        System.Collections.Generic.List<JointEntity> _eList = new System.Collections.Generic.List<JointEntity>();

        _eList.Add(Root);
        _eList.Add(Body);
        _eList.Add(UpperArm_R);
        _eList.Add(UpperArm_L);
        _eList.Add(UpperLeg_L);
        _eList.Add(UpperLeg_R);
        _eList.Add(LowerLeg_R);
        _eList.Add(LowerLeg_L);
        var total = _jointList.Length;
        for (int i = 0; i < _eList.Count; i++)
        {
            var target = _eList[i];
            target.Rigid.maxAngularVelocity = Mathf.Infinity;
            target.Rigid.AddTorque(torque, mode);
        }
    }
}

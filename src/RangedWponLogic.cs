/*
 * Attaches a ranged weapon to a ragdoll's right hand through a ConfigurableJoint and fires copies
 * of its bullet template. Equip aligns the weapon with the hand, locks the joint's linear motion,
 * applies a stiff angular drive and disables the holder's arm and hand colliders. Drop frees the
 * joint, switches to the soft drop drive and re-enables those colliders. Active hides or shows the
 * held weapon by detaching and reattaching the joint, remembering the connected body in between.
 * ActionFx spawns and fires a bullet copy when an action starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class RangedWponLogic : WponLogicBase
{
    [Space]
    public ConfigurableJoint Joint;
    public float DropSpring;
    public float AtkAngle;

    [Space]
	public BulletBase Bullet;
    public bool PlayFx;

    public GameObject HitFx;
    /// <summary>
    /// Angular drives built once by Init: the equip drive holds the weapon stiffly against the
    /// hand, and the drop drive uses DropSpring with no damping.
    /// </summary>
    protected JointDrive _driveEquip;
    protected JointDrive _driveDrop;
    protected bool hasInit;

    /// <summary>
    /// Colliders most recently disabled by Equip or HideCollider; ResetJointComp re-enables exactly
    /// this list, so it must be filled before a reset.
    /// </summary>
    protected List<Collider> _colliders = new List<Collider>();
    protected void Init()
    {
        this._driveEquip.positionDamper = 40F;
        this._driveEquip.positionSpring = 5000F;
        this._driveEquip.maximumForce = float.PositiveInfinity;
        
        this._driveDrop.positionDamper = 0F;
		this._driveDrop.positionSpring = this.DropSpring;
        this._driveDrop.maximumForce = float.PositiveInfinity;
        this.hasInit = true;
    }

    public override void Equip(PlayerCtrl ctrl)
    {
        // Init runs on the first equip only; DropSpring is copied into the drop drive at that
        // point, so later edits to it are not picked up.
        if(!this.hasInit)
        {
            this.Init();
        }

        base.Equip(ctrl);

        // The bullet template is given this weapon's container before any copy of it is made.
        this.Bullet.Container = base.Container;

        // Parent, rotation and position are set before the joint is connected, so the joint links
        // the weapon to the hand in this already-aligned pose.
        this._trans.parent = base.Container.JointComp.COMP;
        this._trans.rotation = base.Container.JointComp.Hand_R.trans.rotation;
        this._trans.position = base.Container.JointComp.Hand_R.trans.position;

        this.Joint.xMotion = ConfigurableJointMotion.Locked;
        this.Joint.yMotion = ConfigurableJointMotion.Locked;
        this.Joint.zMotion = ConfigurableJointMotion.Locked;
        this.Joint.connectedBody = base.Container.JointComp.Hand_R.Rigid;

        this.Joint.angularXDrive = this._driveEquip;
        this.Joint.angularYZDrive = this._driveEquip;

        // The holder's six arm and hand colliders are disabled while the weapon is held; Unity's
        // implicit bool check skips missing or destroyed colliders.
        this._colliders.Clear();
        this._colliders.Add(ctrl.JointComp.UpperArm_L.Col);
        this._colliders.Add(ctrl.JointComp.UpperArm_R.Col);
        this._colliders.Add(ctrl.JointComp.LowerArm_R.Col);
        this._colliders.Add(ctrl.JointComp.LowerArm_L.Col);
        this._colliders.Add(ctrl.JointComp.Hand_R.Col);
        this._colliders.Add(ctrl.JointComp.Hand_L.Col);

        foreach(Collider col in this._colliders)
        {
            if(col)
            {
                col.enabled = false;
            }
        }
        
        // Equip ends hidden: Active(false) stores the joint's connected body and detaches it, to
        // be restored by Active(true).
        this.Active(false);
        this.ActiveCollider(WponState.Taking);
    }

    protected virtual void HideCollider()
    {
        this._colliders.Clear();
        this._colliders.Add(base.Container.JointComp.UpperArm_L.Col);
        this._colliders.Add(base.Container.JointComp.UpperArm_R.Col);
        this._colliders.Add(base.Container.JointComp.LowerArm_R.Col);
        this._colliders.Add(base.Container.JointComp.LowerArm_L.Col);
        this._colliders.Add(base.Container.JointComp.Hand_R.Col);
        this._colliders.Add(base.Container.JointComp.Hand_L.Col);

        foreach(Collider col in this._colliders)
        {
            if(col)
            {
                col.enabled = false;
            }
        }
    }

    public override void Drop()
    {
        // Shown first, so the object is active (and, if Active(false) had detached the joint,
        // reattached at the hand) before the joint is freed below.
        this.Active(true);

        this.Joint.connectedBody = null;
        // An identity target rotation with free linear motion and the drop drive lets the weapon
        // fall loose while the DropSpring spring pulls it toward that rotation.
        this.Joint.targetRotation = new Quaternion(0F, 0F, 0F, 1F);
        this.Joint.xMotion = ConfigurableJointMotion.Free;
        this.Joint.yMotion = ConfigurableJointMotion.Free;
        this.Joint.zMotion = ConfigurableJointMotion.Free;

        this.Joint.angularXDrive = this._driveDrop;
        this.Joint.angularYZDrive = this._driveDrop;

        this.ResetJointComp();

        base.Drop();
    }

    public virtual void ResetJointComp()
    {
        foreach(Collider col in this._colliders)
        {
            if(col)
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// Zero drag releases the arm and body rigidbodies from the drag of 200 that SetAttackPose
    /// applies; then the joint targets set the holding pose.
    /// </summary>
    public virtual void SetTakePose(PlayerCtrl ctrl)
    {
        ctrl.JointComp.LowerArm_R.Rigid.drag = 0F;
        ctrl.JointComp.UpperArm_R.Rigid.drag = 0F;
        ctrl.JointComp.UpperArm_L.Rigid.drag = 0F;
        ctrl.JointComp.LowerArm_L.Rigid.drag = 0F;
        ctrl.JointComp.Body.Rigid.drag = 0F;

        ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.8F, 0F, 0F, 1F));
        ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.8F, 0F, 0F, 1F));
        ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.5F, 0F, 0F, 1F));
        ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5F, 0F, 0F, 1F));
        ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05F, 0F, 0F, 1F));
        ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0F, 0F, 0F, 1F));
        this.Joint.targetRotation = new Quaternion(-1.77F, -1.97F, 0.7F, 1F);
    }

    /// <summary>
    /// Sets the attack targets and then drag 200 on the arms and body, which strongly damps their
    /// rigidbodies until a take pose sets drag back to 0.
    /// </summary>
    public virtual void SetAttackPose()
    {
        base.Container.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.9F, -0.3F, 0F, 1F));
        base.Container.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.8F, 0F, 0F, 1F));
        base.Container.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.8F, 0F, 0F, 1F));
        base.Container.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5F, 0F, 0F, 1F));
        base.Container.JointComp.Body.SetTargetRotation(new Quaternion(0.05F, 0F, 0F, 1F));

        base.Container.JointComp.UpperArm_L.Rigid.drag = 200F;
        base.Container.JointComp.UpperArm_R.Rigid.drag = 200F;
        base.Container.JointComp.LowerArm_L.Rigid.drag = 200F;
        base.Container.JointComp.LowerArm_R.Rigid.drag = 200F;
        base.Container.JointComp.Body.Rigid.drag = 200F;
    }

    public virtual void SetTakePose2(PlayerCtrl ctrl)
    {
        ctrl.JointComp.LowerArm_R.Rigid.drag = 0F;
        ctrl.JointComp.UpperArm_R.Rigid.drag = 0F;
        ctrl.JointComp.UpperArm_L.Rigid.drag = 0F;
        ctrl.JointComp.LowerArm_L.Rigid.drag = 0F;
        ctrl.JointComp.Body.Rigid.drag = 0F;

        ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.8F, 0F, 0F, 1F));
        ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.8F, 0F, 0F, 1F));
        ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.5F, 0F, 0F, 1F));
        ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5F, 0F, 0F, 1F));
        ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05F, 0F, 0F, 1F));
        ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0F, 0F, 0F, 1F));
        this.Joint.targetRotation = new Quaternion(-1.77F, -1.97F, 0.7F, 1F);
    }

    /// <summary>
    /// Changes target rotations only, including the head; drag stays as the previous pose set it.
    /// </summary>
    public virtual void SetAttackPose2()
    {
        base.Container.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(0.5F, 0F, 0F, 1F));
        base.Container.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(-0.5F, 0F, 0F, 1F));
        base.Container.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.5F, 0F, 0F, 1F));
        base.Container.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.5F, 0F, 0F, 1F));
        base.Container.JointComp.Body.SetTargetRotation(new Quaternion(0.4F, 0F, 0F, 1F));
        base.Container.JointComp.Head.SetTargetRotation(new Quaternion(0.37F, 0F, 0F, 1F));
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override void CheckDmg(Transform trans) { }

    public override void ActionFx(bool active)
    {
        if(this.PlayFx)
        {
            base.ActionFx(active);
        }
        // A fresh copy of the Bullet template is placed at the template's world pose, so the
        // template itself stays on the weapon as the spawn point.
        if(active)
        {
            BulletBase bullet = GameObject.Instantiate(this.Bullet);
            bullet.transform.position = this.Bullet.transform.position;
            bullet.transform.rotation = this.Bullet.transform.rotation;
            bullet.gameObject.SetActive(true);
            bullet.Shot();
            base.Container.Notify.broadcast(EventParam.MoveToHit);
        }
    }

    public override void Active(bool active)
    {  
        if(active)
        {
            this.gameObject.SetActive(true);

            // Only a weapon detached by Active(false) is snapped back to the hand with zeroed
            // velocities and reconnected to the stored body; an attached one is just shown.
            if(this._joint.connectedBody == null)
            {
                this._trans.rotation = base.Container.JointComp.Hand_R.trans.rotation;
                this._trans.position = base.Container.JointComp.Hand_R.trans.position;
                this._wponRigid.velocity = Vector3.zero;
                this._wponRigid.angularVelocity = Vector3.zero;

                this._joint.connectedBody = this._connectBody;
                this.HideCollider();
            }
        }
        else
        {
            this._wponRigid.velocity = Vector3.zero;
            this._wponRigid.angularVelocity = Vector3.zero;
            this.gameObject.SetActive(false);

            // The connected body is remembered only the first time, so hiding again while already
            // detached does not overwrite it with null.
            if(this._connectBody == null)
            {
                this._connectBody = this._joint.connectedBody;
            }

            this.ResetJointComp();
            this._joint.connectedBody = null;
            this._trans.position = new Vector3(99999F, 0F, 99999F);
        }
    }

    /// <summary>
    /// Spawns a copy of HitFx at pos and destroys it after 0.5 seconds; does nothing unless PlayFx
    /// is set and HitFx is assigned.
    /// </summary>
    public void PlayHitFx(Vector3 pos)
    {
        if(!this.PlayFx)
        {
             return;
        }
        if(this.HitFx == null)
        {
            return;
        }
        GameObject fx = GameObject.Instantiate(this.HitFx);
        fx.transform.position = pos;
        fx.SetActive(true);
        Destroy(fx, 0.5F);
    }
}

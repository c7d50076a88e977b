/*
 * Drives a spring gun whose bullet is a part of the weapon itself. ActionFx fires that attached
 * part, locks the holder's rotation and movement, and swaps the body collider for the link and
 * bullet colliders. The bullet calls back while returning, to ease the body out of the attack
 * pose. When it is home it calls ActivePartCollider(false), which restores control, recounts
 * remaining hits and throws the weapon off when none are left.
 */
using UnityEngine;
using System.Collections;

public class RangedWpon_SpringGun : RangedWponLogic
{
    [Header("部件碰撞")]
    public Collider ColliderBody;
    public Collider ColliderLink, ColliderBullet;

    public override void Equip(PlayerCtrl ctrl)
    {
        base.Equip(ctrl);
        this.SetTakePose(ctrl);
        Bullet_SpringGun bullet = this.Bullet as Bullet_SpringGun;
        if(bullet)
        {
            // Replaces the range the bullet read in its Awake, so the extension length follows
            // this weapon's AttackRange.
            bullet.MaxDistance = this.AttackRange;
        }
    }

    public override void SetTakePose(PlayerCtrl _ctrl)
    {
        _ctrl.JointComp.UpperArm_L.Rigid.drag = 0F;
        _ctrl.JointComp.UpperArm_R.Rigid.drag = 0F;
        _ctrl.JointComp.LowerArm_L.Rigid.drag = 0F;
        _ctrl.JointComp.LowerArm_R.Rigid.drag = 0F;
        _ctrl.JointComp.Body.Rigid.drag = 0F;

        _ctrl.JointComp.UpperArm_L.SetTargetRotation(new Quaternion(-0.7F, -0.1F, 0F, 1F));
        _ctrl.JointComp.UpperArm_R.SetTargetRotation(new Quaternion(0.75F, 0F, 0F, 1F));
        _ctrl.JointComp.LowerArm_L.SetTargetRotation(new Quaternion(-0.7F, 0F, 0F, 1F));
        _ctrl.JointComp.LowerArm_R.SetTargetRotation(new Quaternion(0.7F, 0F, 0F, 1F));
        _ctrl.JointComp.Body.SetTargetRotation(new Quaternion(-0.05F, 0F, 0F, 1F));
        _ctrl.JointComp.Hand_R.SetTargetRotation(new Quaternion(0F, 0F, 0F, 1F));
        this.Joint.targetRotation = new Quaternion(-2.48F, -2.68F, 0.71F, 1F);
    }

    /// <summary>
    /// Only adds drag 200 to the four arm rigidbodies; no rotations are set and body drag is left
    /// unchanged.
    /// </summary>
    public override void SetAttackPose()
    {
        base.Container.JointComp.UpperArm_L.Rigid.drag = 200F;
        base.Container.JointComp.UpperArm_R.Rigid.drag = 200F;
        base.Container.JointComp.LowerArm_L.Rigid.drag = 200F;
        base.Container.JointComp.LowerArm_R.Rigid.drag = 200F;
    }

    public override void ResetJointComp()
    {
        base.ResetJointComp();
    }

    protected override void CheckDmg(Transform trans) { }

    public override void ActionFx(bool active)
    {
        if(active)
        {
            // A refused shot means the part is still out or returning, so the whole action is
            // ignored, including its effect.
            if(!this.Bullet.Shot())
            {
                return;
            }
            this.Container.CanRotate = false;
            this.ActivePartCollider(true);
            this.CanMove = false;
        }
        // Only the effect is played: the ranged base would also fire a copy of the bullet part.
        if(this.PlayFx && this.Fx != null)
        {
            this.Fx.SetActive(active);
        }
    }

    public void ActivePartCollider(bool active)
    {
        // While the part is extended, the link and bullet colliders replace the body collider.
        this.ColliderBody.enabled = !active;
        this.ColliderLink.enabled = active;
        this.ColliderBullet.enabled = active;
        if(!active)
        {
            this.CanMove = true;
            this.CalRemainCount();
            if(this.Container)
            {
                this.Container.CanRotate = true;
            }
            // With no hits left, the weapon gets an impulse of 3.5 along its right axis plus 10
            // upward. The holder's joint colliders are then re-enabled before the holder enters
            // Balance with the "Drop" argument.
            if(this.RemainHitCount <= 0)
            {
                this._wponRigid.AddForce(this._wponRigid.transform.right * 3.5F + Vector3.up * 10F, ForceMode.Impulse);
                if(this.Container)
                {
                    this.ResetJointComp();
                    this.Container.SetBalanceState(PlayerState.Balance, null, "Drop");
                }
            }
        }
    }

    IEnumerator SetAtkToIdlePose(JointEntity joint)
    {
        this.waitForEnd = true;
        joint.SetTargetRotation(new Quaternion(0.2F, 0F, 0F, 1F));
        yield return new WaitForSeconds(0.2F);
        joint.SetTargetRotation(new Quaternion(-0.05F, 0F, 0F, 1F));
        this.waitForEnd = false;
    }

    /// <summary>
    /// The bullet calls this every physics step while its return is within half range; waitForEnd
    /// keeps a single coroutine running, and the call does nothing when there is no container.
    /// </summary>
    public void SetAtkToIdlePose()
    {
        if(this.waitForEnd || this.Container == null)
        {
            return;
        }
        this.StartCoroutine(this.SetAtkToIdlePose(this.Container.JointComp.Body));
    }

    private bool waitForEnd;
}

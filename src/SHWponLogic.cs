/*
 * Attaches a weapon to the holder's right hand with a ConfigurableJoint and applies contact
 * damage. Equip aligns it, with an optional Euler offset, locks the joint's linear motion and uses
 * a stiff drive; Drop frees it with a zero-spring drive. FixedUpdate pins the weapon to the hand
 * on each physics step while it is held. CheckDmg hits other players while either of the holder's
 * two animator damage flags is set, at most once per player every 0.4 seconds. A hit under the
 * second flag pushes three times as hard.
 */
using UnityEngine;

public class SHWponLogic : WponLogicBase
{
    public Vector3 EulerOffset;
    protected JointDrive _dropDrive;
    protected JointDrive _EquipDrive;

    protected override void Awake()
    {
        base.Awake();
        // The drop drive has zero spring and damping, so a dropped weapon's rotation is not
        // driven.
        this._EquipDrive.positionDamper = 0F;
        this._EquipDrive.positionSpring = 5000F;
        this._EquipDrive.maximumForce = float.PositiveInfinity;
        this._dropDrive.positionSpring = 0F;
        this._dropDrive.positionDamper = 0F;
        this._dropDrive.maximumForce = float.PositiveInfinity;
    }

    public override void Equip(PlayerCtrl ctrl)
    {
        base.Equip(ctrl);
        this._trans.parent = Container.JointComp.COMP;
        this._trans.position = Container.JointComp.Hand_R.trans.position;
        // A zero EulerOffset uses the hand rotation unchanged; otherwise the offset is applied in
        // the hand's local frame, e.g. (0, 90, 0) turns the weapon 90 degrees about the hand's own
        // up axis.
        if(Vector3.zero != this.EulerOffset)
        {
            this._trans.rotation = Container.JointComp.Hand_R.trans.rotation * Quaternion.Euler(this.EulerOffset);
        }
        else
        {
            this._trans.rotation = Container.JointComp.Hand_R.trans.rotation;
        }

        ConfigurableJoint joint = _trans.GetComponent<ConfigurableJoint>();
        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;
        joint.connectedBody = Container.JointComp.Hand_R.Rigid;
        joint.angularXDrive = this._EquipDrive;
        joint.angularYZDrive = this._EquipDrive;

        this.Active(false);
        this.ActiveCollider(WponState.Taking);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if(Container != null)
        {
            _trans.position = Container.JointComp.Hand_R.trans.position;
        }
    }

    protected override void CheckDmg(Transform trans)
    {
        if(trans.gameObject.layer == LayerManager.Weapon)
        {
            return;
        }
        PlayerCtrl player = trans.GetComponent<PlayerCtrl>();
        // This branch runs while WponCheckingDmg is set, and the else branch handles
        // WponCheckingDmg2 only when the first flag is off. Both exclude the holder and invincible
        // players.
        if(player != null && Container != null && player != Container && Container.AnimatorComp.Params.WponCheckingDmg && !player.Invinsible)
        {
            bool isCaled = false;
            // Per-player cooldown keyed by GameObject name: a hit at time 1.0 stores 1.4, a
            // contact at 1.3 is skipped, and one at 1.5 applies and stores 1.9.
            if(!this.dic.ContainsKey(player.name))
            {
                isCaled = true;
                this.dic.Add(player.name, Time.time + 0.4F);
            }
            else if(Time.time > this.dic[player.name])
            {
                isCaled = true;
                this.dic[player.name] = Time.time + 0.4F;
            }
            if(isCaled)
            {
                Container.Notify.broadcast(EventParam.MoveToHit);
                // Balance power is read before damage so the state change below can compare before
                // and after.
                float oldPower = player.BalanceComp.Power;
                int dmg = Container.DamageHand + Container.DamageWeapon;
                player.OnDamage(Container, dmg, dmg + this.Damage);
                if(Container.IsRole || player.IsRole)
                {
                    this.PlayHitClip();
                }

                // A killed player gets no push or state change.
                if(player.HasDead)
                {
                    return;
                }
                
                // The direction is normalized before y is zeroed, so a height difference between
                // the two shortens the horizontal push; PushPower.y is added straight up.
                Vector3 dir = (player.Trans.position - Container.Trans.position).normalized;
                dir.y = 0;
                player.JointComp.AddForceGroup(dir * PushPower.x + Vector3.up * PushPower.y, ForceMode.Impulse);

                // Only players that had power before the hit react: power still above 0 sends them
                // into HitFly, and power at exactly 0 plays the splash and hit feedback when the
                // holder or target is a role.
                if(oldPower > 0)
                {
                    if(player.BalanceComp.Power > 0)
                    {
                        player.SetBalanceState(PlayerState.HitFly);
                    }
                    else if(player.BalanceComp.Power == 0 && (Container.IsRole || player.IsRole))
                    {
                        player.ShowSplash();
                        GameModeManager.Instance.PlayHitFeedBack(0.05f);
                    }
                }
            }
        }
        else if(player != null && Container != null && player != Container && Container.AnimatorComp.Params.WponCheckingDmg2 && !player.Invinsible)
        {
            bool isCaled = false;
            if(!this.dic.ContainsKey(player.name))
            {
                isCaled = true;
                this.dic.Add(player.name, Time.time + 0.4F);
            }
            else if(Time.time > this.dic[player.name])
            {
                isCaled = true;
                this.dic[player.name] = Time.time + 0.4F;
            }

            if(isCaled)
            {
                Container.Notify.broadcast(EventParam.MoveToHit);
                float oldPower = player.BalanceComp.Power;
                int dmg = Container.DamageHand + Container.DamageWeapon;
                player.OnDamage(Container, dmg, dmg + this.Damage);
                if(Container.IsRole || player.IsRole)
                {
                    this.PlayHitClip();
                }

                if(player.HasDead)
                {
                    return;
                }

                Vector3 dir = (player.Trans.position - Container.Trans.position).normalized;
                dir.y = 0;
                // Same push as the first branch, with both components tripled.
                player.JointComp.AddForceGroup(dir * this.PushPower.x * 3F + Vector3.up * (this.PushPower.y * 3F), ForceMode.Impulse);

                if(oldPower > 0)
                {
                    if(player.BalanceComp.Power > 0)
                    {
                        player.SetBalanceState(PlayerState.HitFly);
                    }
                    else if(player.BalanceComp.Power == 0)
                    {
                        if(Container.IsRole || player.IsRole)
                        {
                            player.ShowSplash();
                            GameModeManager.Instance.PlayHitFeedBack(0.05f);
                        }

                    } 
                }
            }

        }
    }

    public override void Drop()
    {
        this.Active(true);

        ConfigurableJoint joint = _trans.GetComponent<ConfigurableJoint>();
        joint.connectedBody = null;
        joint.xMotion = ConfigurableJointMotion.Free;
        joint.yMotion = ConfigurableJointMotion.Free;
        joint.zMotion = ConfigurableJointMotion.Free;

        joint.angularXDrive = this._dropDrive;
        joint.angularYZDrive = this._dropDrive;

        base.Drop();
    }
}

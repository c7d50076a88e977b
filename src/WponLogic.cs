/*
 * A held weapon hangs from a player's right hand on a ConfigurableJoint and, each physics step,
 * turns to aim from the right hand toward the left. When it touches another player it applies
 * damage, knockback and balance effects. Equip runs the base bookkeeping, snaps the weapon to the
 * hand, locks the joint's linear axes and then hides it with Active(false). Active(true) later
 * shows it again and restarts a 0.3 s blend toward the aim. CheckDmg is reached from the base
 * collision and trigger handlers and shares the dic cooldown table, so one target name is hit at
 * most once per 0.4 s.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary> 
/// 武器脚本 
/// </summary> 
public class WponLogic : WponLogicBase
{
    /// <summary>
    /// Time left in the blend toward the hand-to-hand aim. Active(true) resets it to 0.3 and
    /// FixedUpdate counts it down.
    /// </summary>
    private float _initTime = 0.3f;

    [Space]
    public ConfigurableJoint Joint;
    public Vector3 AtkDir;

    /// <summary>
    /// Init fills these once: a stiff spring-damper and a zero drive, both with unlimited force.
    /// </summary>
    protected JointDrive _driveEquip;
    protected JointDrive _driveDrop;
    /// <summary>
    /// Guards Init so the drive values are built on the first Equip only.
    /// </summary>
    protected bool hasInit;
    protected void Init()
    {
        _driveEquip.positionDamper = 40;
        _driveEquip.positionSpring = 5000;
        _driveEquip.maximumForce = float.PositiveInfinity;

        _driveDrop.positionDamper = 0;
        _driveDrop.positionSpring = 0;
        _driveDrop.maximumForce = float.PositiveInfinity;
        hasInit = true;
    }

    public override void Equip(PlayerCtrl ctrl)
    { 
        if (!hasInit)
        {
            Init();
        }

        // Runs first because base.Equip sets Container, which every following line reads.
        base.Equip(ctrl);
        _trans.parent = Container.JointComp.COMP;
        _trans.position = Container.JointComp.Hand_R.trans.position;
        // Velocities are cleared so the rigidbody carries no motion into its new pose beside the
        // hand.
        _wponRigid.velocity = Vector3.zero;
        _wponRigid.angularVelocity = Vector3.zero;
        _trans.rotation = Container.JointComp.Hand_R.trans.rotation;
        // With all three linear axes locked and the hand's rigidbody connected, only rotation
        // stays free.
        Joint.xMotion = ConfigurableJointMotion.Locked;
        Joint.yMotion = ConfigurableJointMotion.Locked;
        Joint.zMotion = ConfigurableJointMotion.Locked;
        Joint.connectedBody = Container.JointComp.Hand_R.Rigid;
        // Active(false) stores the hand body just connected into _connectBody, clears the joint
        // and parks the weapon far away; a later Active(true) restores that body.
        Active(false);
        // Taking disables every collider after index 0 and leaves index 0 as it is.
        ActiveCollider(WponState.Taking);
    }

    public override void Drop()
    { 
        Active(true);
        // Reads the joint from the component rather than the Joint field.
        var joint = _trans.GetComponent<ConfigurableJoint>();
        joint.connectedBody = null;
        joint.xMotion = ConfigurableJointMotion.Free;
        joint.yMotion = ConfigurableJointMotion.Free;
        joint.zMotion = ConfigurableJointMotion.Free;
        // A zero spring and damper leave the released weapon's rotation undriven.
        joint.angularXDrive = _driveDrop;
        joint.angularYZDrive = _driveDrop;
        // Called last because base.Drop clears Container and deactivates the object, while
        // Active(true) above still needs Container.
        base.Drop();
 
    }
    void Update()
    {

    }


    protected override void FixedUpdate()
    {
        base.FixedUpdate(); 
        // Acts only while the weapon is held, which means parented to the holder's COMP and
        // active.
        if (Container != null &&
            _trans.parent == Container.JointComp.COMP  
            && gameObject.activeSelf)
        {
            // During the blend each step moves halfway toward the aim; with a 0.02 s fixed step,
            // 0.3 s lasts about 15 steps, after which the rotation is set exactly.
            if (_initTime > 0)
            {
                _initTime -= Time.fixedDeltaTime;
                _trans.rotation =
                    Quaternion.Lerp(_trans.rotation,
                    Quaternion.LookRotation(Container.JointComp.Hand_L.trans.position - Container.JointComp.Hand_R.trans.position), 0.5f);
            }
            else
            {
                _trans.rotation =
                Quaternion.LookRotation(Container.JointComp.Hand_L.trans.position - Container.JointComp.Hand_R.trans.position);
            }
        }
    }

    public override void Active(bool active)
    {
        base.Active(active);
        if (active)
            _initTime = 0.3f;
    }

    protected override void CheckDmg(Transform trans)
    {

        // Contacts on the Weapon layer never deal damage.
        if (trans.gameObject.layer == LayerManager.Weapon)
            return;

        var target = trans.GetComponent<PlayerCtrl>();

        // Only another player can be hit, and only while this weapon has a holder.
        if (target != null && Container != null && target != Container)
        {
            // Two animator flags choose between two hit styles; if both are set, the first one
            // wins.
            if (Container.AnimatorComp.Params.WponCheckingDmg
                && target.Invinsible == false)
            {
                {
                    bool hit = false;
                    // Cooldown by target name: a hit at time 10.0 stores 10.4, a touch at 10.3 is
                    // ignored, and one at 10.5 hits and stores 10.9.
                    if (!dic.ContainsKey(target.name))
                    {
                        hit = true;
                        dic.Add(target.name, Time.time + 0.4f);
                    }
                    else
                    {
                        if (Time.time > dic[target.name])
                        {
                            hit = true;
                            dic[target.name] = Time.time + 0.4f;
                        }
                    }
                    if (hit)
                    {
                        Container.Notify.broadcast(EventID.PlayGHit);
                        // Balance is read before damage so the result can be compared afterward.
                        var lastbalance = target.BalanceComp.Power;
                        int baseDmg = Container.DamageHand + Container.DamageWeapon;
                        target.OnDamage(Container, baseDmg, baseDmg + Damage);
                        if (Container.IsRole || target.IsRole)
                        {
                            PlayHitClip();
                        }
                        // A target killed by this hit gets no knockback or balance change.
                        if (target.HasDead)
                            return;
                        // AtkDir is given in weapon-local space; it is flattened after
                        // normalizing, so a tilted AtkDir gives less than PushPower.x
                        // horizontally.
                        Vector3 jixuedir = _trans.TransformDirection(AtkDir.normalized);
                        jixuedir.y = 0;
                        target.JointComp.AddForceGroup(jixuedir * PushPower.x + Vector3.up * PushPower.y, ForceMode.VelocityChange);
                        // If the target had balance and still has some, it is sent flying; if the
                        // hit brought it to exactly 0, a splash and hit feedback play when a role
                        // is involved.
                        if (lastbalance > 0)
                        {
                            if (target.BalanceComp.Power > 0)
                            {
                                target.SetBalanceState(PlayerState.HitFly);
                                return;
                            }
                            else if (target.BalanceComp.Power == 0)
                            {
                                if (Container.IsRole || target.IsRole)
                                { 
                                    target.ShowSplash();
                                    GameModeManager.Instance.PlayHitFeedBack(0.05f);
                                }
                                return;
                            }
                        }
                    }
                }
            }
            else if (Container.AnimatorComp.Params.WponCheckingDmg2
                && target.Invinsible == false)
            { 
                {
                    bool hit = false;
                    if (!dic.ContainsKey(target.name))
                    {
                        hit = true;
                        dic.Add(target.name, Time.time + 0.4f);
                    }
                    else
                    {
                        if (Time.time > dic[target.name])
                        {
                            hit = true;
                            dic[target.name] = Time.time + 0.4f;
                        }
                    }
                    if (hit)
                    {
                        Container.Notify.broadcast(EventID.PlayGHit);
                        var lastbalance = target.BalanceComp.Power;
                        int baseDmg = Container.DamageHand + Container.DamageWeapon;
                        target.OnDamage(Container, baseDmg, baseDmg + Damage);
                        if (Container.IsRole || target.IsRole)
                        {
                            PlayHitClip();
                        }
                        if (target.HasDead)
                            return;

                        // The second style pushes straight away from the weapon's position and
                        // adds 3 to the upward push.
                        Vector3 jixuedir = (target.Trans.position - _trans.position).normalized;
                        jixuedir.y = 0;
                        target.JointComp.AddForceGroup(jixuedir * PushPower.x + Vector3.up * (PushPower.y + 3f), ForceMode.VelocityChange);
 
                        // The balance outcome matches the first style.
                        if (lastbalance > 0)
                        {
                            if (target.BalanceComp.Power > 0)
                            {
                                target.SetBalanceState(PlayerState.HitFly);
                                return;
                            }
                            else if (target.BalanceComp.Power == 0)
                            {
                                if (Container.IsRole || target.IsRole)
                                {
                                    target.ShowSplash();
                                    GameModeManager.Instance.PlayHitFeedBack(0.05f);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}

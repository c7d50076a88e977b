/*
 * Weapons share this base for configuration and for handling the rigidbody, joint and colliders
 * across dropped, held and hidden states. Collisions go either to pickup or to the subclass's
 * CheckDmg, depending on whether a holder exists. After a Drop, a weapon can be picked up again
 * only once FixedUpdate finds Ground within 2 units below it and 0.5 s have passed. Equip binds
 * the weapon to a PlayerCtrl and resets RemainHitCount from HitCount, and CalRemainCount
 * decrements it and broadcasts the remaining fraction. Active hides the weapon by saving and
 * clearing its joint connection and restores that connection when shown.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary> 
/// 武器脚本基类 
/// </summary>
public abstract class WponLogicBase : MonoBehaviour
{
    /// <summary>
    /// The holding player, null while dropped; collisions choose pickup or damage by this field.
    /// </summary>
    [Space]
    public PlayerCtrl Container;
    /// <summary> 碰撞体 </summary> 
    public Collider[] Colliders;
    /// <summary> 攻击范围距离 </summary> 
    public float AttackRange = 6f;

    ///<summary> 使用后的冷却时间 </summary> 
    public float UseCd = 2f;
    /// <summary> 可移动 </summary> 
    public bool CanMove { get; protected set; } = true;
    /// <summary> 武器刚体 </summary> 
    public Rigidbody _wponRigid;
    /// <summary> 可否被捡起 </summary> 
    public bool CanPick = true;
    /// <summary> 可用次数 </summary> 
    public int HitCount;
    /// <summary> 剩余次数 </summary> 
    public int RemainHitCount { get; set; }

    public AnimationTest AnimationConfig;
    public GameObject Fx;
    public EquipAnim EquipAnimType;


    /// <summary> 伤害比例 </summary> 
    public Vector2 DamagePercent = new Vector2(2f, 3f);
    /// <summary> 击飞力 </summary> 
    public Vector2 PushPower = new Vector2(15, 3);

    /// <summary> 伤害 </summary> 
    public int Damage { get; set; }




    protected Transform _trans;
    /// <summary>
    /// Earliest Time.time at which a collision may pick the weapon up, set 0.5 s ahead by Drop.
    /// </summary>
    protected float _nextPickTime;
    protected ConfigurableJoint _joint;
    /// <summary>
    /// Joint connection saved by Active(false) and restored by Active(true); Drop clears it.
    /// </summary>
    protected Rigidbody _connectBody;
    /// <summary>
    /// Maps a target name to the next Time.time at which the subclass's CheckDmg may hit it again.
    /// </summary>
    protected Dictionary<string, float> dic = new Dictionary<string, float>();

    [Header("音效")]
    public string AttackClip = "Clip_WeaponAttack";
    public string HitClip = "Clip_JumpKickOnHit";
    public float Mass = 1;

    /// <summary>
    /// Starts in the Droped collider state and looks up the joint and AnimationConfig when they are
    /// not assigned.
    /// </summary>
    protected virtual void Awake()
    {
        _trans = transform;
        _wponRigid = GetComponent<Rigidbody>();
        _wponRigid.useGravity = true;
        _wponRigid.maxDepenetrationVelocity = 10;
        ActiveCollider(WponState.Droped);

        if (_joint == null)
        {
            _joint = GetComponent<ConfigurableJoint>();
        }
        if (AnimationConfig == null)
        {
            AnimationConfig = GetComponent<AnimationTest>();
        }
    }

    /// <summary> 装备武器 </summary> 
    public virtual void Equip(PlayerCtrl ctrl)
    {
        // Mass uses the configured value while held; Drop sets it to 50.
        _wponRigid.mass = Mass;
        _wponRigid.drag = 0;
        Container = ctrl;
        _wponRigid.useGravity = false;
        // FixedUpdate sets CanPick again once Ground is within 2 units below.
        CanPick = false;
        ctrl.CurWpon = this;
        ctrl.SetBalanceState(PlayerState.Equip);
        // Each equip refills the uses left to HitCount and, for a role, broadcasts that count.
        RemainHitCount = HitCount;
        if (Container.IsRole)
        {
            Container.Notify.broadcast(EventID.WuqiJishu, RemainHitCount);
        }
    }

    /// <summary> 放下武器 </summary> 
    public virtual void Drop()
    {
        if (Container != null && Container.IsRole)
        {
            Container.Notify.broadcast(EventID.WuqiJishu, 0);
        }
 
        ActionFx(false);
        if (Container != null)
        {
            // A breakForce of 0 lets the hand contact joints break under any force, releasing what
            // they hold.
            if (Container.JointComp.Hand_R_Contact.FixedJoint != null)
                Container.JointComp.Hand_R_Contact.FixedJoint.breakForce = 0;
            if (Container.JointComp.Hand_L_Contact.FixedJoint != null)
                Container.JointComp.Hand_L_Contact.FixedJoint.breakForce = 0;
            Container.CurWpon = null;
            Vector3 forward = Container.Trans.forward; forward.y = 0;
            _wponRigid.velocity = Vector3.zero;
            _wponRigid.angularVelocity = Vector3.zero;
            Container.Notify.broadcast(EventID.DropWpon);
        }
        // Delays the next pickup by 0.5 s.
        _nextPickTime = Time.time + 0.5f;
        Container = null;
        _wponRigid.useGravity = true;
        ActiveCollider(WponState.Droped);
         _wponRigid.mass = 50;
        _wponRigid.drag = 0;
        _trans.parent = null;
        _connectBody = null;
        CanPick = false;
        // The dropped weapon ends deactivated, with no holder and CanPick false.
        gameObject.SetActive(false);
    }

    protected virtual void FixedUpdate()
    {
        if (!CanPick)
        {
            // Casts 2 units straight down, masked to the Ground layer only.
            if (Physics.Raycast(_trans.position, Vector3.down, 2, 1 << LayerManager.Ground))
            {
                CanPick = true;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Pickup needs no holder, CanPick and the delay passed; otherwise a held weapon treats the
        // contact as a possible hit.
        if (Container == null && CanPick && Time.time >= _nextPickTime)
        {
            var user = collision.transform.root.GetComponent<PlayerCtrl>();
            if (user != null)
            {
                // Only idle, fast-running or equip-state players pick up. A weapon already held is
                // dropped first: through the equip action from idle, or through a Balance state
                // change otherwise.
                if (user.State == PlayerState.IDLE || user.State == PlayerState.FastRun || user.State == PlayerState.Equip)
                {
                    if (user.CurWpon != null)
                    { 
                        if (user.State == PlayerState.IDLE)
                        {
                            user._equip.OnEnd("Drop");
                            user._equip.End();
                        }
                        else
                        {
                            user.SetBalanceState(PlayerState.Balance, null, "Drop");
                        }
                        Equip(user);
                    }
                    else
                    {
                        Equip(user);
                    }
                    if (user.IsRole)
                    {
                        // Pickups by a role are recorded as a task step.
                        MgrTask.Record(MgrTask.TaskType.PickUpWeapon, null, 1);
                    }
                }
            }
        }
        else
        {
            if (Container != null)
            {
                CheckDmg(collision.transform.root);
            }
        }
    }

    /// <summary>
    /// Trigger contacts only ever deal damage, never pick up.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (Container != null)
        {
            CheckDmg(other.transform.root);
        }
    }

    /// <summary>
    /// Receives the root transform of whatever was touched.
    /// </summary>
    protected abstract void CheckDmg(Transform trans);

    public virtual void ActionFx(bool active)
    {
        if (Fx != null)
        {
            Fx.SetActive(active);
        }
    }

    /// <summary>
    /// Showing a weapon whose joint has no connection reads Container's hands, so Container must be
    /// set first.
    /// </summary>
    public virtual void Active(bool active)
    {
        if (active)
        {
            gameObject.SetActive(true);
            if (_joint.connectedBody == null)
            {
                _trans.rotation = Container.JointComp.Hand_R.trans.rotation;
                _trans.position = Container.JointComp.Hand_R.trans.position;
                _wponRigid.velocity = Vector3.zero;
                _wponRigid.angularVelocity = Vector3.zero;
                _joint.connectedBody = _connectBody;
            }
        }
        else
        {
            _wponRigid.velocity = Vector3.zero;
            _wponRigid.angularVelocity = Vector3.zero;
            gameObject.SetActive(false);
            // Only the first saved body is kept, so a repeated hide with an empty connection does
            // not overwrite it.
            if(_connectBody == null)
            {
                _connectBody = _joint.connectedBody;
            }
            _joint.connectedBody = null;
            // Parks the hidden weapon far from the scene.
            _trans.position = new Vector3(99999, 0, 99999);
        }
    }

    /// <summary>
    /// Index 0 is handled apart from the rest: Droped enables it and disables the others, Equiped
    /// does the reverse, and Taking disables only the others. Index 0 is toggled only when there
    /// are at least two colliders.
    /// </summary>
    public void ActiveCollider(WponState state)
    {
        if (state == WponState.Droped)
        {
            var length = Colliders.Length;
            if (length > 1)
            {
                Colliders[0].enabled = true;
            }
            for (int i = 1; i < length; i++)
            {
                Colliders[i].enabled = false;
            }
        }
        else if (state == WponState.Taking)
        {
            var length = Colliders.Length;
            for (int i = 1; i < length; i++)
            {
                Colliders[i].enabled = false;
            }
        }
        else if (state == WponState.Equiped)
        {
            var length = Colliders.Length;
            if (length > 1)
            {
                Colliders[0].enabled = false;
            }
            for (int i = 1; i < length; i++)
            {
                Colliders[i].enabled = true;
            }
        }
    }

    public void SetTargetRotation(Quaternion qua)
    {
        if (_joint != null)
        {
            _joint.targetRotation = qua;
        }
    }

    public void CalRemainCount()
    {
        RemainHitCount--;
        if (Container && Container.IsRole)
        {
            // Broadcasts the fraction left; for example HitCount 5 after one use sends 4 / 5 =
            // 0.8.
            Container.Notify.broadcast(EventID.WuqiShengyu, this.RemainHitCount * 1f / HitCount);
        }
    }

    /// <summary>
    /// Context menu action that fills Colliders from this object and its children.
    /// </summary>
    [ContextMenu("获得碰撞体")]
    void GetColliders()
    {
        Colliders = GetComponentsInChildren<Collider>();
    }

    /// <summary>
    /// Plays the clip once only when a name is set and a music manager instance exists.
    /// </summary>
    public virtual void PlayAttackClip()
    {
        if (!string.IsNullOrEmpty(AttackClip))
        {
            MgrMusic.Instance?.SoundPlayShot(AttackClip, MgrMusic.PlayType.Single, 1);
        }
    }

    /// <summary>
    /// Same as PlayAttackClip, with HitClip.
    /// </summary>
    public virtual void PlayHitClip()
    {
        if (!string.IsNullOrEmpty(HitClip))
        {
            MgrMusic.Instance?.SoundPlayShot(HitClip, MgrMusic.PlayType.Single, 1);
        }
    }
}

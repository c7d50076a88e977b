/*
 * Drives one fighter. It stores stats and component references, owns one reusable instance of
 * every player state and swaps between them through SetBalanceState. Each frame it forwards Update
 * and FixedUpdate to the current state and to the animator, joint and balance components. Awake
 * must run first so that Trans points at the root joint. Init then builds Notify, the components
 * and the states, and WakeUp enters Balance and starts joystick control for the role or AI for
 * everyone else. OnDamage, Revive and the stuck check turn HP, balance power and revive immunity
 * into state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using GameScript;
using CSEffect;

public class PlayerCtrl : MonoBehaviour
{
    public bool IsSafe=true;
    public int TotalHP = 100;
    public int DamageHand = 30;
    public int DamageHead = 30;
    public int DamageKick = 30;
    public int DamageWeapon = 30;
    /// <summary>
    /// OnDamage compares the attacker's value against RandomTool.Range(0, 1000), so with 10 a hit
    /// is critical whenever the draw falls below 10.
    /// </summary>
    public int Critical = 10;
    /// <summary>
    /// Flat amount added to this attacker's damage on a critical hit; for example, a 30 damage hit
    /// becomes 40.
    /// </summary>
    public int CritDamage = 10;
    public bool Invinsible;
    public bool IsRole = false;
    /// <summary>
    /// Set to TotalHP by Init and Revive and clamped at 0 by OnDamage; HasDead and the switch to
    /// Die both depend on it.
    /// </summary>
    public int HP;
    public int Weight = 0;
    /// <summary>
    /// Added unchanged to the root velocity on every joystick move, so it pushes the role whatever
    /// its speed.
    /// </summary>
    public Vector3 WindVel;
    /// <summary>
    /// PlayerMoveComponent scales CurSpeed by (1 + AddSpeedPercent); CurSpeed 8 with 0.25 gives a
    /// speed of 10.
    /// </summary>
    public float AddSpeedPercent = 0;
    /// <summary>
    /// Replaced only when OnDamage gets a non-null attacker, so damage from the stuck check keeps
    /// the earlier attacker.
    /// </summary>
    public PlayerCtrl LastAtker { get; set; }
    [HideInInspector]
    public float CurSpeed = 8;
    public float BalanceSpeed = 8;
    public float SwimSpeed = 8;
    public float CatchSpeed = 8;
    public PlayerState State;
    /// <summary>
    /// SetBalanceState copies State into this before writing the new value, even when the new value
    /// has no matching state instance.
    /// </summary>
    public PlayerState PreState = PlayerState.None;
    public Renderer[] Renderers;
    public JointsComponent JointComp;
    public AnimatorStateComponent AnimatorComp;
    public AIPathComponent AIPath;
    public BalanceComponent BalanceComp;
    public WponLogicBase CurWpon;
    public PointerComponent PointerComp;
    public PlayerMoveComponent _moveComp { get; private set; }
    public EventNotifyBase<ushort> Notify { get; private set; }
    [HideInInspector]
    public Transform Trans;
    [HideInInspector]
    public Vector3 SlopeDir;
    public int AILevel = 1;
    public bool CanRotate = true;
    public bool UsingSkill;
    public bool HasDead
    {
        get
        {
            return HP <= 0;
        }
    }

    /// <summary>
    /// False while no state is active, for example before WakeUp or after a switch to an unmapped
    /// state.
    /// </summary>
    public bool CanMove
    {
        get
        {
            if (CurPlayerState == null)
                return false;
            return CurPlayerState.CanMove();
        }
    }

    public PlayerCtrl LieDownTarget { get; set; }
    [HideInInspector]
    public PlayerCtrl Target { get; set; }
    public float TargetDisSqrt { get; set; }
    public string Name { get; set; }
    public string ObjId { get; set; }
    public List<int> Weapons { get; set; }
    public BehaviorTree BehaviorTree
    {
        get;
        private set;
    }
    /// <summary>
    /// Redrawn every Update as an integer from 0 to 100 inclusive, because Random.Range leaves out
    /// its int upper bound.
    /// </summary>
    public int BehaviourRd;

    #region FSM
    /// <summary>
    /// Each state object is created once in Init and reused; SetBalanceState only changes which one
    /// CurPlayerState points at.
    /// </summary>
    public BalanceState _balanceState;
    WeakState _weakState;
    LieDownState _lieDownState;
    BeCatchingState _beCatchingState;
    BalanceButBeCatching _balBuBeCatchingState;
    ThrowInAirState _throwInAirState;
    SwimState _swimState;
    DieState _dieState;
    CatchingState _catchingState;
    ClimbState _climbState;
    ThrowState _throwState;
    JumpKickState _jumpKickState;
    WakeUpState _wakeUpState;
    FastRunState _fastRunState;
    HeavyPunchState _heavyPunch;
    HitFlyState _hitFly;
    StandUpState _standUp;
    public EquipState _equip { get; private set; }
    #endregion

    public PlayerStateBase CurPlayerState { get; private set; }
    /// <summary>
    /// Set by Init on any controller with IsRole, so if several are role controllers the last one
    /// initialised wins.
    /// </summary>
    public static PlayerCtrl Role { get; private set; }

    /// <summary>
    /// Trans is the root joint's transform, not this GameObject's, so JointComp must already be
    /// assigned. Init looks up AIPath on this transform.
    /// </summary>
    private void Awake()
    {
        Trans = JointComp.Root.trans;
    }
    /// <summary>
    /// When FightUIMgr.instance exists, nothing here calls Init or WakeUp, so other code has to run
    /// them.
    /// </summary>
    private void Start()
    {
        if (FightUIMgr.instance == null)
        {
            Init();
            WakeUp();
        }
    }

    /// <summary>
    /// Builds everything the per-frame methods use: Notify with the PlayerAttachWeapon handler, the
    /// joints, the animator, an optional AIPath kept disabled until WakeUp, the behavior tree,
    /// movement and balance. It then refills HP and constructs every state under its PlayerState
    /// key. No state is entered here.
    /// </summary>
    public void Init()
    {
        Notify = new EventNotifyBase<ushort>();
        Notify.add((ushort)NotifyID.PlayerAttachWeapon,AttachWeapon);
        Invinsible = false;
        JointComp.Init(this);
        AnimatorComp = new AnimatorStateComponent();
        AnimatorComp.Init(this);
        AIPath = Trans.GetComponent<AIPathComponent>();
        if (AIPath != null)
        {
            AIPath.enabled = false;
            AIPath.Init(this);
        }
        BehaviorTree = GetComponent<BehaviorTree>();
        _moveComp = new PlayerMoveComponent();
        BalanceComp.Init(this);
        //初始化状态机
        HP= TotalHP;
        _balanceState = new BalanceState(PlayerState.Balance, this);
        _catchingState = new CatchingState(PlayerState.Catching, this);
        _throwState = new ThrowState(PlayerState.ThrowEnemy, this);
        _weakState = new WeakState(PlayerState.Weak, this);
        _lieDownState = new LieDownState(PlayerState.LieDown, this);
        _beCatchingState = new BeCatchingState(PlayerState.BeCatching, this);
        _balBuBeCatchingState = new BalanceButBeCatching(PlayerState.BalanceButBeCatching, this);
        _throwInAirState = new ThrowInAirState(PlayerState.ThrowInAir, this);
        _swimState = new SwimState(PlayerState.SwimBalance, this);
        _jumpKickState = new JumpKickState(PlayerState.JumpKick, this);
        _climbState = new ClimbState(PlayerState.Climb, this);
        _dieState = new DieState(PlayerState.Die, this);
        _wakeUpState = new WakeUpState(PlayerState.WaitStart, this);
        _fastRunState = new FastRunState(PlayerState.FastRun, this);
        _heavyPunch = new HeavyPunchState(PlayerState.HeavyPunch, this);
        _hitFly = new HitFlyState(PlayerState.HitFly, this);
        _standUp = new StandUpState(PlayerState.StandUp, this);
        _equip = new EquipState(PlayerState.Equip, this);
        // The starting target is the inverse of a -180 degree yaw, the same inverse form
        // OnJoystickMove writes into this joint.
        JointComp.Root.SetTargetRotation(Quaternion.Inverse(Quaternion.Euler(0, -180, 0)));
        if (IsRole)
        {
            Role = this;
        }
    }
    /// <summary>
    /// Enters Balance unless the controller is already in Equip. The role then hooks up the
    /// joystick. Other players enable pathing and their behavior tree, except in guide modes, where
    /// they stay inactive.
    /// </summary>
    public void WakeUp()
    {
        if (State != PlayerState.Equip) {
            SetBalanceState(PlayerState.Balance, null, null);
        }
        if (IsRole)
        {
            _moveComp.Init(this);
        }
        else
        {
            if(GameModeManager.IsGuide || GameModeManager.Instance.Mode == GameModeType.GuideWpon) {
                return;
            }
            if (AIPath != null)
                AIPath.enabled = true;
            BehaviorTree?.EnableBehavior();
        }
    }
    /// <summary>
    /// AILevel counts from 1, so AILevel 1 uses Behaviors[0]; a level outside 1 to the Behaviors
    /// length throws.
    /// </summary>
    public void GetAI() { 
        if(BehaviorTree != null)
        {
            BehaviorTree.ExternalBehavior = GameModeManager.JointCfg.Behaviors[AILevel - 1];
            BehaviorTree.EnableBehavior();
        }
    }
    /// <summary>
    /// Only the role can change this flag; calls on any other player are ignored.
    /// </summary>
    public void SetInvinsible(bool active)
    {
        if (!IsRole) return;
        Invinsible = active;
    }
    /// <summary>
    /// Switches state in a fixed order: record PreState and State, call OnEnd(endParam) and then
    /// End on the old state, pick the stored instance, broadcast PlayerState, then call Init(param)
    /// and Start on the new state. Asking for the current state does nothing, so End and Start
    /// never rerun for the same state. Example: going from Balance to Die sets PreState to Balance,
    /// ends Balance, starts Die and then broadcasts PlayerDead.
    /// </summary>
    public void SetBalanceState(PlayerState playerState, string param = null, string endParam = null)
    {
        if (CurPlayerState != null && playerState == CurPlayerState.Name)
            return;

        PreState = State;
        State = playerState;
        if (CurPlayerState != null)
        {
            CurPlayerState.OnEnd(endParam);
            CurPlayerState.End();
        }
        switch (playerState)
        {
            case PlayerState.Balance:
                CurPlayerState = _balanceState;
                break;
            case PlayerState.Weak:
                CurPlayerState = _weakState;
                break;
            case PlayerState.LieDown:
                CurPlayerState = _lieDownState;
                break;
            case PlayerState.WaitStart:
                CurPlayerState = _wakeUpState;
                break;
            case PlayerState.BeCatching:
                CurPlayerState = _beCatchingState;
                break;
            case PlayerState.BalanceButBeCatching:
                CurPlayerState = _balBuBeCatchingState;
                break;
            case PlayerState.ThrowInAir:
                CurPlayerState = _throwInAirState;
                break;
            case PlayerState.SwimBalance:
                CurPlayerState = _swimState;
                break;
            case PlayerState.Climb:
                CurPlayerState = _climbState;
                break;
            case PlayerState.Die:
                CurPlayerState = _dieState;
                break;
            case PlayerState.Catching:
                CurPlayerState = _catchingState;
                break;
            case PlayerState.ThrowEnemy:
                CurPlayerState = _throwState;
                break;
            case PlayerState.JumpKick:
                CurPlayerState = _jumpKickState;
                break;
            case PlayerState.FastRun:
                CurPlayerState = _fastRunState;
                break;
            case PlayerState.HeavyPunch:
                CurPlayerState = _heavyPunch;
                break;
            case PlayerState.HitFly:
                CurPlayerState = _hitFly;
                break;
            case PlayerState.StandUp:
                CurPlayerState = _standUp;
                break;
            case PlayerState.Equip:
                CurPlayerState = _equip;
                break;
            // An unmapped value leaves CurPlayerState null while State still holds that value. No
            // broadcast or Start happens, and CanMove stays false until another switch.
            default:
                CurPlayerState = null;
                Debug.LogError("bug...........切换到无状态");
                break;
        }

        if (CurPlayerState != null)
        {
            Notify.broadcast((ushort)NotifyID.PlayerState, playerState);
            CurPlayerState.Init(param);
            CurPlayerState.Start();
        }

        // Sent after Die has started, so listeners already see the controller in Die.
        if (playerState == PlayerState.Die)
            Notify.broadcast((ushort)NotifyID.PlayerDead, this);
    }
    public void LogTest()
    {
        Debug.LogError("11");
    }
    /// <summary>
    /// Counts revive immunity down by frame time and clears the rim highlight once it reaches zero;
    /// Revive's 3 seconds last about 180 frames at 60 fps. The current state updates before the
    /// components in the same frame.
    /// </summary>
    private void Update()
    {
        if (ImmuneForRevive > 0)
        {
            ImmuneForRevive -= Time.deltaTime;
            if (ImmuneForRevive <= 0)
            {
                SetImmuneState(0);
            }
        }
        BehaviourRd = UnityEngine.Random.Range(0, 101);
        if (CurPlayerState != null)
            CurPlayerState.Update();
        // These calls are not null-checked, so Init must have run before the first Update.
        AnimatorComp.OnUpdate();
        JointComp.OnUpdate();
        BalanceComp.OnUpdate();
    }
    /// <summary>
    /// Physics step for the animator and joints, followed by the stuck check for AI players.
    /// </summary>
    private void FixedUpdate()
    {
        AnimatorComp?.OnFixedUpdate();
        JointComp?.OnFixedUpdate();

        LoseControlCheck();
    }
    /// <summary>
    /// 发挥角色逻辑
    /// </summary>
    public void OnDamage(PlayerCtrl atker = null, float power = 0, int damage = 0)
    {
        bool crit =  atker!=null && RandomTool.Range(0, 1000) < atker.Critical;
        if(crit)
            damage += atker.CritDamage;
        //引导暂时不会受到伤害
        if (GameModeManager.IsGuide && IsRole) {
            damage = 0;
        }
        // Only hits with an attacker are blocked, so damage with a null attacker, such as from the
        // stuck check, still lands during immunity.
        if(ImmuneForRevive>0 && atker!=null)
        {
            damage = 0;
        }
        if (atker != null)
            LastAtker = atker;
        HP = Mathf.Max(0, HP - damage);

        if (HP == 0)
        {
            SetBalanceState(PlayerState.Die);
        }
        else
        {
            // Balance is processed only while the player is alive, so a killing hit skips the
            // ragdoll and the stun task.
            BalanceComp.Calcutate(power);
            if (BalanceComp.Power == 0)
            {
                JointComp.ActivateRagdoll(JointComp.DriveOff);
                if (atker != null && atker.IsRole)
                {
                    MgrTask.Record(MgrTask.TaskType.Stun, null, 1);
                }
            }
        }
        // The damage-number event uses the final damage, so a hit reduced to zero above shows no
        // number.
        if (damage != 0)
            Notify.broadcast((ushort)NotifyID.PlayerDamage, atker, damage, crit);//伤害跳字 
        
        // Sent whenever power is positive, even if this hit killed the player.
        if (power > 0)
            Notify.broadcast((ushort)NotifyID.PlayerStun, this);//眩晕顶礼物
    }
    /// <summary>
    /// Picks the hit sound by type: 1 is a head butt, 2 a jump kick, 3 a generic attack in Normal
    /// play mode, and any other value a punch.
    /// </summary>
    public void PlayerAttackClip(int i=0)
    {
        if(i==1)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_HeadButt", MgrMusic.PlayType.Single, 1f);
        }
        else if(i==2)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_JumpKickOnHit", MgrMusic.PlayType.Single, 1f);
        }
        else if(i==3)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_Attack", MgrMusic.PlayType.Normal, 1f);
        }
        else
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_PunchOnHit", MgrMusic.PlayType.Single, 1f);
        }
    }
    /// <summary>
    /// Takes the Splash prefab from the pool when GamePool exists and otherwise loads it through
    /// Addressables; both paths finish in OnSplashLoaded.
    /// </summary>
    public void ShowSplash()
    {
        if(GamePool.Ins)
            GamePool.Ins.GetGO("Splash", OnSplashLoaded, GamePool.PoolType.Prefab);
        else
            AddressableLoader.Load<GameObject>("Splash", OnSplashLoaded);
    }

    /// <summary>
    /// Parents the splash to the mouth transform and copies its position and rotation so the splash
    /// follows the head.
    /// </summary>
    void OnSplashLoaded(GameObject splash) {
        splash.transform.parent = JointComp.MouthTrans;
        splash.transform.position = JointComp.MouthTrans.position;
        splash.transform.rotation = JointComp.MouthTrans.rotation;
    }
    /// <summary>
    /// Only a player lying down can be grabbed.
    /// </summary>
    public bool CanBeCatch()
    {
        return State == PlayerState.LieDown;
    }

    /// <summary>
    /// Fills Renderers from the children when the array is empty. On low-end devices every skinned
    /// renderer gets the single low material whatever the type. Otherwise type 0 keeps the current
    /// materials, and any other type gives each skinned renderer its own random pick from
    /// RoleMaterial.
    /// </summary>
    public void SetRoleMaterial(int type)
    {
        if (Renderers.Length == 0)
        {
            Renderers = gameObject.GetComponentsInChildren<Renderer>();
        }
        if (SingletonManager.Ins.IsLowDevice)
        {
            foreach (Renderer renderer in Renderers)
            {
                if (renderer != null && renderer is SkinnedMeshRenderer)
                {
                    renderer.material = SingletonManager.Ins.LowMaterial_Role;
                }
            }
        }
        else
        {
            if (type == 0)
                return;
            foreach (Renderer renderer in Renderers)
            {
                if (renderer != null && renderer is SkinnedMeshRenderer)
                {
                    renderer.material = SingletonManager.Ins.RoleMaterial[UnityEngine.Random.Range(0, SingletonManager.Ins.RoleMaterial.Length)];
                }
            }
        }
    }

    /// <summary>
    /// Anchor for the stuck check; it moves only after the body has travelled at least 0.1 away
    /// from it.
    /// </summary>
    Vector3 lastPosition;
    float loseControlTime = 0f;
    /// <summary>
    /// Kills a non-role player outside the guide once its body has stayed within 0.1 of the anchor
    /// for more than 20 seconds of physics time. Small moves do not reset the anchor, so slow drift
    /// counts as stuck until the total offset reaches 0.1. Damage equal to HP with a null attacker
    /// gets past revive immunity and ends in Die.
    /// </summary>
    private void LoseControlCheck() { 
        if(IsRole || GameModeManager.IsGuide) { return; }
        Vector3 pos = JointComp.COMP.position;
        if(Vector3.Distance(pos, lastPosition) < 0.1f) {
            loseControlTime += Time.fixedDeltaTime;
            if(loseControlTime > 20f) {
                OnDamage(null, 0, HP);
            }
        }
        else {
            lastPosition = pos;
            loseControlTime = 0f;
        }
    }

    /// <summary>
    /// Equips the first usable id in Weapons and removes it from the list. Ids with no item data
    /// are removed and the next one is tried recursively, so one call equips at most one weapon.
    /// Runs on the PlayerAttachWeapon notification registered in Init.
    /// </summary>
    public void AttachWeapon() {
        if(Weapons == null || Weapons.Count == 0) { return; }

        ItemData data = RefItemList.Instance.Get(Weapons[0]);
        Weapons.RemoveAt(0);
        if(data == null) {
            AttachWeapon();
            return;
        }
        GamePool.Ins.GetGO(data.Model, (GameObject wpon) => {
            if (SingletonManager.Ins.IsLowDevice)
            {
                MeshRenderer[] mrl = wpon.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer r in mrl)
                {
                    r.material = SingletonManager.Ins.LowMaterial_Role;
                }
            }
            WponLogicBase wpl = wpon.GetComponent<WponLogicBase>();
            if (wpl != null) {
                // Damage comes from the first attribute and HitCount from FixedAttr, both set
                // before Equip attaches the weapon to this player.
                wpl.Damage = data.Attrs[0].Val;
                wpl.HitCount = data.FixedAttr;
                wpl.Equip(this);
            }
        }, GamePool.PoolType.Weapon);
    }

    /// <summary>
    /// Restores HP and balance power, moves the root and returns to Balance. Root velocity is
    /// zeroed after the state's Start, and then 3 seconds of immunity begin with the rim highlight.
    /// </summary>
    public void Revive(Vector3 pos) {
        HP = TotalHP;
        BalanceComp.Power = BalanceComp.TotalPower;
        Trans.position = pos;
        SetBalanceState(PlayerState.Balance);
        JointComp.Root.Rigid.velocity = Vector3.zero;
        SetImmuneState(3f);
    }
    /// <summary>
    /// Seconds of revive immunity left; while it is above zero, OnDamage ignores damage from
    /// attackers and Update counts it down.
    /// </summary>
    protected float ImmuneForRevive = 0f;
    /// <summary>
    /// A positive time gives a yellow rim with _RimMin 0.3, and zero restores white with 1. Reading
    /// renderer.material gives each renderer its own material instance.
    /// </summary>
    protected void SetImmuneState(float time)
    {
        ImmuneForRevive = time;
        foreach (Renderer renderer in Renderers)
        {
            if (renderer is SkinnedMeshRenderer)
            {
                renderer.material.SetColor("_RimColor", time>0?Color.yellow : Color.white);
                renderer.material.SetFloat("_RimMin", time > 0 ? 0.3f : 1f);
            }
            
        }
    }
}

/// <summary>
/// Balance (body) state of a fighter; PlayerCtrl.SetBalanceState maps each to its state object.
/// </summary>
public enum PlayerState
{
    None = 0,
    Balance,
    WaitStart,
    Weak,
    LieDown,
    BeCatching,
    BalanceButBeCatching,
    ThrowInAir,
    SwimBalance,
    Climb,
    Die,
    Dying,
    Catching,
    ThrowEnemy,
    JumpKick,
    FastRun,
    HeavyPunch,
    HitFly,
    StandUp,
    Equip,

    // Older names of the standing, walking state, which is Balance: fighters punch (hand damage
    // in Idle, AI punching in Normal), pick up weapons (IDLE) and charge a sprint (OnStep) there.
    Normal = Balance,
    Idle = Balance,
    IDLE = Balance,
    OnStep = Balance,
}

/// <summary>
/// Fight-side state names compared with PlayerCtrl.State.
/// </summary>
public static class StateFight
{
    /// <summary>
    /// A fighter standing and able to act.
    /// </summary>
    public const PlayerState Alive = PlayerState.Balance;
}

public enum AnimatorLayer
{
    Upper,
    Lower,
}

/// <summary>
/// Ragdoll joints in the order of JointsComponent's joint list; Wpon is the held weapon.
/// </summary>
public enum JointName
{
    Root,
    Body,
    Head,
    UpperArm_R,
    LowerArm_R,
    UpperArm_L,
    LowerArm_L,
    UpperLeg_R,
    LowerLeg_R,
    UpperLeg_L,
    LowerLeg_L,
    Foot_R,
    Foot_L,
    Hand_R,
    Hand_L,
    Wpon,
}

/// <summary>
/// How a weapon is held and swung.
/// </summary>
public enum EquipAnim
{
    SingleHand_Pan,
    TwoHands,
    SingleHand_Finger,
    Ranged,
}

public enum WponState
{
    Droped,
    Taking,
    Equiped,
}

/// <summary>
/// Kind of fight; Score is the normal match, the other two are the tutorials.
/// </summary>
public enum GameModeType
{
    Score,
    Guide,
    GuideWpon,
}

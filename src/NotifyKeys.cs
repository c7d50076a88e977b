// Keys of the per-fighter EventNotifyBase<ushort> table (PlayerCtrl.Notify). The holders name
// one event from different sides (state, animation, weapon, UI), so a sender's key and its
// listener's key share a value, with the same handler shape; different events get different
// values. Keys written as bare numbers in src: 0 (GameModeBase.Notify: mode start), 103 (punch or
// catch started), 9 (= NotifyTag.WponCountChange) and 106 (= NotifyTag.AnimStop).

/// <summary>
/// Balance-state events.
/// </summary>
public static class NotifyType
{
    public const ushort EquipCheck = 200;               // AI: main weapon attack
    public const ushort EquipCheck2 = 201;              // AI: second weapon attack
    public const ushort HeavyPunch = 202;               // HeavyPunchState throws a punch
    public const ushort HeavyPunchStart = 203;          // heavy-punch animation ended
    public const ushort EVENT_JUMP_KICKING = 204;       // jump-kick animation ended
    public const ushort EVENT_JUMPKICKDATA = 205;       // Vector3: jump-kick direction
}

/// <summary>
/// Animation-state names of the same events.
/// </summary>
public static class EventKey
{
    public const ushort MoveJoy = NotifyType.HeavyPunch;
    public const ushort ChangeAttackType = NotifyType.HeavyPunchStart;
    public const ushort KickCollEnd = NotifyType.EVENT_JUMP_KICKING;
    public const ushort ChangeVelDir = NotifyType.EVENT_JUMPKICKDATA;
}

/// <summary>
/// Weapon-attack animation events.
/// </summary>
public static class NotifyTag
{
    public const ushort WponCountChange = 9;            // the weapon hit or fired once
    public const ushort AnimStop = 106;                 // stop the attack swing
}

namespace GameScript
{
    /// <summary>
    /// Events that PlayerCtrl sends and receives.
    /// </summary>
    public enum NotifyID : ushort
    {
        PlayerState = 300,                              // PlayerState: new balance state
        PlayerDead = 301,                               // PlayerCtrl: the fighter who died
        PlayerDamage = 302,                             // PlayerCtrl attacker, int damage, bool crit
        PlayerStun = 303,                               // PlayerCtrl: the fighter hit with power
        PlayerAttachWeapon = 304,                       // take the next weapon from Weapons
        PlayerRefreshAI = 305,                          // the AI picks its behaviour again
    }
}

/// <summary>
/// UI (HP bar, console) names of fighter events.
/// </summary>
public enum PlayerNotifyID : ushort
{
    OnPlayerState = GameScript.NotifyID.PlayerState,
    OnDamage = GameScript.NotifyID.PlayerDamage,
    OnPowerChange = 400,                                // PlayerCtrl: balance power changed
    OnBreak = 401,                                      // float value, float max: struggle bar
    OnChangeWeapon = 402,                               // int: hits of the new weapon, 0 = none
    OnWeaponTimeChanged = 403,                          // float: share of weapon hits left
}

/// <summary>
/// Game-mode names of fighter events.
/// </summary>
public enum FightEvent : ushort
{
    OnPlayerDeath = GameScript.NotifyID.PlayerDead,
    OnBeHurt = GameScript.NotifyID.PlayerDamage,
}

/// <summary>
/// BalanceComponent's names of the UI events.
/// </summary>
public static class FightMsgID
{
    public const ushort UI_UpdatePower = (ushort)PlayerNotifyID.OnPowerChange;
    public const ushort UI_UpdateStruggle = (ushort)PlayerNotifyID.OnBreak;
}

/// <summary>
/// Weapon-logic names of the events.
/// </summary>
public static class EventID
{
    public const ushort WuqiJishu = (ushort)PlayerNotifyID.OnChangeWeapon;
    public const ushort WuqiShengyu = (ushort)PlayerNotifyID.OnWeaponTimeChanged;
    public const ushort PlayGHit = NotifyTag.WponCountChange;
    public const ushort DropWpon = NotifyTag.AnimStop;
}

public static class EventParam
{
    public const ushort MoveToHit = NotifyTag.WponCountChange;
}

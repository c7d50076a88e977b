/*
 * Game-wide settings asset. It holds fixed constants for energy, upgrades, player count and the
 * first combat scene, plus inspector-edited unlock ranks, drop rates, daily bonuses and tuning
 * values, all reached through a lazily loaded static Instance.
 */
using UnityEngine;

[System.Serializable]
public class RankUnLock
{
    public int Rank;
    public int Level;
}

[System.Serializable]
public class RankDrop
{
    [Tooltip("普通品质掉率")]
    public int Quality1;
    [Tooltip("普通品质掉率")]
    public int Quality2;
    [Tooltip("普通品质掉率")]
    public int Quality3;
    [Tooltip("普通品质掉率")]
    public int Quality4;
    public int Quality5;
}

public class GlobalSetting : ScriptableObject
{
    protected static GlobalSetting instance;

    [Header("渠道(上报TapDB)")] public string Channel = "default";
    [Header("体力上限")] public const int Energy_Max = 30;
    [Header("体力恢复时间")] public const int Energy_RecoverSec = 360;
    [Header("免费体力次数")] public const int Energy_AdDailyCount = 10;
    [Header("免费体力恢复时间")] public const int Energy_AdRecoverSec = 360;
    [Header("突破等级约数")] public const int ImproveEachLevel = 40;
    [Header("免费升级约数")] public const int AdUpgradeEachLevel = 10;
    [Header("免费升级时间")] public const int AdUpgradeWaitSec = 3600;
    [Header("装备换算经验")] public const int EquipToExpBase = 100;
    [Header("游戏人数上限")] public const int PlayerCount = 8;
    [Header("第一场战斗场景")] public const string FristCombat = "T14";
    [Header("商店解锁")] public RankUnLock ShopUnlock;
    [Header("角色解锁")] public RankUnLock RoleUnlock;
    [Header("天赋解锁")] public RankUnLock RelicUnlock;
    [Header("属性计算曲线")] public AnimationCurve AttrCurve;
    [Header("重击缓动")] public bool OpenHitFeedBack;
    [Header("结算奖励")] public RankDrop[] DropReward;
    [Header("签到奖励")] public string[] DailyBonus = new string[7];
    [Header("必定出现试用武器")] public bool AdsWeapon;
    [Header("连胜难度系数")] public float WinningStreakFactor = 1.05f;

    [Header("最小扔人力XZ")] public int MinThrowForceXZ;
    [Header("最小扔人力Y")] public int MinThrowForceY;

    public static GlobalSetting Instance
    {
        get
        {
            if (null == instance)
            {
                // Loaded from Resources at "ScriptableObjectData/global" on first access and
                // cached. If the asset is missing or is not a GlobalSetting, the result is null
                // and the load is tried again on the next access.
                instance = Resources.Load("ScriptableObjectData/global") as GlobalSetting;
            }
            return instance;
        }
    }
}

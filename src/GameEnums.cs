/// <summary>
/// Item table types. Weapon is slot 0 and gear follows from 1 (Helmet), so gear slot i is
/// Helmet + i; Weapon..Helmet must stay contiguous.
/// </summary>
public enum ItemType
{
    Weapon = 0,
    Helmet = 1,
    // Types 0 to 5 are equipment (DailyShopGoods' equipment pool), so the others come after them.
    Item = 6,
    Chest = 7,
}

/// <summary>
/// Attribute ids of PlayerBag.Attr. RoleData fixes Attack 1, Vitality 3 and Health 6; text ids are
/// 1300 + id (name) and 1350 + id (description), so ids stay below 50.
/// </summary>
public enum AttrType
{
    Attack = 1,
    AttackPer = 2,
    Vitality = 3,
    VitalityPer = 4,
    Weight = 5,
    Health = 6,
    HealthPer = 7,
    Technic = 8,
    Headbutt = 9,
    JumpKick = 10,
    HeadbuttPer = 11,
    JumpKickPer = 12,
    Throw = 13,
    ThrowPer = 14,
    Critical = 15,
    CritDamage = 16,
    Move = 17,
    MovePer = 18,
    Resist = 19,
    ResistPer = 20,
    Swim = 21,
    SwimPer = 22,
    GoldPer = 23,
}

/// <summary>
/// Reward-video placements. None means no ad is set up and none is shown; NULL is a placement
/// that has no name of its own.
/// </summary>
public enum ADType
{
    None = 0,
    NULL,
    Ads_Shop_FreeItem,
    Ads_Shop_FreeDiamond,
    Ads_Shop_FreeGold,
    Ads_Shop_FreeChestSilver,
    Ads_Shop_FreeChestGold,
    Ads_Shop_FreeChestGlory,
    Ads_Shop_DoubleReward,
    Ads_Common_DailyBonus,
    Ads_Common_OfflineReward,
    Ads_Common_DailyTask,
    Ads_Common_Energy,
    Ads_Combat_DoubleReward,
    Ads_Combat_Revive,
    Ads_Combat_Trial,
    Ads_Combat_UpgradeChest,
    Ads_RankReward,
    Ads_RefreshWeapon,
    Ads_Role_LevelUp,
    Ads_Train_LevelUp,
    Ads_DaliyShop_Buy,
    Ads_DaliyShop_Refresh,
    Ads_GetAllBuff,
    Ads_Idle_Award,
    Ads_Idle_Deliver,
}

/// <summary>
/// Fitness machines; random orders draw from 1..5 and 7, so Fixed (6) gets orders only from
/// decorations.
/// </summary>
public enum FitnessType
{
    SandBag = 1,
    Treadmill = 2,
    VendingMachine = 3,
    Drink = 4,
    Barbell = 5,
    Fixed = 6,
    Saunter = 7,
}

/// <summary>
/// A currency's value is its id in reward strings ("2_50" is 50 gems, "6_12" 12 skin coins); Gold
/// and Diamond are 1 and 2, as daily shop prices are drawn from that range.
/// </summary>
public enum RewardType
{
    Gold = 1,
    Diamond = 2,
    Item = 3,
    Exp = 4,
    Chest = 5,
    SkinCoin = 6,
    Energy = 7,
}

/// <summary>
/// Analytics events, reported by name.
/// </summary>
public enum ReportType
{
    Init_Game,
    Ads_Play,
    Ads_Finish,
    Ads_TypeCount,
    Data_Tutorial,
    Data_PlayerLevel,
    Data_CombatCompleted,
    Shop_DiamondToGold,
}

/// <summary>
/// Language table ids named in code (block 5200..5217).
/// </summary>
public enum LanguageId
{
    Rank_LevelUp = 5200,
    Main_RankFace10,
    Main_RankFace11,
    Main_RankRankTitle,
    Main_RankRankTitle2,
    Main_RankRankTitle3,
    Main_RankRankTitle4,
    Main_RankRankTitle5,
    Main_RankRankTitle6,
    Main_RankRankTitle8,
    Main_RankRankTitle9,
    Main_RankRwd6,
    Main_RankRwd7,
    Main_Ranking_No_Top10,
    Main_RetrnCancel,
    Main_RetrnDes,
    Main_RetrnOK,
    Main_TaskConfirmbtn1,
}

/// <summary>
/// Idle-system texts of the language table: IdleSystem_NN is id 5100 + NN.
/// </summary>
public enum Txt
{
    IdleSystem_01 = 5101,
    IdleSystem_02 = 5102,
    IdleSystem_03 = 5103,
    IdleSystem_04 = 5104,
    IdleSystem_05 = 5105,
    IdleSystem_06 = 5106,
    IdleSystem_07 = 5107,
    IdleSystem_08 = 5108,
    IdleSystem_09 = 5109,
    IdleSystem_10 = 5110,
    IdleSystem_11 = 5111,
    IdleSystem_12 = 5112,
    IdleSystem_13 = 5113,
    IdleSystem_14 = 5114,
    IdleSystem_21 = 5121,
    IdleSystem_22 = 5122,
    IdleSystem_50 = 5150,
    IdleSystem_51 = 5151,
}

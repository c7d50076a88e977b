using System;
using UnityEngine;

/// <summary>
/// One row of the IdleTraining table; Lv1..Lv3 hold per-level cost strings and Finds holds an
/// unlock condition string.
/// </summary>
[Serializable]
public class IdleTrainingData
{
    public int Id;
    public string Icon;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public string Finds;
    public string Lv1;
    public string Lv2;
    public string Lv3;

    /// <summary>
    /// "Chinese" and "Chinese2" both use the Chinese column; every other language falls back to the
    /// enUS column.
    /// </summary>
    public string Name_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Name;
            }else {
                return Name_enUS;
            }
        }
    }

    public string Desc_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Desc;
            } else {
                return Desc_enUS;
            }
        }
    }

    /// <summary>
    /// Any level other than 1 or 2, including 0 and negatives, reads Lv3, so callers must clamp to
    /// MaxLv first.
    /// </summary>
    public IdleTrainingInfo GetInfo(int lv) {
        string data = string.Empty;
        switch (lv) {
            case 1:
                data = Lv1;
                break;
            case 2:
                data = Lv2;
                break;
            default:
                data = Lv3;
                break;
        }
        // An empty level string yields an IdleTrainingInfo with all fields zero and no
        // LevelCondition.
        return new IdleTrainingInfo(data);
    }

    /// <summary>
    /// Derived from which level strings are filled, checked from the top down; a row with only Lv1
    /// and Lv3 still reports 3.
    /// </summary>
    public int MaxLv {
        get {
            if (!string.IsNullOrEmpty(Lv3)) {
                return 3;
            }else if (!string.IsNullOrEmpty(Lv2)) {
                return 2;
            }else {
                return 1;
            }
        }
    }

    protected IdleConditionInfo _finds;
    public IdleConditionInfo GetFinds() {
        // With a non-empty Finds the cache is rebuilt on every call, so each call returns a new
        // instance; it is reused only when Finds is empty.
        if (_finds == null || !string.IsNullOrEmpty(Finds)) {
            _finds = new IdleConditionInfo(Finds);
        }
        return _finds;
    }
}

public class RefIdleTrainingList : BaseRefDataSingleton<RefIdleTrainingList, IdleTrainingData> {
    public override string AssetPath { get { return "IdleTraining"; } }

    public IdleTrainingData Get(int Id) {
        for (int i = 0, cnt = refList.Count; i < cnt; i++) {
            if (refList[i].Id == Id) {
                return refList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Expects "prefix_id", for example "Training_5" maps to Id 5; a string without '_' or with a
    /// non-numeric second part throws.
    /// </summary>
    public IdleTrainingData Get(string cond) {
        var str = cond.Split('_')[1];
        return Get(int.Parse(str));
    }
}



/// <summary>
/// Default is one shared static instance, so changes to its fields affect every user of it.
/// </summary>
public class IdleConsumeInfo {
    public int PlayTime;
    public int PayCoins;
    public static IdleConsumeInfo Default = new IdleConsumeInfo {PayCoins = 20, PlayTime = 10};
}

public class IdleTrainingInfo : IdleConsumeInfo {
    public long LevelUpCoins;
    public IdleConditionInfo LevelCondition;

    public IdleTrainingInfo() {
    }

    /// <summary>
    /// Format "PlayTime_PayCoins_LevelUpCoins_cond_value", for example "10_20_500_x_3"; unparsable
    /// parts become 0.
    /// </summary>
    public IdleTrainingInfo(string str) {
        if (string.IsNullOrEmpty(str)) return;
        var values = str.Split('_');
        if (values.Length > 0) {
            int.TryParse(values[0], out PlayTime);
        }
        if (values.Length > 1) {
            int.TryParse(values[1], out PayCoins);
        }
        if (values.Length > 2) {
            long.TryParse(values[2], out LevelUpCoins);
        }
        // The condition is set only when both parts 3 and 4 are present; four parts leave it null.
        if (values.Length > 4) {
            LevelCondition = new IdleConditionInfo(values[3],values[4]);
        }
    }

}

[Serializable]
public class IdleTutorialMissionData
{
    public int Id;
    public int Order;
    public string Action;
    public string Type;
    public int Value;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public string Awards;

    public string Name_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Name;
            }else {
                return Name_enUS;
            }
        }
    }

    public string Desc_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Desc;
            } else {
                return Desc_enUS;
            }
        }
    }

    /// <summary>
    /// 新手引导任务条件类型
    /// </summary>
    public enum ActionConditionType
    {
        Nil = 0,    // none

        /// <summary> 完成日常任务 </summary>
        CompleteDailyMission = 2001,
        /// <summary> 累计金币收益 </summary>
        EarnGold = 2002,
        /// <summary> 累计核能碎片收益 </summary>
        EarnVip = 2003,
        /// <summary> 接待顾客 </summary>
        ReceivingCustomer = 2004,
        /// <summary> 累计大厅点位金币收益 </summary>
        EarnHallPlaceAwardGold = 2005,
        /// <summary> 售卖咖啡豆 </summary>
        SoldCoffee = 2006,
        /// <summary> 实施品牌宣传 </summary>
        Publicity = 2007,
        /// <summary> 人才招聘 </summary>
        Expatriates = 2008,
        /// <summary> 累计包厢收益 </summary>
        EarnPrivateRoom = 2009,
        /// <summary> 员工培训 </summary>
        Train = 2010,
        /// <summary> 赛事 前三 </summary>
        Competition = 2011,
        /// <summary> 赛事 冠军 </summary>
        GetChampion = 2012,
        /// <summary> 售卖餐位 </summary>
        SoldFoodcourt = 2013,
        /// <summary> 大乱斗 收集头像 </summary>
        GetGoodse = 2014,
        /// <summary> 硬件游戏 累计游玩 </summary>
        PlayHardwareGame = 2016,
        /// <summary> 采购硬件设备 </summary>
        PurchaseHardware = 2017,
        /// <summary> 解锁电竞项目 </summary>
        UnlockESports = 2019,
        /// <summary> 采购电竞场地 </summary>
        PurchaseESportsArea = 2020,
        /// <summary> 采购队员 </summary>
        PurchaseTeamMember = 2022,
        /// <summary> 购买装修 </summary>
        PurchaseDec = 2023,
        /// <summary> 购买游戏 </summary>
        PurchaseGame = 2024,
        /// <summary> 购买员工 </summary>
        PurchaseStaff = 2025,
        /// <summary> 领取包厢金币 </summary>
        EarnVipGold = 2026,
        /// <summary> 赛事 累计加冕 </summary>
        GetVipGameTop = 2027,
        /// <summary> 超级拳皇 二合一机台累计加冕 </summary>
        GetVipGame1002Top = 2028,
        /// <summary> 3D枪战 二合一机台累计加冕 </summary>
        GetVipGame1003Top = 2029,
        /// <summary> 解锁中秋VIP包厢 </summary>
        UnlockVIPRoom = 2030,
        /// <summary> 赛事 中秋VIP包厢累计加冕 </summary>
        PlayVIPGame = 2031,
        /// <summary> 采购中秋月饼 </summary>
        BuyAllMidAutumn = 2032,
        /// <summary> 采购克款 </summary>
        BuyAllCthulhu = 2033,
        /// <summary> 累计包厢金币领取达到5W </summary>
        GetVipGameTop5 = 2034,
        
        /// <summary> 任意单机竞技场通关 </summary>
        LadderComplete_Any = 200,
        /// <summary> 竞技封神榜达到某段位 </summary>
        LadderRankGreater = 210,

        /// <summary> 解锁首家公司 </summary>
        OpenFlagship = 3001,
        /// <summary> 任命店长数量 </summary>
        ShopMgrNum = 3002,
        /// <summary> 击败城都分店 </summary>
        SubbranchPK = 3003,
        /// <summary> 升级城都分店 </summary>
        SubbranchLvUpFloor = 3004,
        /// <summary> 领取公司每日钻石 </summary>
        DayGetDiamond = 3005,
        /// <summary> 在城都分店开设1号店 </summary>
        BuyChengDuStoreFront = 3006,
        /// <summary> 击败城都1号店 </summary>
        BuyChengDuEnemyStore = 3007,
        /// <summary> 击败负债经营</summary>
        PKDebrisEnemyStore = 3008,
        /// <summary> 升级任意店长等级达到1级或1级以上 </summary>
        LvUpShopMgr = 3009,
        /// <summary> 招募店长 </summary>
        InviteShopMgr = 3010,

        /// <summary> 战力 </summary>
        Fight = 4000,
        /// <summary> 段位 </summary>
        Rank = 4001,
        /// <summary> 总战力 </summary>
        Power = 4002,
        /// <summary> 每日奖励 钻石 </summary>
        PlaceAward = 4003,
    }

}

public class RefIdleTutorialMissionList : BaseRefDataSingleton<RefIdleTutorialMissionList, IdleTutorialMissionData> {
    public override string AssetPath { get { return "IdleTutorialMission"; } }

    public IdleTutorialMissionData Get(int Id) {
        for (int i = 0, cnt = refList.Count; i < cnt; i++) {
            if (refList[i].Id == Id) {
                return refList[i];
            }
        }
        return null;
    }

    protected override void OnLoaded() {
        base.OnLoaded();
        // Sorting by Order at load lets GetNext step to the following entry by list index.
        refList.Sort((x,y)=>x.Order.CompareTo(y.Order));
    }

    /// <summary>
    /// Returns the next Order, or -order when given the last entry. For an unknown order FindIndex
    /// returns -1, so this gives the first entry's Order.
    /// </summary>
    public int GetNext(int order) {
        var index = refList.FindIndex(i=>i.Order == order);
        if(index == refList.Count -1) {
            return -order;
        }else if(index < refList.Count) {
            return refList[index + 1].Order;
        }
        return 0;
    }

    public IdleTutorialMissionData GetByOrder(int order) {
        return refList.Find(i=>i.Order == order);
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// One row of the IdleDecorate table. Finds and Unlocks are "type#value" conditions, BuyConsumes
/// and Affects hold '|'-separated "type#num" entries, BuyAwards one such entry (a row without it is
/// in use from the start), and Consume is "PlayTime_PayCoins" for a visitor using it.
/// </summary>
[Serializable]
public class IdleDecorateData
{
    public int Id;
    public string DecType;
    public string Icon;
    public string Prefab;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public string Finds;
    public string Unlocks;
    public string BuyConsumes;
    public string BuyAwards;
    public string Affects;
    public string Consume;
    public int DeliverSecond;
    public int VideoFixCoin;

    public enum DecorateType
    {
        Counter,
        Desk1,
        PC1,
        Desk2,
        PC2,
        Desk3,
        PC3,
        Snacks,
        Drinks,
        Aircon,
        Desk4,
        PC4,
        Desk5,
        PC5,
        Desk6,
        PC6,
        Coffeebar,
        Foodcourt,
        Plants,
        Speaker,
        Wifi,
        Entrance,
        Sign,
        Ground,
        Carpet,
        Wall,
    }

    public enum AffectType
    {
        placeAward,
        placeAwardLimit,
    }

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

    public IdleConditionInfo GetFinds() {
        return new IdleConditionInfo(Finds);
    }

    public IdleConditionInfo GetUnlocks() {
        return new IdleConditionInfo(Unlocks);
    }

    public IdleCurrencyInfo[] GetBuyConsumes() {
        if (string.IsNullOrEmpty(BuyConsumes)) {
            return new IdleCurrencyInfo[0];
        }
        return Array.ConvertAll(BuyConsumes.Split('|'), s => new IdleCurrencyInfo(s));
    }

    /// <summary>
    /// Null when the row has no buy award.
    /// </summary>
    public IdleCurrencyInfo GetBuyAwards() {
        return string.IsNullOrEmpty(BuyAwards) ? null : new IdleCurrencyInfo(BuyAwards);
    }

    public List<IdleAffectInfo> GetAffects() {
        var affects = new List<IdleAffectInfo>();
        if (!string.IsNullOrEmpty(Affects)) {
            foreach (var s in Affects.Split('|')) {
                affects.Add(new IdleAffectInfo(s));
            }
        }
        return affects;
    }
}

public class RefIdleDecorateList : BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData> {
    public override string AssetPath { get { return "IdleDecorate"; } }

    public IdleDecorateData Get(int Id) {
        for (int i = 0, cnt = refList.Count; i < cnt; i++) {
            if (refList[i].Id == Id) {
                return refList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Expects "DecType_id", for example "Counter_1" maps to Id 1.
    /// </summary>
    public IdleDecorateData Get(string cond) {
        return Get(int.Parse(cond.Split('_')[1]));
    }

    public List<IdleDecorateData> GetData(string decType) {
        return refList.FindAll(i => i.DecType == decType);
    }

    public string GetDecorateName(string cond) {
        return Get(cond)?.Name_Local;
    }

    /// <summary>
    /// A row without Consume serves visitors at IdleConsumeInfo.Default.
    /// </summary>
    public IdleConsumeInfo GetConsumeInfo(IdleData.Decorate dec) {
        var data = Get(dec.Id);
        if (data == null || string.IsNullOrEmpty(data.Consume)) {
            return IdleConsumeInfo.Default;
        }
        // IdleTrainingInfo reads the leading "PlayTime_PayCoins" parts.
        return new IdleTrainingInfo(data.Consume);
    }
}

public interface IIdleInfo
{
}

/// <summary>
/// One "type#value" entry of IdleDecorateData.Affects, e.g. "placeAward#10".
/// </summary>
public class IdleAffectInfo : IIdleInfo
{
    public IdleDecorateData.AffectType Type;
    public long Value;

    public int TypeLangId
    {
        get
        {
            return Type == IdleDecorateData.AffectType.placeAward ? 2416 : 2417;
        }
    }

    public IdleAffectInfo(string str)
    {
        var datas = str.Split('#');
        Enum.TryParse<IdleDecorateData.AffectType>(datas[0], out Type);
        if (datas.Length > 1)
            long.TryParse(datas[1], out Value);
    }
}

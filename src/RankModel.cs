/*
 * Describes ranks from the "Rank" table, each with ten per-level reward strings and a percent. On
 * load, RefRankList copies each row's Percent into a static array in list order, records the last
 * row's ID, and collects every reward of type Item into specialRewards together with its rank and
 * level. Rank names are looked up by ID, and an unknown ID gives an empty string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RankData
{
    public int ID;
    public string Name;
    public string Name_enUS;
    public string LvReward_1;
    public string LvReward_2;
    public string LvReward_3;
    public string LvReward_4;
    public string LvReward_5;
    public string LvReward_6;
    public string LvReward_7;
    public string LvReward_8;
    public string LvReward_9;
    public string LvReward_10;
    public float Percent;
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

    /// <summary>
    /// Levels 1 to 10 map to the matching reward column, and each call builds a new RewardData; any
    /// other level returns null.
    /// </summary>
    public RewardData GetReward(int lv) {
        switch (lv) {
            case 1:
                return new RewardData(LvReward_1);
            case 2:
                return new RewardData(LvReward_2);
            case 3:
                return new RewardData(LvReward_3);
            case 4:
                return new RewardData(LvReward_4);
            case 5:
                return new RewardData(LvReward_5);
            case 6:
                return new RewardData(LvReward_6);
            case 7:
                return new RewardData(LvReward_7);
            case 8:
                return new RewardData(LvReward_8);
            case 9:
                return new RewardData(LvReward_9);
            case 10:
                return new RewardData(LvReward_10);
            default:
                return null;
        }
    }
}

public class RefRankList : BaseRefDataSingleton<RefRankList, RankData>
{
    public override string AssetPath { get { return "Rank"; } }

    public RankData Get(int ID)
    {
        for (int i = 0, cnt = refList.Count; i < cnt; i++)
        {
            if (refList[i].ID == ID)
            {
                return refList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// OnLoaded fills this with one entry per row, so rankPercent[i] belongs to the i-th loaded
    /// row, not to rank ID i.
    /// </summary>
    public static float[] rankPercent;
    public static int LastRankId { get; private set; }
    public class SpecialReward
    {
        public int Rank;
        public int Level;
        public RewardData Data;
    }
    public List<SpecialReward> specialRewards = new List<SpecialReward>();
    protected override void OnLoaded()
    {
        base.OnLoaded();
        rankPercent = new float[refList.Count];
        for (int i = 0; i < refList.Count; i++) {
            var rd = refList[i];
            TryParseReward(rd.ID, 1, rd.LvReward_1);
            TryParseReward(rd.ID, 2, rd.LvReward_2);
            TryParseReward(rd.ID, 3, rd.LvReward_3);
            TryParseReward(rd.ID, 4, rd.LvReward_4);
            TryParseReward(rd.ID, 5, rd.LvReward_5);
            TryParseReward(rd.ID, 6, rd.LvReward_6);
            TryParseReward(rd.ID, 7, rd.LvReward_7);
            TryParseReward(rd.ID, 8, rd.LvReward_8);
            TryParseReward(rd.ID, 9, rd.LvReward_9);
            TryParseReward(rd.ID, 10, rd.LvReward_10);
            rankPercent[i] = rd.Percent;
        }
        // Holds the ID of the row loaded last, which is the highest rank only when the table lists
        // ranks in order.
        LastRankId = refList[refList.Count - 1].ID;
    }

    /// <summary>
    /// Parses every reward string but keeps only those whose RewardType is Item; other reward types
    /// never reach specialRewards.
    /// </summary>
    private void TryParseReward(int rank, int level, string reward) {
        var rd = new RewardData(reward);
        if (rd.RewardType == RewardType.Item) {
            specialRewards.Add(new SpecialReward { Data = rd, Rank = rank, Level = level });
        }
    }

    public string GetRankName(int rank) {
        var data = Get(rank);
        if (data == null) {
            return string.Empty;
        }
        return data.Name_Local;
    }
}

/*
 * Tracks competitive rank as Rank, Level (1–10) and Star (0–5), plus TopRankStar stars earned past
 * the last rank. CalcRankStar applies a match result and then updates a simulated leaderboard
 * place, FakeRanking, which starts from totalPlayer. It also sets a default name on first load and
 * keeps lists of unlocked and claimed rank reward ids.
 */
using System.Collections.Generic;
using Vellavel;
using UnityEngine;

public class PlayerRank : BasePrefData<PlayerRank>
{
    public const int LevelMax = 10;
    public const int StarMax = 5;

    public string Name;

    public int Rank = 1;
    public int Level = 1;
    public int Star;
    public int TopRankStar;

    public int FakeRanking;

    public List<int> Reward = new List<int>();
    public List<int> UnLock = new List<int>();
    public List<string> AdsReward = new List<string>();

    protected int totalPlayer = 438645;

    protected override void OnLoad()
    {
        base.OnLoad();
        if (string.IsNullOrEmpty(Name))
        {
            // The number is formatted with at least four digits.
            Name = "Player" + RandomTool.Range(0, 65535).ToString("D4");
            Save();
        }
        EventReportManager.Ins.ReportMelravan("melravan_game_login", new KeyValuePair<string, object>("username", Name));
    }

    public string RankName
    {
        get
        {
            if (TopRankStar > 0)
            {
                // Past the last rank, the name shows TopRankStar instead of the level.
                var rankData = BaseRefDataSingleton<RefRankList, RankData>.Instance.Get(RefRankList.LastRankId);
                return rankData.Name_Local + TopRankStar;
            }
            return BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(Rank) + Level;
        }
    }

    public int RankIndex
    {
        get
        {
            return GetRankIndex(Rank, Level);
        }
    }

    public void CalcRankStar(int star = 3)
    {
        if (star > 0)
        {
            // Stars above StarMax carry one level: Star 4 plus 3 gives Star 2 and Level + 1. Level
            // 11 wraps to Level 1 of the next rank.
            Star += star;
            if (Star > StarMax)
            {
                Star -= StarMax;
                Level++;
                if (Level > LevelMax)
                {
                    Level = 1;
                    Rank++;
                }
                // Past the last rank, the player is held at its top and the stars are added to
                // TopRankStar. Star stays at StarMax, so every later gain goes there.
                if (Rank > RefRankList.LastRankId)
                {
                    Rank = RefRankList.LastRankId;
                    Level = LevelMax;
                    Star = StarMax;
                    TopRankStar = Mathf.Max(0, TopRankStar + star);
                }
                SingletonManager.Ins.TryUnlock(Rank, Level);
            }
        }
        else
        {
            // A loss cannot take Star below 0 or lower the level. A value of 0 leaves Star as it
            // is.
            Star = Mathf.Clamp(Star + star, 0, Star);
        }
        CalcRankingIndex(star > 0);
        Save();
    }

    public bool GetReward(int id)
    {
        if (Reward.Contains(id))
            return false;
        Reward.Add(id);
        Save();
        return true;
    }

    public bool IsRecvReward(int id)
    {
        if (Reward.Contains(id))
            return true;
        return false;
    }

    public static int GetRankIndex(int rank, int level)
    {
        // Zero-based: rank 2, level 3 gives 12.
        return (rank - 1) * LevelMax + level - 1;
    }


    public void SetName(string name)
    {
        Name = name;
        Save();
    }

    public bool RankUnLock(int id)
    {
        if (UnLock.Contains(id))
            return false;
        UnLock.Add(id);
        Save();
        return true;
    }

    public int GetRankingIndex()
    {
        // 0 means never computed, so the ranking starts at totalPlayer.
        if (FakeRanking == 0)
        {
            FakeRanking = totalPlayer;
        }
        if (TopRankStar > 0)
        {
            var record = BasePrefData<RankingData>.Instance.GetRecord();
            record.Sort((x, y) => { return y.RankStar.CompareTo(x.RankStar); });

            for (int i = 0; i < record.Count; i++)
            {
                // Records are sorted by RankStar from high to low. The result is one plus the
                // index of the first record that this player beats strictly.
                if (TopRankStar > record[i].RankStar)
                {
                    return i + 1;
                }
            }

            var per = totalPlayer * 0.01f;
            // Otherwise the ranking is estimated from 1% of totalPlayer, scaled by how far short
            // this player is of the top record. It never goes below 21. Against a top record of
            // 200, TopRankStar 100 gives 4386.45 × 0.5 ≈ 2193.
            return Mathf.Max(21, Mathf.RoundToInt(per * (1 - ((float)TopRankStar / record[0].RankStar))));
        }
        return FakeRanking;
    }

    void CalcRankingIndex(bool up)
    {
        // At the top rank, GetRankingIndex works from records instead.
        if (TopRankStar > 0) return;
        float nextRankPercent = 0;
        for (int i = Rank; i < RefRankList.rankPercent.Length; i++)
        {
            nextRankPercent += RefRankList.rankPercent[i];
        }
        var d = (totalPlayer * RefRankList.rankPercent[Rank - 1]) / 50;
        var d1 = d * (LevelMax - Level) * StarMax;
        var d2 = d * (StarMax - Star);
        var d3 = d1 + d2;
        // The base is the players in all higher ranks, plus d for each missing star: d1 covers the
        // levels left in this rank and d2 the stars left in this level.
        var v = totalPlayer * nextRankPercent;
        v += d3;
        if (up)
        {
            v -= RandomTool.Range(0, d);
            // After a win, random jitter lowers the ranking, and it is capped at the old value so
            // a win never worsens it. After a loss or no change, the jitter raises it.
            v = Mathf.Min(Mathf.FloorToInt(v), FakeRanking);
        }
        else
        {
            v += RandomTool.Range(0, d);
        }
        FakeRanking = Mathf.CeilToInt(v);
    }

    public bool CanRecvReward()
    {
        // A reward can be claimed while more rank rewards are unlocked than claimed.
        return UnLock.Count > Reward.Count;
    }
}

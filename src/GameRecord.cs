/*
 * Stores the win streak and the best attribute-sum score, saving on each change.
 * WinningStreakFactor raises the global factor to the power streak−1. With a factor of 1.1, a
 * streak of 3 gives 1.21 and a streak of 1 gives 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameRecord : BasePrefData<GameRecord>
{
    /// <summary>
    /// 获胜连击
    /// </summary>
    public int WinningStreak;
    /// <summary>
    /// 分数
    /// </summary>
    public int Score;
    /// <summary>
    /// 连击的数值加成因子
    /// </summary>
    public float WinningStreakFactor => Mathf.Pow(GlobalSetting.Instance.WinningStreakFactor, WinningStreak - 1);
    protected override void OnLoad()
    {
        base.OnLoad();
    }


    public void AddWin()
    {
        this.WinningStreak++;
        Save();
    }

    public void AddLose()
    {
        // Not clamped, so losses can push the streak below zero.
        WinningStreak--;
        Save();
    }

    public void ResetStreak()
    {
        WinningStreak = 0;
        Save();
    }

    public void CheckPlayerData(IList<PlayerBag.Attr> attrs)
    {
        var sum = 0;
        foreach (var attr in attrs)
        {
            sum += attr.Val;
        }

        // A new best sum also resets the streak, and ResetStreak saves.
        if (sum > this.Score)
        {
            this.Score = sum;
            this.ResetStreak();
        }
    }
}

/*
 * Holds the player's account, currency, level, energy, tutorial step and games-played count, and
 * calls Save after each change. SetDefault fills a new profile. OnLoad replaces null big-number
 * fields with 0 and moves any old long Gold balance into InfiniteGold.
 */
using Vellavel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerData : BasePrefData<PlayerData>
{
    /// <summary>
    /// Gold balance as an InfiniteNumber. OnLoad moves a nonzero legacy Gold into it.
    /// </summary>
    public InfiniteNumber InfiniteGold;
    public InfiniteNumber InfiniteExp;

    public int SkinCoin;

    public const int OfflineMinSec = 600;
    public const int OfflineMaxSec = 86400;                     // 离线最长收益24H

    // 玩家数据
    public string Uid;                                          // 账号
    public long RegisterDate;                                   // 创建角色时间
    public long LoginDate;
    public int LoginNum;
    public long LastOnlineTime;

    // 金钱
    public long Gold;
    public int Diamond;

    // 等级 
    public int Level;                                           // 等级
    public int Exp;                                             // 经验值

    public int Energy;                                             // 体力
    public long EnergyCounter;          // 体力恢复时间
    public int Energy_AdCount;                 // 广告次数
    public long EnergyAdCounter;                // 广告时间

    // 引导步数
    public int HandGuideLevel;

    // 游戏场数
    public int GameCount;

    // 玩法解锁
    public bool IsShopUnLock { get { return GameCount >= 3; } }
    // 登陆奖励解锁
    public bool IsUnLockDailyBonus { get { return GameCount >= 2; } }
    // 新功能
    public List<int> DoubleRecv = new List<int>();

    /// <summary>
    /// 设置默认值
    /// </summary>
    public void SetDefault()
    {
        // 玩家数据
        Uid = CommonFunction.GetDeviceUniqueId();

        Diamond = 0;

        // A new profile starts with 1000 gold.
        InfiniteGold = (InfiniteNumber)1000;

        Level = 1;
        RegisterDate = CommonFunction.GetLongTime(DateTime.Now);
        LoginDate = 0;
        LoginNum = 0;

        GameSettings.SystemLanguage = CommonFunction.GetDeviceLanguage();

        // The first offline span is measured from registration.
        LastOnlineTime = RegisterDate;

        Save();
    }

    /// <summary>
    /// 设置离线时间
    /// </summary>
    /// <param name="time"></param>
    public void SetOnLineTime(long time)
    {
        // Older times are ignored, so LastOnlineTime never moves backward.
        if (time < LastOnlineTime)
            return;
        LastOnlineTime = time;
        Save();
    }

    public void SetGuideStep(int valule, string desc)
    {
        HandGuideLevel = valule;
        Save();
        // The tutorial step is reported only when GetDays between now and RegisterDate is 0. The
        // guide event below is sent on every call.
        if (CommonFunction.GetDays(CommonFunction.GetLongTime(DateTime.Now), RegisterDate) == 0)
        {
            EventReportManager.Ins.Report(ReportType.Data_Tutorial, valule);
        }
        EventReportManager.Ins.ReportMelravan("melravan_game_guide", new KeyValuePair<string, object>("guideid", valule), new KeyValuePair<string, object>("guidedesc", desc));
    }

    public void AddGameCount()
    {
        GameCount++;
        Save();
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Fields that load as null are set to 0 so the later comparisons work.
        if (InfiniteGold == (InfiniteNumber)(string)null)
            InfiniteGold = 0;
        if (InfiniteExp == (InfiniteNumber)(string)null)
            InfiniteExp = 0;

        // The legacy balance is moved only while InfiniteGold is still 0. Gold is then zeroed and
        // saved, so this runs once. A legacy -500 becomes 500.
        if (Gold != 0 && InfiniteGold == 0)
        {
            InfiniteGold = Math.Abs(Gold);
            Gold = 0;
            Save();
        }
    }

    // 升级
    public void Upgrade()
    {
        Level++;
        Save();
    }

    public InfiniteNumber GetUpgradeCost(int upgradeCost = 0)
    {
        return (InfiniteNumber)1;
    }
}

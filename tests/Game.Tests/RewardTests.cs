/*
 * Tests the reward windows opened directly on a lobby started through ShopTests.Boot, sometimes
 * with ads enabled so that ad buttons complete after a couple of steps. Each test opens a window
 * through its singleton, then claims normally, by ad, or twice. It checks the shown amounts, the
 * gold, diamonds and experience on PlayerData, and whether the window closes.
 */
using System;
using Player;
using Xunit;

public class RewardTests
{
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    static PlayerData Player => BasePrefData<PlayerData>.Instance;

    /// <summary>
    /// Reuses ShopTests' visibility check so that both test classes treat hidden windows the same
    /// way.
    /// </summary>
    static bool Shown(string path) => ShopTests.Shown(path);

    [Fact]
    public void OfflineRewardIsClaimedOrTripledByAd()
    {
        const string W = "MgrMainUI/wndOfflineRewardMono/";
        ShopTests.Boot(ads: true);
        // 7200 offline seconds show as two hours and are expected to pay 200 gold.
        WndOfflineReward.Instance.Open(7200);
        Assert.Equal("离线时长：02:00:00", TestGame.Text(W + "txtCountdown"));
        Assert.Equal("200", TestGame.Text(W + "txtReward"));
        // The claim button is hidden at first and appears only after about 1.5 seconds, which is
        // why the wait comes before the click.
        Assert.False(Shown(W + "btnRecv"));
        Host.Wait(1.5f);
        Host.Click(W + "btnRecv");
        Assert.Equal(1200, Player.InfiniteGold.Value);
        Assert.False(Shown(W));

        // An ad claim for 3600 seconds triples the base of 100 to 300, raising gold from 1200 to
        // 1500.
        WndOfflineReward.Instance.Open(3600);
        Host.Click(W + "btnAdsRecv");
        Host.Step(2);
        Assert.Equal(1500, Player.InfiniteGold.Value);
        Assert.False(Shown(W));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void OnlineRewardAccruesAndItsAdClaimsCapAtThreeADay()
    {
        const string W = "MgrMainUI/wndOnlineRewardMono/";
        // Moving the last online time an hour back lets one hour of income, 296, accrue before the
        // window opens.
        ShopTests.Boot(ads: true, prepare: () => { Player.LastOnlineTime = CommonFunction.GetNowLongTime() - 3600; Player.Save(); });
        WndOnlineReward.Instance.OnOpen();
        Host.Wait(1);
        Assert.Equal("296/h", TestGame.Text(W + "goIncome/txtIncome"));
        Assert.Equal("296", TestGame.Text(W + "txtReward"));
        // Four ad clicks are made, but only three pay, each 444, that is 296 × 1.5; the fourth
        // shows the daily-limit hint.
        for (int i = 0; i < 4; i++)
        {
            Host.Click(W + "btnAdsRecv");
            Host.Step(2);
        }
        Assert.Equal("今日次数已达上限", TestGame.Text(Hint));
        Assert.Equal("剩余次数0/3", TestGame.Text(W + "txtResidual"));
        Assert.Equal(1000 + 3 * 444, Player.InfiniteGold.Value);
        Host.Click(W + "btnRecv");
        // A normal claim adds about 296 more to 2332, and the range of one allows for income
        // earned during the test.
        Assert.InRange(Player.InfiniteGold.Value, 2628, 2629);
        Assert.False(Shown(W));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyBonusSignsInOnceADayAndDoublesByAd()
    {
        const string W = "MgrMainUI/wndDailyBonusMono/";
        ShopTests.Boot(ads: true);
        WndDailyBonus.Instance.OnOpen();
        Assert.Equal("第7天", TestGame.Text(W + "goGrid/day7/txtTitle"));
        Assert.True(Shown(W + "goGrid/day1/goRecv"));
        // Day 1 pays 500 gold, taking 1000 to 1500, and counts one login.
        Host.Click(W + "btnRecv");
        Assert.Equal((1500.0, 1), (Player.InfiniteGold.Value, Player.LoginNum));
        Assert.False(Shown(W));

        WndDailyBonus.Instance.OnOpen();
        Assert.False(Shown(W + "btnRecv"));
        Assert.True(Shown(W + "goGrid/day1/goWatchAds"));
        // On reopening the same day, the day-1 slot offers an ad that pays the same 500 again,
        // raising gold to 2000.
        Host.Click(W + "goGrid/day1/goRecved");
        Host.Step(2);
        Assert.Equal(2000, Player.InfiniteGold.Value);
        Assert.True(Shown(W + "goGrid/day1/goClaimed"));
        Host.Click(W + "btnClose");

        // The next day: day 2's diamonds, doubled by ad.
        Player.LoginDate = CommonFunction.GetIntTime(DateTime.Now.AddDays(-1));
        WndDailyBonus.Instance.OnOpen();
        Host.Click(W + "btnAdsRecv");
        Host.Step(2);
        // Diamonds reach 520, 20 over the 500 that ShopTests.Boot leaves, and DoubleRecv records
        // days 0 and 1 as doubled.
        Assert.Equal((520, 2), (Player.Diamond, Player.LoginNum));
        Assert.Equal(new[] { 0, 1 }, Player.DoubleRecv);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyGiftGrantsDiamondsShardsAndExpByAd()
    {
        const string W = "MgrMainUI/wndDailyGiftMono/";
        ShopTests.Boot(ads: true);
        WndDailyGift.Instance.OnOpen();
        Host.Click(W + "adsDiamond/goBtnAdOpen");
        Host.Step(2);
        // The ad diamond amount varies, so any of three totals is accepted.
        Assert.Contains(Player.Diamond, new[] { 505, 510, 520 });
        Host.Click(W + "adsRole/goBtnAdOpen");
        Host.Step(2);
        // The role ad puts one item in the bag and shows the chest reward window.
        Assert.Equal(1, BasePrefData<PlayerBag>.Instance.Data[0].Num);
        Assert.True(Shown("MgrMainUI/wndChestRewardMono/goRewardItem"));
        Host.Click(W + "adsExp/goBtnAdOpen");
        Host.Step(2);
        Assert.InRange(Player.InfiniteExp.Value, 3, 5);
        // One exp ad uses one of three daily tries.
        Assert.Equal("剩余次数2/3", TestGame.Text(W + "adsExp/txtResidual"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MonthCardRewardPaysItsDiamondsAndCallsBack()
    {
        const string W = "MgrMainUI/wndMonthCardRewardMono/";
        ShopTests.Boot();
        int called = 0;
        // 30 diamonds on top of a base of 500 give 530, and the callback runs once when confirmed.
        WndMonthCardReward.Instance.Open(30, () => called++);
        Assert.Equal("30", TestGame.Text(W + "rewardMono2/txtNum"));
        Assert.False(Shown(W + "rewardMono1"));
        Host.Click(W + "btnConfirm");
        Assert.Equal((530, 1), (Player.Diamond, called));
        Assert.False(Shown(W));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void UnlockPromptGrantsItsRewardOnlyOnceTheRankIsReached()
    {
        const string W = "MgrMainUI/wndUnLockPromptMono/";
        // Rank level 3 meets the first unlock prompt's requirement.
        ShopTests.Boot(prepare: () => { BasePrefData<PlayerRank>.Instance.Level = 3; BasePrefData<PlayerRank>.Instance.Save(); });
        WndUnLockPrompt.Instance.OnOpen();
        Assert.Equal("x500", TestGame.Text(W + "rewardMono/txtNum"));
        Host.Click(W + "btnConfirm");
        Assert.Equal(1500, Player.InfiniteGold.Value);
        Assert.Contains(1, BasePrefData<PlayerRank>.Instance.UnLock);
        Assert.False(Shown(W));

        // Reopening shows the next reward, 800, still locked, so the confirm button is hidden.
        WndUnLockPrompt.Instance.OnOpen();
        Assert.False(Shown(W + "btnConfirm"));
        Assert.True(Shown(W + "goLockStatus"));
        Assert.Equal("x800", TestGame.Text(W + "rewardMono/txtNum"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ReturnGameConfirmAndWaitingOverlayOpenAndClose()
    {
        ShopTests.Boot();
        WndReturnGame.Instance.OnOpen();
        Assert.Equal("要返回游戏吗？", TestGame.Text("MgrMainUI/wndReturnGameMono/DescTxt"));
        Host.Click("MgrMainUI/wndReturnGameMono/BtnCancel");
        Assert.False(Shown("MgrMainUI/wndReturnGameMono"));
        WndWaitting.Instance.OnOpen();
        Assert.True(Shown("MgrMainUI/wndWaittingMono"));
        // The waiting overlay is expected to be moved to the last sibling, which Unity UI draws
        // above the other windows.
        Assert.Equal(MgrMainUI.Ins.transform.childCount - 1, MgrMainUI.Ins.wndWaittingMono.transform.GetSiblingIndex());
        WndWaitting.Instance.OnClose();
        Assert.False(Shown("MgrMainUI/wndWaittingMono"));
        TestGame.AssertNoErrors();
    }
}

/*
 * Drives idle mode through the game's own UI paths and data calls, then checks gold, VIP, mission
 * state and the gym scene. Each test boots the game in idle mode, either from a fresh save or from
 * a JSON idle save written to PlayerPrefs before loading, and works through the shared IdleData
 * instance. Delivery and placement income read the device's clock, so tests that need time to pass
 * either seed LastAwardTick in the past or use RealWait. Ads are off unless a test sets
 * TestAdsAvailable, so ad buttons give nothing unless it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;
using Mission = IdleTutorialMissionData.ActionConditionType;

/// <summary>
/// Idle mode: the idle tab, the placement income, decorations and trainings, the idle missions and the gym.
/// A fresh idle save holds 300 gold, the front desk (10 a minute, cap 600) and the drinks bar (5 a minute) in use.
/// </summary>
public class IdleTests
{
    const string Tab = "MgrMainUI/scrollPanel/gridPanel/WndSimpleIdleMono/";
    const string Ui = "MgrMainUI/idle/";
    const string Sys = Ui + "WndIdleSystemMono/";
    const string Details = Ui + "WndIdleItemDetailsMono/";
    const string Award = Ui + "WndIdleAwardMono/";
    const string Tutorial = Ui + "WndIdleTutorialMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    static IdleData Data => BasePrefData<IdleData>.Instance;
    /// <summary>
    /// The clock in seconds: a tick of Now - 90 is ninety seconds ago and 86400 is a day, and
    /// delivery times compare against it.
    /// </summary>
    static long Now => CommonFunction.GetNowLongTime();
    static long Gold => (long)Data.Gold;
    static bool Shown(string path) => Host.Find(path).activeInHierarchy;
    static string Lang(int id, params object[] args) => BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(id, args);

    /// <summary>Starts in idle mode with the saved idle data (JSON) if given, and runs until the gym is furnished.</summary>
    static void Boot(string idleData = null)
    {
        // The JSON goes under the "IdleData" key before loading, so fields it leaves out keep the
        // fresh save's values; without it the fresh save is used.
        TestGame.Boot(idle: true, prepare: idleData == null ? null : () => PlayerPrefs.SetString("IdleData", idleData));
        // Five frames let the gym scene place the models of the decorations in use before any
        // assertion.
        Host.Step(5);
    }

    // The system window's cards: a decoration type's row (Counter, Desk1: the sandbag, PC1: the barbell…), a training.
    static string Decoration(int row) => Sys + "loopView/content/Item0(Clone)[" + row + "]/listView/content/Item0(Clone)/";
    static string Training(int index) => Sys + "loopView/content/Item1(Clone)[" + index + "]/";
    /// <summary>
    /// These are row indices in the window, not decoration ids: the barbell row 2 is id 2
    /// (GetDecorate(2)), while the sandbag is bought as id 3.
    /// </summary>
    const int Counter = 0, SandBag = 1, Barbell = 2;

    /// <summary>Runs the game at about real speed: delivery and income read the device's clock.</summary>
    static void RealWait(double seconds)
    {
        // Each pass runs two frames and then sleeps 33 ms, so game time and device time move on
        // together.
        DateTime until = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < until)
        {
            Host.Step(2);
            Thread.Sleep(33);
        }
    }

    [Fact]
    public void TheIdleTabShowsTheGymViewGoldVipAndBadges()
    {
        Boot();
        // In idle mode the idle tab takes the train tab's place.
        Assert.Null(Host.Find("MgrMainUI/scrollPanel/gridPanel/wndTrainMono"));
        var camera = Host.Find("FitnessCamera").GetComponent<Camera>();
        // The tab shows the gym through the fitness camera's render texture.
        Assert.Same(camera.targetTexture, Host.Find(Tab + "imgRender").GetComponent<UnityEngine.UI.RawImage>().texture);
        Assert.Equal(10f, camera.orthographicSize);
        Assert.Equal("300", TestGame.Text(Tab + "txtGood"));
        Assert.Equal("0", TestGame.Text(Tab + "txtVip"));
        Assert.False(Shown(Tab + "goAward"));
        Assert.True(Shown(Tab + "btnTutorial/goTutorialNew"));

        // 300 + 1200 = 1500, which the tab shortens to "1.5K".
        Data.ProcessingCurrency(true, new IdleCurrencyInfo("goods_gold#1200"), new IdleCurrencyInfo("goods_vip#2"));
        // Recording the barbell purchase (PC1_2) completes the first mission, so the badge turns
        // from new to claimable.
        Data.MissionRecord(Mission.PurchaseDec, "PC1_2");
        Assert.Equal("1.5K", TestGame.Text(Tab + "txtGood"));
        Assert.Equal("2", TestGame.Text(Tab + "txtVip"));
        Assert.True(Shown(Tab + "btnTutorial/goTutorialRecv"));
        Assert.False(Shown(Tab + "btnTutorial/goTutorialNew"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void WithoutIdleModeTheTrainTabStaysAndNoGymLoads()
    {
        TestGame.Boot();
        Host.Step(5);
        Assert.True(Shown("MgrMainUI/scrollPanel/gridPanel/wndTrainMono"));
        Assert.Null(Host.Find(Tab));
        Assert.Null(Host.Find("FitnessManager"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void PlacementIncomeIsClaimedOnceOrTwiceByAWatchedAd()
    {
        Boot("{\"LastAwardTick\": " + (Now - 90) + "}");
        // 90 seconds at 15 a minute (front desk 10 + drinks bar 5) gives 22.5, shown as 22.
        Assert.Equal(22, Data.PlaceAward);
        Assert.Equal("22", TestGame.Text(Tab + "goAward/txtAwardNum"));

        Host.Click(Tab + "goAward");
        Assert.Equal("22", TestGame.Text(Award + "txtNum"));
        // The tips show the rate per minute (15) and the cap (600).
        Assert.Equal(Lang(2444, 15), TestGame.Text(Award + "txtAwardTip1"));
        Assert.Equal(Lang(2445, 600), TestGame.Text(Award + "txtAwardTip2"));
        // With no ad available the ad button gives nothing: the award and the 300 gold stay as
        // they are.
        Host.Click(Award + "btnAdRecv");
        Host.Step(10);
        Assert.Equal(22, Data.PlaceAward);
        Assert.Equal(300, Gold);

        Host.Click(Award + "btnRecv");
        // The plain claim adds the 22 once (300 + 22 = 322) and empties the award, which hides the
        // window and the tab's award button.
        Assert.Equal(322, Gold);
        Assert.Equal(0, Data.PlaceAward);
        Assert.False(Shown(Ui + "WndIdleAwardMono"));
        Assert.False(Shown(Tab + "goAward"));
        Assert.Equal("322", TestGame.Text(Tab + "txtGood"));
        TestGame.AssertNoErrors();

        // A watched ad doubles it.
        Boot("{\"LastAwardTick\": " + (Now - 90) + "}");
        // With ads available the ad completes within the wait, and the claim doubles: 300 + 2 × 22
        // = 344.
        FenvaDex.Union.LightGameSDK.TestAdsAvailable = true;
        Host.Click(Tab + "goAward");
        Host.Click(Award + "btnAdRecv");
        Host.Wait(5);
        Assert.Equal(344, Gold);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void IncomeStartsAfterAMinuteAwayAndStopsAtItsCap()
    {
        Boot("{\"LastAwardTick\": " + (Now - 30) + "}");
        // Thirty seconds away gives nothing yet, so the award button stays hidden.
        Assert.Equal(0, Data.PlaceAward);
        Assert.False(Shown(Tab + "goAward"));

        Boot("{\"LastAwardTick\": " + (Now - 86400) + "}");
        // A day away would be 21600 at 15 a minute, but the award stops at the cap of 600.
        Assert.Equal(600, Data.PlaceAward);
        // Booting moves the award tick to the present, so the next income counts from the boot.
        Assert.InRange(Data.LastAwardTick, Now - 2, Now);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheSystemWindowListsDecorationsAndTrainings()
    {
        Boot();
        Host.Click(Tab + "btnSystem");
        // The window holds one row for each DecorateType value.
        Assert.Equal(Enum.GetValues(typeof(IdleDecorateData.DecorateType)).Length, Host.Find(Sys + "loopView/content").transform.childCount);
        Assert.True(Shown(Decoration(Counter) + "goUsed"));
        Assert.Equal("200", TestGame.Text(Decoration(Barbell) + "goPrice/txtPrice"));
        // The sandbag stays locked until VIP 1; clicking it shows the VIP hint and opens no
        // details.
        Assert.True(Shown(Decoration(SandBag) + "goLock"));
        Host.Click(Decoration(SandBag));
        Assert.Equal(Lang(2420, "1"), TestGame.Text(Hint));
        Assert.False(Shown(Ui + "WndIdleItemDetailsMono"));

        // The two toggles form a group, so turning on trainings turns off decorations.
        Host.Toggle(Sys + "toggleTrain");
        Assert.False(Host.Find(Sys + "toggleDecorate").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.Equal(Lang(5104), TestGame.Text(Training(0) + "txtStatus"));
        Assert.Equal("100", TestGame.Text(Training(1) + "goPrice/txtPrice"));

        Host.Toggle(Sys + "toggleDecorate");
        Host.Click(Decoration(Counter));
        Assert.Equal("前台", TestGame.Text(Details + "txtName"));
        Assert.True(Shown(Details + "goUsed"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ADecorationIsBoughtThenDeliveredAfterItsTimeThenUsedInTheGym()
    {
        Boot();
        Host.Click(Tab + "btnSystem");
        Host.Click(Decoration(Barbell));
        Assert.Equal("200", TestGame.Text(Details + "goBuy/txtConsume"));
        Assert.False(Shown(Details + "goBuy/goDeficit"));

        // Buying charges the 200 price (300 → 100), raises VIP to 1 and starts a delivery of two
        // to three seconds.
        Host.Click(Details + "goBuy/btnBuy");
        IdleData.Decorate barbell = Data.GetDecorate(2);
        Assert.Equal(IdleData.DecState.Deliver, barbell.State);
        Assert.InRange(barbell.DeliverTime - Now, 2, 3);
        Assert.Equal((100, 1L), (Gold, Data.Vip));
        Assert.True(Shown(Details + "goDeliver"));
        // The countdown reads 0:02 or 0:03, depending on where the second falls when it is shown.
        Assert.Matches("^0:0[23]$", TestGame.Text(Details + "goDeliver/txtDeliverCountdown"));
        Assert.True(Shown(Decoration(Barbell) + "goDeliver"));
        // VIP 1 from the purchase unlocks the sandbag row.
        Assert.False(Shown(Decoration(SandBag) + "goLock"));

        // After two seconds the delivery is still running; after four it has landed, so the model
        // is bought but not yet placed.
        RealWait(2);
        Assert.Equal(IdleData.DecState.Deliver, barbell.State);
        RealWait(2);
        Assert.Equal(IdleData.DecState.HasBuy, barbell.State);
        Assert.True(Shown(Details + "btnUse"));
        Assert.Null(Host.Find("FitnessManager/Barbell/Model_Dec_Barbell"));

        // Only Use places the machine's model in the gym, a frame or two later.
        Host.Click(Details + "btnUse");
        Assert.Equal(IdleData.DecState.Using, barbell.State);
        Assert.True(Shown(Details + "goUsed"));
        Host.Step(2);
        Assert.NotNull(Host.Find("FitnessManager/Barbell/Model_Dec_Barbell"));

        // Refreshed again, the machine takes its model back from the pool and shows it.
        Messenger<int>.Broadcast("RefreshIdleScene", 2);
        Host.Step(2);
        Assert.True(Host.Find("FitnessManager/Barbell/Model_Dec_Barbell").gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void PurchasesWithoutEnoughGoldOrVipAreRefused()
    {
        Boot();
        // 300 − 250 leaves 50 gold, so the 200 barbell is short by 150.
        Data.ProcessingCurrency(false, new IdleCurrencyInfo("goods_gold#250"));
        Host.Click(Tab + "btnSystem");
        Host.Click(Decoration(Barbell));
        Assert.Equal(Lang(5113, "150"), TestGame.Text(Details + "goBuy/goDeficit/txtDeficit"));
        Assert.True(Shown(Details + "goBuy/btnFixDeficit"));
        Host.Click(Details + "goBuy/btnBuy");
        Assert.Equal(Lang(1010), TestGame.Text(Hint));
        // With no ad available the fix button buys nothing and gold stays at 50.
        Host.Click(Details + "goBuy/btnFixDeficit");
        Host.Step(10);
        Assert.Null(Data.GetDecorate(2));
        Assert.Equal(50, Gold);

        Host.Toggle(Sys + "toggleTrain");
        Host.Click(Training(0));
        // The first training is refused by VIP first (the same hint as the locked sandbag), then
        // by gold once VIP is 1; its level stays 1.
        Host.Click(Details + "goBuy/btnBuy");
        Assert.Equal(Lang(2420, "1"), TestGame.Text(Hint));
        Data.Vip = 1;
        Host.Click(Details + "goBuy/btnBuy");
        Assert.Equal(Lang(1010), TestGame.Text(Hint));
        Assert.Equal(1, Data.GetTraining(1).Level);
        Assert.Equal(50, Gold);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ATrainingMachineIsBoughtThenLevelledUpToItsTop()
    {
        Boot();
        Host.Click(Tab + "btnSystem");
        Host.Toggle(Sys + "toggleTrain");
        // Training card 1 is training id 2.
        Host.Click(Training(1));
        Assert.Equal(Lang(5110), TestGame.Text(Details + "goBuy/btnBuy/txtBuy"));
        Assert.Equal("100", TestGame.Text(Details + "goBuy/txtConsume"));

        Host.Click(Details + "goBuy/btnBuy");
        // The 100 purchase leaves 200 gold and sets level 1, and the next level costs 200.
        Assert.Equal((1, 200L), (Data.GetTraining(2).Level, Gold));
        Assert.Equal(Lang(5111), TestGame.Text(Details + "goBuy/btnBuy/txtBuy"));
        Assert.Equal("200", TestGame.Text(Details + "goBuy/txtConsume"));
        Assert.Equal(Lang(5121, "15(+5)"), TestGame.Text(Details + "gridCondition/WndItemInformationMono/txtDesc"));

        Host.Click(Details + "goBuy/btnBuy");
        // Level 2 is this machine's top: gold reaches 0 and the buy panel gives way to the
        // purchased mark.
        Assert.Equal((2, 0L), (Data.GetTraining(2).Level, Gold));
        Assert.True(Shown(Details + "goPurchased"));
        Assert.False(Shown(Details + "goBuy"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AMissionLeadsToItsTaskThenIsClaimedForItsAward()
    {
        Boot();
        Host.Click(Tab + "btnTutorial");
        Assert.Equal("1# 购买杠铃", TestGame.Text(Tutorial + "txtTitle"));
        Assert.Equal(Lang(5150, 0, 1), TestGame.Text(Tutorial + "txtProgress"));
        // Taking the mission opens the details of its item instead of the mission window.
        Host.Click(Tutorial + "btnRecv");
        Assert.False(Shown(Ui + "WndIdleTutorialMono"));
        Assert.Equal("杠铃", TestGame.Text(Details + "txtName"));

        Host.Click(Details + "goBuy/btnBuy");
        // Buying completes the mission at once, before delivery.
        Assert.True(Shown(Tab + "btnTutorial/goTutorialRecv"));
        // Delivered at once by a watched ad (so no delivery is left running after the test).
        FenvaDex.Union.LightGameSDK.TestAdsAvailable = true;
        Host.Click(Details + "goDeliver/btnAdDeliver");
        Host.Wait(5);
        Assert.True(Shown(Details + "btnUse"));

        Host.Click(Tab + "btnTutorial");
        Assert.Equal(Lang(5150, 1, 1), TestGame.Text(Tutorial + "txtProgress"));
        Assert.Equal(Lang(1014), TestGame.Text(Tutorial + "txtRecv"));
        Host.Click(Tutorial + "btnRecv");
        // The purchase left 100 gold and the award adds 100, and the next mission becomes current.
        Assert.Equal(200, Gold);
        Assert.Equal(2, Data.Tutorial.Id);
        Assert.True(Shown(Tab + "btnTutorial/goTutorialNew"));

        Host.Click(Tab + "btnTutorial");
        Assert.Equal("2# 参加比赛", TestGame.Text(Tutorial + "txtTitle"));
        Host.Click(Tutorial + "btnRecv");
        // The second mission leads to the battle tab, and the scroll panel needs frames to select
        // it.
        Host.Step(30);
        Assert.True(ScrollPanel.instance.GetBtnTransform("battle").selected);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MissionsCountFightsRankPowerPurchasesAndAwards()
    {
        Boot();
        Data.MissionAccept(2);
        // A rank record does not count toward the fight mission; a fight record completes it.
        Data.MissionRecord(Mission.Rank, "", 9);
        Assert.False(Data.Tutorial.IsComplete);
        Data.MissionRecord(Mission.Fight, "");
        Assert.True(Data.Tutorial.IsComplete);

        Data.MissionAccept(3);
        Assert.Equal(1, Data.Tutorial.Num);
        // Going one star past StarMax raises the rank, which completes mission 3.
        BasePrefData<PlayerRank>.Instance.CalcRankStar(PlayerRank.StarMax + 1);
        Assert.True(Data.Tutorial.IsComplete);

        Data.MissionAccept(4);
        Assert.False(Data.Tutorial.IsComplete);
        // A score of 5000 completes the power mission.
        Messenger<int>.Broadcast("RefreshPlayerScore", 5000);
        Assert.True(Data.Tutorial.IsComplete);

        Data.MissionAccept(5);
        Assert.False(Data.Tutorial.IsComplete);
        Data.BuyTraining(2);
        Assert.True(Data.Tutorial.IsComplete);

        Data.MissionAccept(6);
        Data.GetAward(1);
        Assert.True(Data.Tutorial.IsComplete);
        // Completing the last mission leaves its id negated (-6) and hides the tutorial button.
        Data.MissionComplete();
        Assert.Equal(-6, Data.Tutorial.Id);
        Assert.False(Shown(Tab + "btnTutorial"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheGymPlacesEquipmentAndServesItsVisitors()
    {
        // Every machine but the sandbag is in use.
        Boot("{\"Gold\": {\"Value\": 300}, \"Trainings\": [{\"Id\": 1, \"Level\": 1}], \"Decorates\": [" + string.Join(", ", new[] { 1, 2, 4, 5, 6 }.Select(id => "{\"Id\": " + id + ", \"State\": 5}")) + "]}");
        var gym = UnityEngine.Object.FindObjectOfType<FitnessManager>();
        Assert.NotNull(Host.Find("FitnessManager/Counter/Model_Dec_Counter"));
        Assert.NotNull(Host.Find("FitnessManager/Drinks/Model_Dec_Drinks"));
        Assert.Null(Host.Find("FitnessManager/SandBag/Model_Dec_SandBag"));
        Data.Vip = 1;
        // The sandbag (id 3) needs VIP 1; buying it here leaves 200 gold, the base of the income
        // check below.
        Assert.True(Data.BuyDecorate(3));
        Host.Step(2);
        Assert.NotNull(Host.Find("FitnessManager/SandBag/Model_Dec_SandBag"));

        // Ten orders of random kinds (debug key O): the visitors come in at the door, then stroll, queue, use and pay.
        UnityEngine.Random.InitState(10);
        Host.Key("O");
        Host.Step(5);
        var visitors = UnityEngine.Object.FindObjectsOfType<FitnessPlayer>().Where(p => p.name == "Fit_Donkey").ToArray();
        Assert.Equal(10, visitors.Length);
        // Every visitor starts within a metre of the door.
        Assert.All(visitors, v => Assert.InRange(Vector3.Distance(v.transform.position, gym.BornTrans.position), 0, 1));
        bool At(FitnessPlayer v, Transform t) => Vector3.Distance(v.transform.position, t.position) < 0.1f;

        var drinks = gym.DrinkOrderList.FitnessList[0].GetComponent<FitnessItem_Other>();
        var strollers = new HashSet<FitnessPlayer>();
        bool used = false, queued = false;
        var lines = new[] { gym.SandBagOrderList, gym.DumbbellOrderList, gym.DrinkOrderList, gym.TreadmillOrderList, gym.LokerRoomOrderList };
        // Over 600 frames the test records whether any visitor stood at a stroll point, sat at the
        // drinks with play time running, or stood first in a machine's queue.
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Step();
            strollers.UnionWith(visitors.Where(v => gym.SaunterPoints.Any(t => At(v, t))));
            used |= visitors.Any(v => v.PlayTime > 0 && drinks.SeatBackup.Any(t => At(v, t)));
            queued |= visitors.Any(v => lines.Any(q => At(v, q.WaitList[0])));
        }
        Assert.True(strollers.Count > 0 && used && queued);

        // Every visitor has left: those who used a machine paid as they left; a stroller pays nothing.
        Host.Wait(150);
        var left = visitors.Where(v => !v.gameObject.activeSelf).ToArray();
        Assert.Equal(visitors.Length, left.Length);
        Assert.NotEmpty(left.Except(strollers));
        // Each visitor who used a machine pays 10 on top of the 200 left after the sandbag, and
        // strollers add nothing.
        Assert.Equal(200 + 10 * left.Except(strollers).Count(), Gold);
        // Visitors who have left are back at the door.
        Assert.All(left, v => Assert.Equal(gym.BornTrans.position, v.transform.position));
        TestGame.AssertNoErrors();
    }
}

/*
 * Drives the train window's relic rows through the UI and checks saved relic state, currency and
 * shown text. Each test seeds a saved game with Boot, clicks buttons by hierarchy path, and
 * advances frames with Host.Step or Host.Wait before asserting. The tests cover rank-gated
 * unlocking, gold level-ups, the diamond breakthrough at level 10 and the diamond improve step at
 * level 40.
 */
using System.Linq;
using Player;
using Xunit;

public class TrainTests
{
    const string Train = "MgrMainUI/scrollPanel/gridPanel/wndTrainMono/";
    /// <summary>
    /// First is the original row, which holds relic 1. Second is its clone, which holds the next
    /// relic.
    /// </summary>
    const string First = Train + "scrollRect/content/itemTrain/";
    const string Second = Train + "scrollRect/content/itemTrain(Clone)/";
    const string Result = "MgrMainUI/wndUpgradeResultMono/";

    static PlayerData Player => BasePrefData<PlayerData>.Instance;
    static PlayerRelic.Info Relic(int id) => BasePrefData<PlayerRelic>.Instance.Get(id);

    /// <summary>A saved player with gold and diamonds, relic 1 at the level.</summary>
    static void Boot(int gold, int diamond, int level = 1)
    {
        // The prepare callback writes role, gold and relic 1 and saves each one, so the game boots
        // with relic 1 already unlocked at the given level.
        TestGame.Boot(prepare: () =>
        {
            RoleTests.Saved(diamond: diamond);
            Player.InfiniteGold = gold;
            Player.Save();
            BasePrefData<PlayerRelic>.Instance.Data.Add(new PlayerRelic.Info { Id = 1, Level = level });
            BasePrefData<PlayerRelic>.Instance.Save();
        });
    }

    static string TabRedDot()
    {
        // Single throws unless exactly one tab button has the Train key.
        var tab = Host.Find("MgrMainUI/scrollPanel/tranItemGrid").GetComponentsInChildren<ScrollButton>().Single(b => b.Data.ParamKey == "Train");
        // A hidden red dot returns an empty string, so tests compare with "" to mean no dot is
        // shown.
        return tab.imgRedDot.gameObject.activeSelf ? tab.txtRedDot.text : "";
    }

    [Fact]
    public void RelicsShowTheirLockAndUnlockByRank()
    {
        Boot(1000, 0);
        Assert.Equal("强壮", TestGame.Text(First + "txtTitle"));
        Assert.True(RoleTests.Shown(Second + "goLock"));
        Assert.Equal("青铜3解锁", TestGame.Text(Second + "goLock/txtLock"));
        Assert.False(RoleTests.Shown(Second + "btnUpgrade"));

        // After this first call relic 2 still doesn't exist. Only the second call, followed by
        // reopening the window and stepping one frame, shows the second row unlocked at Lv.1.
        SingletonManager.Ins.TryUnlock(1, 2);
        Assert.Null(Relic(2));
        SingletonManager.Ins.TryUnlock(1, 3);
        WndTrain.Instance.OnOpen();
        Host.Step(1);
        Assert.Equal("力量", TestGame.Text(Second + "txtTitle"));
        Assert.Equal("Lv.1", TestGame.Text(Second + "txtLevel"));
        Assert.False(RoleTests.Shown(Second + "goLock"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void LevelUpSpendsGoldAndNeedsIt()
    {
        // Starting with 150 gold and ending with 50 shows that the first level-up costs 100. The
        // remaining 50 is not enough for a second level-up, so the red dot clears.
        Boot(150, 0);
        string score = TestGame.Text(Train + "txtScore");
        Assert.Equal("↑", TabRedDot());
        Host.Click(First + "btnUpgrade");
        Host.Wait(1);
        Assert.Equal(2, Relic(1).Level);
        Assert.Equal(50, Player.InfiniteGold);
        Assert.Equal("生命 +15", TestGame.Text(First + "txtAttr"));
        Assert.NotEqual(score, TestGame.Text(Train + "txtScore"));
        Assert.Equal($"战力：<color=#FF69D3FF>{BasePrefData<PlayerRole>.Instance.GetPlayerAttr().GetScore()}</color>", TestGame.Text(Train + "txtScore"));
        Assert.Equal("", TabRedDot());

        // This click can't be afforded, so the level stays at 2 and the currency exchange window
        // opens.
        Host.Click(First + "btnUpgrade");
        Host.Step(1);
        Assert.Equal(2, Relic(1).Level);
        Assert.True(RoleTests.Shown("MgrMainUI/wndCurrencyExchangeMono"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TenthLevelBreaksThroughForFiftyDiamonds()
    {
        // 49 diamonds is one short of the shown cost of 50, so the first click only shows a hint
        // and the level stays at 10.
        Boot(1000, 49, 10);
        Assert.False(RoleTests.Shown(First + "btnUpgrade"));
        Assert.Equal("50", TestGame.Text(First + "goDiamondUpgrade/txtDiamondUpgradeCost"));
        Host.Click(First + "goDiamondUpgrade");
        Host.Step(1);
        Assert.Equal(10, Relic(1).Level);
        Assert.Equal("货币不足", TestGame.Text("MgrMainUI/wndNewHintMono/txtMessage"));

        // Exactly 50 diamonds is enough, so the breakthrough reaches level 11 with 0 diamonds
        // left.
        Player.Diamond = 50;
        Host.Click(First + "goDiamondUpgrade");
        Host.Step(1);
        Assert.Equal(11, Relic(1).Level);
        Assert.Equal(0, Player.Diamond);
        Assert.Equal("升级成功", TestGame.Text(Result + "txtTilte"));
        Assert.Equal("Lv.10", TestGame.Text(Result + "wndItemOld/txtLevel"));
        Assert.Equal("Lv.11", TestGame.Text(Result + "wndItemNew/txtLevel"));
        Assert.True(RoleTests.Shown(First + "btnUpgrade"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ImproveEveryFortyLevelsSpendsDiamonds()
    {
        // 25 diamonds minus the shown improve cost of 10 leaves 15.
        Boot(1000, 25, 40);
        Assert.Equal("10", TestGame.Text(First + "btnImprove/goImprove/txtImproveCost"));
        Host.Click(First + "btnImprove");
        Host.Step(1);
        Assert.Equal(2, Relic(1).Quality);
        Assert.Equal(15, Player.Diamond);
        Assert.Equal("进阶成功", TestGame.Text(Result + "txtTilte"));
        Assert.Equal("80级可进阶", TestGame.Text(First + "btnImprove/goImproveDisable/txtNextImprove"));

        // After the level is set directly to 80, a second improve leaves quality and diamonds
        // unchanged.
        Relic(1).Level = 80;
        Host.Click(First + "btnImprove");
        Host.Step(1);
        Assert.Equal(2, Relic(1).Quality);
        Assert.Equal(15, Player.Diamond);
        TestGame.AssertNoErrors();
    }
}

/*
 * Tests the lobby's chest slots, the chest detail window and the reward window by clicking UI
 * paths through Host, then reading the bag's chest list, item list and the player's currencies.
 * Boot puts the chests into the bag inside ShopTests' prepare step, so they are there when the
 * lobby first draws its slots. A chest's Exp holds its unlock time, with 0 meaning its timer has
 * not started. RevealAll waits out the opening effect and then taps once for each drop.
 */
using System.Linq;
using Player;
using Xunit;

public class ChestTests
{
    const string Main = "MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/";
    const string Slot = Main + "gridGameChest/itemGameChest";
    const string Details = "MgrMainUI/WndGameChestMono/";
    const string Reward = "MgrMainUI/wndChestRewardMono/";

    /// <summary>
    /// These are properties, so each access reads the instance as it is at that moment rather than
    /// one captured earlier.
    /// </summary>
    static PlayerData Player => BasePrefData<PlayerData>.Instance;
    static PlayerBag Bag => BasePrefData<PlayerBag>.Instance;

    /// <summary>Chests in the lobby's slots: (item id, unlock time; 0 = not started).</summary>
    static void Boot(bool ads = false, params (int id, long unlockAt)[] chests)
    {
        ShopTests.Boot(ads: ads, prepare: () =>
        {
            // Each chest gets uid "c" plus its index and a count of 1. The unlock time is cast
            // from long to int to fit Exp.
            for (int i = 0; i < chests.Length; i++)
                Bag.ChestData.Add(new PlayerBag.Item { Uid = "c" + i, Id = chests[i].id, Num = 1, Exp = (int)chests[i].unlockAt });
            Bag.Save();
        });
    }

    /// <summary>
    /// Exp minus Now came out as 299 to 300 for the "00:05:00" label, so both are counted in
    /// seconds.
    /// </summary>
    static long Now => CommonFunction.GetNowLongTime();

    static bool Shown(string path) => ShopTests.Shown(path);

    /// <summary>Waits for the opening effect, then taps through every drop to the full grid.</summary>
    static void RevealAll(int drops)
    {
        Host.Wait(2.5f);
        for (int i = 0; i < drops; i++)
            Host.Click(Reward + "imgGameChestMask");
        Host.Wait(1);
    }

    [Fact]
    public void OnlyOneChestUnlocksAtATimeAndNoneOpensBeforeItsTimer()
    {
        Boot(chests: new[] { (2001, 0L), (2002, 0L) });
        Assert.Equal("00:05:00", TestGame.Text(Slot + "/goChest/goUnlock/txtUnlockTime"));
        Host.Click(Slot);
        Host.Click(Details + "btnCountdown");
        Assert.False(Shown(Details));
        Assert.True(Shown(Slot + "/goChest/goCountdown"));
        // The range allows for a second passing between the tap and this read: 5 minutes is 300
        // seconds.
        Assert.InRange(Bag.ChestData[0].Exp - Now, 299, 300);

        // The running chest opens only by ad before its time.
        Host.Click(Slot);
        Assert.True(Shown(Details + "goCountdowning"));
        Assert.False(Shown(Details + "btnOpen"));
        Assert.False(Shown(Details + "btnCountdown"));
        Host.Click(Details + "btnClose");

        // The second slot is named as a clone of the first slot's object.
        Host.Click(Slot + "(Clone)");
        // Only one chest may count down at a time, so the second one shows the lock button and no
        // countdown button.
        Assert.True(Shown(Details + "btnLock"));
        Assert.False(Shown(Details + "goCountdowning"));
        Assert.Equal("未解锁", TestGame.Text(Details + "btnLock/txtLock"));
        Assert.False(Shown(Details + "btnCountdown"));
        Assert.Equal(2, Bag.ChestData.Count);
        Assert.False(Shown(Reward));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ReadyChestRevealsItsDropsOneByOneAndGrantsThemOnClose()
    {
        // The unlock time is 5 seconds in the past, so the slot is ready and one tap opens it at
        // once.
        Boot(chests: (2001, Now - 5));
        Assert.Equal("开启", TestGame.Text(Slot + "/goChest/goOpen/txtOpen"));
        Host.Click(Slot);
        Assert.Empty(Bag.ChestData);
        // Opening a chest adds one to daily task 4002.
        Assert.Equal(1, BasePrefData<DailyTaskData>.Instance.Data.Find(t => t.Id == 4002).Num);
        // Chest 2001 drops four items: item4 shows and item5 does not after all four taps.
        RevealAll(1);
        Assert.Equal("剩余2个", TestGame.Text(Reward + "goGameChestCount/txtGameChestCount"));
        Assert.Equal("金币", TestGame.Text(Reward + "goRewardItem/wndItem/txtName"));
        RevealAll(3);
        Assert.True(Shown(Reward + "goRewardItems/item4"));
        Assert.False(Shown(Reward + "goRewardItems/item5"));
        // Nothing is granted while the drops are revealed; gold is still at its starting 1000.
        Assert.Equal((1000.0, 0.0, 0), (Player.InfiniteGold.Value, Player.InfiniteExp.Value, Player.SkinCoin));

        Host.Click(Reward + "goButton/btnReturn");
        // On return gold rises by 100 to 200, and experience, a skin coin and one bag item arrive.
        Assert.InRange(Player.InfiniteGold.Value, 1100, 1200);
        Assert.Equal((10.0, 1, 1), (Player.InfiniteExp.Value, Player.SkinCoin, Bag.Data.Count));
        Assert.Equal("空宝箱位", TestGame.Text(Slot + "/txtEmpty"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ChestOpensByAdAndItsRewardDoublesByAd()
    {
        // The chest still has 100 seconds to go, so only the ad can open it.
        Boot(ads: true, chests: (2001, Now + 100));
        Host.Click(Slot);
        Host.Click(Details + "btnAdOpen");
        // The steps let the ad's reward callback run.
        Host.Step(2);
        Assert.Empty(Bag.ChestData);
        RevealAll(4);
        // Doubling by ad adds a fifth reward cell.
        Host.Click(Reward + "goButton/btnOpen");
        Host.Wait(3);
        Assert.True(Shown(Reward + "goRewardItems/item5"));
        Host.Click(Reward + "goButton/btnReturn");
        // Every reward is doubled: gold gains 200 to 400, experience 20, and 2 each of skin coins
        // and bag items.
        Assert.InRange(Player.InfiniteGold.Value, 1200, 1400);
        Assert.Equal((20.0, 2, 2), (Player.InfiniteExp.Value, Player.SkinCoin, Bag.Data.Count));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ChestTipShowsUntilAChestIsLookedAt()
    {
        // The chest's timer has not started, so the tip shows.
        Boot(chests: (2002, 0));
        Assert.True(Shown(Main + "goGameChestTip"));
        Assert.Equal("有宝箱可以开启", TestGame.Text(Main + "goGameChestTip/txtGameChestTip"));
        Host.Click(Slot);
        Host.Click(Details + "btnClose");
        // The refresh is called directly so the tip reflects that the chest was looked at.
        WndNewMain.Instance.SetGameChestTip();
        Assert.False(Shown(Main + "goGameChestTip"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void PackRevealGrantsItsRewardsAndADropTableRow()
    {
        Boot();
        WndChestReward.Instance.OpenPack("1_100|2_5", 2);
        // The pack's rewards arrive at once: 100 gold makes 1100, and 5 diamonds make 505.
        Assert.Equal((1100.0, 505), (Player.InfiniteGold.Value, Player.Diamond));
        Assert.Equal(3, Bag.Data.Sum(i => i.Num));
        Host.Wait(8);
        Assert.True(Shown(Reward + "gopackRewards/reward3"));
        Assert.Equal("额外奖励", TestGame.Text(Reward + "txtpackTitle"));
        Host.Click(Reward + "goButton/btnReturn");
        Assert.False(Shown(Reward));
        // Closing the window grants nothing more.
        Assert.Equal(3, Bag.Data.Sum(i => i.Num));
        // A drop row without a reward closes the chest window before anything is granted, for several rewards too.
        RefDropList.Instance.refList.Add(new DropData { Group = 9, Weight = 1 });
        // Drop group 9's only row carries no reward.
        WndChestReward.Instance.OpenChest(9, 0, 2);
        Assert.False(Shown(Reward));
        Assert.Equal(3, Bag.Data.Sum(i => i.Num));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BagStacksItemsKeepsEquipmentApartAndOpensChestsAtOnce()
    {
        Boot();
        Bag.Add(1001, 2);
        Bag.Add(1001, 3);
        Bag.Add(110002, 2);
        // Item 1001 stacks to 2+3=5, while equipment 110002 is kept as two entries of 1 each.
        Assert.Equal(new[] { (1001, 5), (110002, 1), (110002, 1) }, Bag.Data.Select(i => (i.Id, i.Num)));
        // A chest id does not go into the item list; it opens the reward window at once.
        Bag.Add(2003);
        Assert.Equal(3, Bag.Data.Count);
        Host.Wait(3);
        Assert.Equal("剩余4个", TestGame.Text(Reward + "goGameChestCount/txtGameChestCount"));

        // Chests granted twice within a second still get uids of their own.
        Bag.AddChest(2001, 1);
        // Both chests are granted within the same second.
        Bag.AddChest(2001, 2);
        Assert.Equal(Bag.ChestData.Count, Bag.ChestData.Select(i => i.Uid).Distinct().Count());
        TestGame.AssertNoErrors();
    }
}

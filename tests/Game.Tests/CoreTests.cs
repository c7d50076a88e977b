/*
 * Tests the game's currency, reward, big-number, message, timer, remote-settings and ad code. Most
 * tests boot the game through TestGame, act on the static helpers or UI paths, and step or wait
 * Host frames before checking the player's data or UI text. Shown and Calls are small helpers:
 * Calls reports whether a callback ran before the call returned. Each booting test ends by
 * asserting that no errors were logged.
 */
using System;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's core rules: currencies, rewards, big numbers, the message bus, timers and the ad path.
/// </summary>
public class CoreTests
{
    const string Ui = "MgrMainUI/";
    const string Hint = Ui + "wndNewHintMono";

    static PlayerData Player => BasePrefData<PlayerData>.Instance;

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a window under a hidden parent
    /// counts as not shown.
    /// </summary>
    static bool Shown(string path) => Host.Find(path).activeInHierarchy;

    /// <summary>Runs the call and tells whether its callback ran.</summary>
    static bool Calls(Action<Action> call)
    {
        bool called = false;
        call(() => called = true);
        return called;
    }

    [Fact]
    public void GoldIsSpentWhenEnoughAndOtherwiseExchangedForGemsFirst()
    {
        TestGame.Boot();
        Player.Diamond = 10;

        // 300 of the starting 1000 gold is spent at once, leaving 700.
        Assert.True(Calls(cb => CommonFunction.ProcessingPlayerGold(300, false, cb)));
        // One step lets the lobby redraw its gold text.
        Host.Step();
        Assert.Equal(700, (long)Player.InfiniteGold);
        Assert.Equal("700", TestGame.Text(Ui + "scrollPanel/gridPanel/wndNewMainMono/txtGold"));

        int calls = 0;
        // 1200 is more than the 700 held, so gold is left alone and the exchange window opens
        // instead of the callback running.
        CommonFunction.ProcessingPlayerGold(1200, false, () => calls++);
        Assert.Equal(700, (long)Player.InfiniteGold);
        Assert.Equal(0, calls);
        Assert.Equal("5", TestGame.Text(Ui + "wndCurrencyExchangeMono/txtCost"));

        // The exchange costs the 5 gems shown: the 500 short is bought, all 1200 is spent, the
        // callback runs once and the window closes.
        Host.Click(Ui + "wndCurrencyExchangeMono/btnExchange");
        Assert.Equal(5, Player.Diamond);
        Assert.Equal(0, (long)Player.InfiniteGold);
        Assert.Equal(1, calls);
        Assert.False(Shown(Ui + "wndCurrencyExchangeMono"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CountedCurrenciesAreEarnedAndSpentAndRefusedWithAHintWhenShort()
    {
        TestGame.Boot();
        var bag = BasePrefData<PlayerBag>.Instance;
        // Each case has a reader for the amount held, the processing call for that currency, and
        // the language id of the shortage hint.
        var cases = new (Func<int> have, Action<int, bool, Action> process, int hint)[]
        {
            (() => Player.Diamond, (n, add, cb) => CommonFunction.ProcessingPlayerCT(n, add, cb), 1010),
            (() => Player.SkinCoin, (n, add, cb) => CommonFunction.ProcessingSkinCoin(n, add, cb), 1010),
            (() => Player.Energy, (n, add, cb) => CommonFunction.ProcessingPlayerEnergy(n, add, cb), 1010),
            (() => (int)(long)Player.InfiniteExp, (n, add, cb) => CommonFunction.ProcessingPlayerExp(n, add, cb), 1010),
            (() => bag.GetCount(1002), (n, add, cb) => CommonFunction.ProcessingPlayerItem(1002, n, add, cb), 2313),
        };
        foreach (var (have, process, hint) in cases)
        {
            int start = have();
            // Adding 7 and spending 3 must both call back at once, for a net gain of 4.
            Assert.True(Calls(cb => process(7, true, cb)));
            Assert.True(Calls(cb => process(3, false, cb)));
            Assert.Equal(start + 4, have());

            // The hint text is cleared so the check below shows the refusal wrote it again.
            Host.Find(Hint + "/txtMessage").GetComponent<TMPro.TMP_Text>().text = "";
            // start+5 is one more than the start+4 held, so the spend is refused, the callback
            // never runs and nothing is taken.
            Assert.False(Calls(cb => process(start + 5, false, cb)));
            Assert.Equal(start + 4, have());
            Assert.Equal(hint.GetTxt(), TestGame.Text(Hint + "/txtMessage"));
            Assert.True(Shown(Hint));
        }
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RewardStringsAreParsedAndGranted()
    {
        // A reward string is type or id, an underscore, then a count. Type 1 is gold and type 2 is
        // diamonds. Other ids such as 1002 or 3 are items.
        var gold = new RewardData("1_50");
        Assert.Equal((RewardType.Gold, 1, 50L), (gold.RewardType, gold.Id, gold.Num));
        Assert.Equal(RewardType.Diamond, new RewardData("2_5").RewardType);
        var shards = new RewardData("1002_5");
        Assert.Equal((RewardType.Item, 1002, 5L), (shards.RewardType, shards.Id, shards.Num));
        Assert.Equal(RewardType.Item, new RewardData("3_1").RewardType);
        // Null, empty, unsplit and non-numeric strings all give a count of 0.
        foreach (var bad in new[] { null, "", "12", "a_b" })
            Assert.Equal(0L, new RewardData(bad).Num);

        TestGame.Boot();
        long gold0 = (long)Player.InfiniteGold;
        // The second argument scales the reward: 50 times 2 adds 100 gold.
        CommonFunction.AddNewReward(gold, 2);
        CommonFunction.AddNewReward(new RewardData("2_5"));
        CommonFunction.AddNewReward(shards);
        // A chest reward of 2 adds two separate chest entries.
        CommonFunction.AddNewReward(new RewardData { RewardType = RewardType.Chest, Id = 2003, Num = 2 });
        // A null reward must be ignored without logging an error.
        CommonFunction.AddNewReward(null);
        var bag = BasePrefData<PlayerBag>.Instance;
        Assert.Equal(gold0 + 100, (long)Player.InfiniteGold);
        Assert.Equal(5, Player.Diamond);
        Assert.Equal(5, bag.GetCount(1002));
        Assert.Equal(new[] { 2003, 2003 }, bag.ChestData.ConvertAll(i => i.Id));

        // Shards of a role already at its top quality turn into skin coins.
        var role = BasePrefData<PlayerRole>.Instance;
        // Role 1002 is unlocked and raised to top quality, so its shards become skin coins. Role
        // 1003 is never unlocked, so its shards stay items.
        role.Unlock(1002);
        role.Get(1002).Quality = PlayerRole.QualityMax;
        shards.OverrideReward(0);
        Assert.Equal(RewardType.SkinCoin, shards.RewardType);
        var other = new RewardData("1003_5");
        other.OverrideReward(0);
        Assert.Equal(RewardType.Item, other.RewardType);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void InfiniteNumberAddsComparesAndShortens()
    {
        InfiniteNumber a = 1000, b = 234;
        Assert.Equal(1234L, (long)(a + b));
        Assert.Equal(766L, (long)(a - b));
        // Multiplying by a float gives 1000 × 1.5 = 1500 and 100 × 2.6 = 260.
        Assert.Equal(1500L, (long)(a * 1.5f));
        Assert.Equal(260L, (long)((InfiniteNumber)100 * 2.6f));
        Assert.True(a > b && b < a && a >= 1000 && a <= 1000 && a == 1000 && a != b);
        Assert.Equal(12345L, (long)(InfiniteNumber)"12345");
        // A string that does not parse converts to 0.
        Assert.Equal(0L, (long)(InfiniteNumber)"x");

        Assert.Equal("999", ((InfiniteNumber)999).ToKMG());
        // The figures are cut off, not rounded: 1239 gives 1.23K and not 1.24K, and 1290 at one
        // digit gives 1.2K.
        Assert.Equal("1.23K", ((InfiniteNumber)1239).ToKMG());
        Assert.Equal("1.5K", 1500L.ToKMG());
        // Trailing zeros are dropped, so 2000000 is 2M.
        Assert.Equal("2M", ((InfiniteNumber)2000000).ToKMG());
        Assert.Equal("1.2K", CommonFunction.ToKMG(1290, 1));
        Assert.Equal("-1.5K", ((InfiniteNumber)(-1500)).ToKMG());
        var huge = new InfiniteNumber { Value = 3e27 };
        // Past the largest suffix the leading figure just grows: 3e27 is 3000Y.
        Assert.Equal("3000Y", huge.ToKMG());
    }

    [Fact]
    public void MessengerDeliversToListenersUntilRemoved()
    {
        int plain = 0, one = 0;
        string three = null;
        Callback onPlain = () => plain++;
        Callback<int> onOne = n => one += n;
        Callback<MgrTask.TaskType, string, long> onThree = (t, s, n) => three = t + s + n;

        Messenger.AddListener("core.test", onPlain);
        Messenger<int>.AddListener("core.test", onOne);
        Messenger<MgrTask.TaskType, string, long>.AddListener("core.test", onThree);
        // Listeners of different signatures under one event name are kept apart, so each broadcast
        // reaches only its own kind.
        Messenger.Broadcast("core.test");
        Messenger<int>.Broadcast("core.test", 5);
        Messenger<MgrTask.TaskType, string, long>.Broadcast("core.test", MgrTask.TaskType.WatchAd, "-", 2);
        Assert.Equal((1, 5, "WatchAd-2"), (plain, one, three));

        Messenger.RemoveListener("core.test", onPlain);
        Messenger<int>.RemoveListener("core.test", onOne);
        Messenger.Broadcast("core.test");
        Messenger<int>.Broadcast("core.test", 5);
        // Broadcasting to, or removing from, an event with no listeners must not throw.
        Messenger.Broadcast("core.none");
        Messenger.RemoveListener("core.none", onPlain);
        Assert.Equal((1, 5), (plain, one));
        // The bus is static, so this listener is removed to keep it out of later tests.
        Messenger<MgrTask.TaskType, string, long>.RemoveListener("core.test", onThree);
    }

    [Fact]
    public void TimersFireOnceAfterTheirDelayAndNeverAfterRemove()
    {
        TestGame.Boot();
        int fired = 0, removed = 0, scaled = 0;
        TimerSystem.Inst.AddTimer(500, () => fired++);
        TimerSystem.Inst.Remove(TimerSystem.Inst.AddTimer(500, () => removed++));
        // The third argument makes this timer follow scaled game time.
        TimerSystem.Inst.AddTimer(500, () => scaled++, true);

        // Real-time timers run on while the game is paused; scaled ones wait.
        Time.timeScale = 0;
        Host.Step(24);
        Assert.Equal(0, fired);
        Host.Step(12);
        Assert.Equal(1, fired);
        Assert.Equal(0, scaled);
        Time.timeScale = 1;
        Host.Wait(1);
        // After the resume the scaled timer fires once, and the removed one never does.
        Assert.Equal((1, 0, 1), (fired, removed, scaled));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RemoteSettingsReleaseTheirWaitingCallersOnceAtTheTimeout()
    {
        TestGame.Boot();
        int calls = 0;
        RemoteConfigHandle.RegisterCallback(() => calls++);
        Assert.Equal(0, calls);
        // No answer comes within the timeout, so the waiting callback is released once, and Ready
        // and InReview both read true.
        Host.Wait(2.5f);
        Assert.Equal((1, true, true), (calls, RemoteConfigHandle.Ready, RemoteConfigHandle.InReview));
        // Late answers, a cached one and then one from the server, as the engine raises them.
        var answer = typeof(RemoteConfigHandle).GetMethod("HandleRemoteSettings", BindingFlags.NonPublic | BindingFlags.Instance);
        answer.Invoke(new RemoteConfigHandle(), new object[] { false, false, 0 });
        Assert.True(RemoteConfigHandle.Ready);
        answer.Invoke(new RemoteConfigHandle(), new object[] { true, true, 200 });
        // The late answers must not run the registered callback a second time.
        Assert.Equal(1, calls);
    }

    [Fact]
    public void RewardedAdRequestFailsWithoutAnAdAndGrantsNothing()
    {
        TestGame.Boot();
        bool rewarded = false;
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Role_LevelUp, () => rewarded = true);
        // Without an ad the request fails within the wait with hint 2092, and the reward callback
        // never runs.
        Host.Wait(9);
        Assert.False(rewarded);
        Assert.Equal(2092.GetTxt(), TestGame.Text(Hint + "/txtMessage"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RewardedAdPaysWhenTheTestSwitchDeliversAnAd()
    {
        TestGame.Boot(ads: true);
        // The wait gives the test ad time to load.
        Host.Wait(3);
        Assert.True(AdsManager.instance.IsRewardVideoReady());
        int rewarded = 0;
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Role_LevelUp, () => rewarded++);
        Host.Step(2);
        Assert.Equal(1, rewarded);
        Host.Wait(3);
        // Waiting longer must not pay the reward a second time.
        Assert.Equal(1, rewarded);
        TestGame.AssertNoErrors();
    }
}

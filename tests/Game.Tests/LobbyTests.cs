/*
 * Drives the booted game's lobby UI and checks what it shows and saves. Each test starts the game
 * with TestGame.Boot, usually passing a prepare callback that writes saved data before startup,
 * often through Saved as a common baseline. It then acts through Host by hierarchy path (click,
 * drag, toggle, type, step, wait). It checks widget text read with TestGame.Text and the persisted
 * values on the BasePrefData singletons. Most tests end with TestGame.AssertNoErrors, so any error
 * logged during the flow fails them too.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Path prefixes of the lobby windows; each ends in a slash so a child name can be appended
    /// directly.
    /// </summary>
    const string Main = "MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/";
    const string Tabs = "MgrMainUI/scrollPanel/tranItemGrid/";
    const string Setting = "MgrMainUI/wndNewSettingMono/";
    const string Energy = "MgrMainUI/wndAddEnergyMono/";
    const string Confirm = "MgrMainUI/wndNewConfirmationMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/";
    const string Input = "MgrMainUI/wndInputEditMono/";
    const string Task = "MgrMainUI/wndDailyTaskMono/";

    /// <summary>
    /// Expression-bodied so each access reads Instance again rather than holding an object from an
    /// earlier boot.
    /// </summary>
    static PlayerData Player => BasePrefData<PlayerData>.Instance;
    static PlayerRank Rank => BasePrefData<PlayerRank>.Instance;
    static DailyTaskData Tasks => BasePrefData<DailyTaskData>.Instance;
    /// <summary>
    /// Current time in the game's long form, used to date the energy counter and the saved daily
    /// tasks.
    /// </summary>
    static long Now => CommonFunction.GetLongTime(DateTime.Now);

    /// <summary>A saved player (past the new player's defaults) on role 1001, its energy counter started now.</summary>
    static void Saved(int diamond = 0, int energy = 30, int games = 0)
    {
        // Every value is set explicitly so a test does not depend on the defaults a new player
        // would get; Save must follow or Boot would not see them.
        Player.Uid = "test";
        GameSettings.SystemLanguage = "Chinese";
        Player.InfiniteGold = 1000;
        Player.Diamond = diamond;
        Player.Energy = energy;
        Player.EnergyCounter = Now;
        Player.GameCount = games;
        Player.Level = 1;
        Player.Save();
        BasePrefData<PlayerRole>.Instance.Unlock(1001);
        BasePrefData<PlayerRole>.Instance.SetCurrent(1001);
    }

    /// <summary>
    /// Uses activeInHierarchy, so a window counts as hidden when it or any parent is inactive.
    /// </summary>
    static bool Shown(string path) => Host.Find(path).activeInHierarchy;

    static void Tap(GameObject go)
    {
        // Sends the click straight to an object held by reference, for rows not reachable by a
        // fixed path, then steps one frame so the click's effects become visible.
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Step();
    }

    /// <summary>
    /// Reads the title of the i-th tab in child order, which lets the tests tell which tab the
    /// scroll view has settled on.
    /// </summary>
    static string TabTitle(int i) => Host.Find(Tabs).transform.GetChild(i).GetComponent<ScrollButton>().txtTitle.text;

    [Fact]
    public void ReturningPlayerReachesTheLobbyWithTheirValues()
    {
        // No prepare callback here, so the lobby starts from whatever saved data the boot
        // provides; the one-second wait lets loading finish.
        TestGame.Boot();
        Host.Wait(1);
        TestGame.AssertNoErrors();
        Assert.Equal("30/30", TestGame.Text(Main + "txtEnergy"));
        Assert.Equal("1K", TestGame.Text(Main + "txtGold"));
        Assert.Equal(BasePrefData<PlayerRank>.Instance.Name, TestGame.Text(Main + "txtPlayerName"));
        Assert.False(Host.Find("LoadingCanvas/Panel").activeSelf);
        // The current role is expected to be the first entry of the role reference list.
        Assert.Equal(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList[0].Id, BasePrefData<PlayerRole>.Instance.Current);
        Assert.Equal("BGM_Main", Music().clip.name);
    }

    /// <summary>
    /// Returns null when the LoopSound child is missing, which the settings test uses to detect
    /// that background music stopped.
    /// </summary>
    static AudioSource Music() => MgrMusic.Instance.transform.Find("LoopSound")?.GetComponent<AudioSource>();

    [Fact]
    public void LobbyShowsTheSavedPlayer()
    {
        TestGame.Boot(prepare: () =>
        {
            Saved(diamond: 55, energy: 12);
            // Backdating the counter by 80 seconds puts the regeneration timer partway through;
            // the check below looks only at the minute digits of the countdown.
            Player.EnergyCounter = Now - 80;
            Player.SkinCoin = 7;
            Player.InfiniteExp = 2500;
            Player.Save();
            Rank.Name = "Neo";
            Rank.Level = 2;
            Rank.Star = 3;
            Rank.Save();
            BasePrefData<PlayerBag>.Instance.ChestData.Add(new PlayerBag.Item { Uid = "c", Id = 2005, Num = 1 });
            BasePrefData<PlayerBag>.Instance.Save();
        });
        Host.Step();
        TestGame.AssertNoErrors();
        Assert.Equal("12/30", TestGame.Text(Main + "txtEnergy"));
        Assert.StartsWith("04:", TestGame.Text(Main + "txtEnergyTime"));
        Assert.Equal("55", TestGame.Text(Main + "txtDiamond"));
        Assert.Equal("7", TestGame.Text(Main + "goSkinCoin/txtSkinCoin"));
        // 2500 experience is expected to show as 2.5K, just as 1000 gold shows as 1K.
        Assert.Equal("2.5K", TestGame.Text(Main + "goExp/txtExp"));
        Assert.Equal("Neo", TestGame.Text(Main + "txtPlayerName"));
        Assert.Equal("青铜2", TestGame.Text(Main + "txtRankName"));
        // Level 2 with 3 stars is expected to show the rank name with its level and five star
        // images, the first 3 filled and the rest empty.
        Assert.Equal(new[] { "Star_Front", "Star_Front", "Star_Front", "Star_Bg", "Star_Bg" },
            Host.Find(Main + "goRankStar").GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite.name));
        Assert.Equal("战力：2430", TestGame.Text(Main + "txtScore"));
        // Four chest slots always exist; only the first holds the chest added above, so only its
        // goChest is active.
        var slots = Host.Find(Main + "gridGameChest").GetComponentsInChildren<WndItemGameChest>();
        Assert.Equal(4, slots.Length);
        Assert.Equal(new[] { "Chest_5", "解锁时间" }, new[] { slots[0].imgChest.sprite.name, slots[0].txtUnlock.text });
        Assert.Equal(new[] { true, false, false, false }, slots.Select(s => s.goChest.activeSelf));
    }

    [Fact]
    public void TabsSwipeAndTapButTheShopWaitsForThreeGames()
    {
        TestGame.Boot(prepare: () => Saved());
        // At start the centred tab is index 2; a leftward drag moves to index 3, and tapping the
        // cloned item returns to index 1.
        Assert.Equal("战斗", TabTitle(2));
        Host.Drag("MgrMainUI/scrollPanel/scrollRect", -100, 0);
        Assert.Equal("训练", TabTitle(3));
        Host.Click(Tabs + "goItem(Clone)");
        Assert.Equal("角色", TabTitle(1));
        // With fewer than three games played, dragging right from index 1 is refused and the shop
        // tab at index 0 stays unreachable; tapping it shows the unlock hint instead.
        Host.Drag("MgrMainUI/scrollPanel/scrollRect", 100, 0);
        Assert.Equal("角色", TabTitle(1));
        Host.Click(Tabs + "goItem");
        Host.Step();
        Assert.Equal("3场后解锁", TestGame.Text(Hint + "txtMessage"));

        // Booting again with three games played shows two rightward drags now reaching the shop
        // tab.
        TestGame.Boot(prepare: () => Saved(games: 3));
        Host.Drag("MgrMainUI/scrollPanel/scrollRect", 100, 0);
        Host.Drag("MgrMainUI/scrollPanel/scrollRect", 100, 0);
        Assert.Equal("商店", TabTitle(0));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void SettingsSwitchSoundLanguageAndHpText()
    {
        TestGame.Boot(prepare: () => Saved(games: 3));
        Host.Click(Main + "btnSetting");
        Assert.Equal("v" + Application.version, TestGame.Text(Setting + "txtVersion"));
        Host.Toggle(Setting + "objToggleMusic");
        Host.Toggle(Setting + "objToggleMusicBg");
        Host.Toggle(Setting + "toggleHpBarTxt");
        // The three toggles turn off background music, sound effects and the HP bar text; the
        // default of 1 means a missing key reads as on.
        Assert.Equal((0, 0, 0), (GameSettings.SystemBGM, GameSettings.SystemSoundFx, PlayerPrefs.GetInt("HpBarTxt", 1)));
        Assert.Equal("关闭", TestGame.Text(Setting + "txtMusicState_Language"));
        // One step is needed before the looping music source is removed.
        Host.Step();
        Assert.Null(Music());

        // Switching language relabels both the settings window and the lobby behind it, including
        // the tab titles and the score label.
        Host.Toggle(Setting + "objToggleEnglish");
        Assert.Equal("Settings", TestGame.Text(Setting + "txtTitle"));
        Assert.Equal("Challenge:", TestGame.Text(Main + "txtBattleName_Language"));
        Assert.Equal("Power: 2430", TestGame.Text(Main + "txtScore"));
        Assert.Equal("Battle", TabTitle(2));
        Host.Toggle(Setting + "objToggleChinese2");
        Assert.Equal("設置", TestGame.Text(Setting + "txtTitle"));
        Assert.Equal("當前挑戰：", TestGame.Text(Main + "txtBattleName_Language"));
        // Traditional Chinese also swaps the TextMeshPro font to the matching asset.
        Assert.Same(MgrUIText.Instance.fontzhTW, Host.Find(Main + "txtGold").GetComponent<TMPro.TextMeshProUGUI>().font);
        Host.Click(Setting + "objClose");
        Assert.False(Shown(Setting));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void EnergyRegeneratesAndIsBoughtWithDiamonds()
    {
        TestGame.Boot(prepare: () =>
        {
            Saved(diamond: 300, energy: 5);
            // Backdating the counter by 800 seconds lets the lobby add regenerated energy at boot,
            // raising 5 to 7.
            Player.EnergyCounter = Now - 800;
            Player.Save();
        });
        Assert.Equal("7/30", TestGame.Text(Main + "txtEnergy"));
        Host.Click(Main + "goEnergy");
        Host.Click(Energy + "btnDiamond");
        Assert.Equal("花费200钻石购买20体力？", TestGame.Text(Confirm + "txtMessage"));
        // Confirming spends 200 of 300 diamonds for 20 energy: energy goes from 7 to 27 and
        // diamonds from 300 to 100.
        Host.Click(Confirm + "btnYes");
        Assert.Equal((27, 100), (Player.Energy, Player.Diamond));
        Assert.Equal("27/30", TestGame.Text(Main + "txtEnergy"));

        // With 100 diamonds the same purchase is refused, and neither energy nor diamonds change.
        Host.Click(Energy + "btnDiamond");
        Host.Click(Confirm + "btnYes");
        Assert.Equal("货币不足", TestGame.Text(Hint + "txtMessage"));
        Assert.Equal((27, 100), (Player.Energy, Player.Diamond));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void EnergyByAdShowsTheNoAdHint()
    {
        TestGame.Boot(prepare: () => Saved(energy: 5));
        Host.Click(Main + "goEnergy");
        Host.Click(Energy + "btnVideo");
        // With no ad available, the hint appears only after the ad wait, about eight seconds, and
        // no energy is granted.
        Host.Wait(8.2f);
        Assert.Equal("广告未加载，请稍后再试", TestGame.Text(Hint + "txtMessage"));
        Assert.True(Shown(Hint));
        Assert.Equal(5, Player.Energy);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RenameChecksTheNameAndSavesIt()
    {
        TestGame.Boot(prepare: () => Saved());
        string old = Rank.Name;
        // Adds a word to the SDK's rejected list so that the last refused name trips the
        // sensitive-word check.
        FenvaDex.Union.LightGameSDK.RejectedWords.Add("坏");
        Host.Click(Main + "goPlayerName");
        // Empty, eight Chinese characters, fifteen Latin letters, and a name containing the
        // rejected word; each confirm must leave the input window open.
        foreach (string refused in new[] { "", "小明小明小明小明", "abcdefghijklmno", "坏人" })
        {
            Host.Type(Input + "inputFieldNormal", refused);
            Host.Click(Input + "btnConfirm");
            Host.Step();
            Assert.True(Shown(Input));
        }
        // Only the last refusal's hint is still on screen, which is the sensitive-word message.
        Assert.Equal("名字含有敏感词", TestGame.Text(Hint + "txtMessage"));
        Assert.Equal(old, Rank.Name);

        Host.Click(Input + "btnRandom");
        string random = Host.Find(Input + "inputFieldNormal").GetComponent<UnityEngine.UI.InputField>().text;
        // The random button fills the field with a name taken from the random-name reference list.
        Assert.Contains(random, BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.refList.Select(r => r.Name));
        // A seven-character name is accepted where the eight-character one was refused, and it is
        // shown in the lobby at once.
        Host.Type(Input + "inputFieldNormal", "小明小明小明小");
        Host.Click(Input + "btnConfirm");
        Host.Step();
        Assert.False(Shown(Input));
        Assert.Equal("小明小明小明小", Rank.Name);
        Assert.Equal("小明小明小明小", TestGame.Text(Main + "txtPlayerName"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RankingListsThePlayerAmongTheRecords()
    {
        TestGame.Boot(prepare: () => Saved());
        Host.Click(Main + "btnRanking");
        // At rank level 1 the ranking window is expected to show the player's own rank line and
        // list the player by name among the rows.
        Assert.Equal("段位：青铜1", TestGame.Text("MgrMainUI/WndRankingMono/txtSelf2"));
        Assert.Contains(Host.Find("MgrMainUI/WndRankingMono/gridView/content").GetComponentsInChildren<WndItemRanking>(),
            i => i.txtName.text == Rank.Name);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ReachedRankRewardIsClaimedOnce()
    {
        TestGame.Boot(prepare: () =>
        {
            Saved();
            // Rank level 3 reaches the first rank reward, so the lobby badge reports it as
            // claimable before the window is opened.
            Rank.Level = 3;
            Rank.Save();
        });
        Assert.Equal("可领取", TestGame.Text(Main + "rankReward/goRankReward/goRankRewardRedPoint/txtRankRewardRedPoint"));
        Assert.True(Shown(Main + "rankReward/goRankReward/goRankRewardRedPoint"));
        Host.Click(Main + "rankReward/goRankReward");
        string row = "MgrMainUI/wndRankRewardMono/LoopListView/content/Item0(Clone)/";
        Assert.True(Shown(row + "goCanRecv"));
        Assert.True(Shown(row + "goActive"));
        // The second click must not pay again: gold goes from 1000 to 1500 only once, and index 1
        // is recorded exactly once in UnLock.
        Host.Click(row + "rewardMono");
        Host.Click(row + "rewardMono");
        Assert.Equal("1.5K", TestGame.Text(Main + "txtGold"));
        Assert.True(Shown(row + "goRecved"));
        Assert.Equal(new[] { 1 }, Rank.UnLock);
        // After claiming, the badge points to the next reward tier.
        Assert.Equal("青铜5解锁", TestGame.Text(Main + "rankReward/goRankReward/txtRankReward"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyTasksCountPlayPayOutAndGiveTheBonus()
    {
        TestGame.Boot(prepare: () => Saved());
        // A fresh day starts with four daily tasks.
        Assert.Equal(4, Tasks.Data.Count);
        // Two recordings of 2 and 1 games add up to task 4001's target of 3, which lights the
        // lobby's red dot after a step.
        MgrTask.Record(MgrTask.TaskType.PlayGame, null, 2);
        MgrTask.Record(MgrTask.TaskType.PlayGame);
        Host.Step();
        Assert.True(Shown(Main + "btnDailyTask/goDailyTaskRedPoint"));
        Host.Click(Main + "btnDailyTask");
        var row = BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.GetWndItem(4001);
        Assert.Equal(("3/3", "可领取"), (row.txtProgress.text, row.txtState.text));
        // Tapping twice pays 10 diamonds once, after which the row shows as received.
        Tap(row.goGet);
        Tap(row.goGet);
        Assert.Equal(10, Player.Diamond);
        Assert.True(row.goRecved.activeSelf);

        MgrTask.Record(MgrTask.TaskType.OpenGameChest, null, 2);
        MgrTask.Record(MgrTask.TaskType.GetBuff, "", 3);
        MgrTask.Record(MgrTask.TaskType.WatchAd);
        // The bonus button stays hidden until all four tasks have been claimed.
        Assert.False(Shown(Task + "btnReward"));
        foreach (int id in new[] { 4002, 4003, 4004 })
            Tap(BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.GetWndItem(id).goGet);
        Assert.Equal("4/4", TestGame.Text(Task + "txtProgress"));
        Host.Click(Task + "btnReward");
        // The three task claims and the bonus together raise diamonds from 10 to 60; the bonus
        // then switches to its received state.
        Assert.Equal(60, Player.Diamond);
        Assert.True(Shown(Task + "btnRecved"));
        Assert.False(Shown(Task + "btnReward"));
        TestGame.AssertNoErrors();
    }

    /// <summary>Saved daily tasks of the given day: 4001 with the given status, the others claimed.</summary>
    static void SavedTasks(long day, int status, bool recved)
    {
        Saved();
        // Writes the daily-task JSON straight into PlayerPrefs after Saved, so Boot loads it as
        // the saved state; Timespan dates the record, and status 2 marks the claimed tasks.
        PlayerPrefs.SetString("DailyTaskData", $"{{\"Timespan\":{day},\"Count\":3,\"Recved\":{recved.ToString().ToLower()},\"Data\":[" +
            $"{{\"Id\":4001,\"Num\":0,\"Status\":{status}}},{{\"Id\":4002,\"Num\":2,\"Status\":2}},{{\"Id\":4003,\"Num\":3,\"Status\":2}},{{\"Id\":4004,\"Num\":1,\"Status\":2}}]}}");
    }

    [Fact]
    public void DailyTasksKeepCountingAfterARestartAndResetNextDay()
    {
        // A record dated today keeps its counts after a restart, so one more game raises 4001 from
        // 0 to 1.
        TestGame.Boot(prepare: () => SavedTasks(Now, 0, false));
        MgrTask.Record(MgrTask.TaskType.PlayGame);
        Assert.Equal(1, Tasks.Data.Find(t => t.Id == 4001).Num);

        // Dating the record 86400 seconds back makes it a previous day's record, so boot clears
        // the count, the bonus flag and every task's status and progress.
        TestGame.Boot(prepare: () => SavedTasks(Now - 86400, 2, true));
        Assert.Equal((0, false), (Tasks.Count, Tasks.Recved));
        Assert.All(Tasks.Data, t => Assert.Equal((0, 0L), (t.Status, t.Num)));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HintClosesByItselfAndConfirmRunsItsCallbackOnce()
    {
        TestGame.Boot(prepare: () => Saved());
        BaseWndSingleton<WndHint, WndHintMono>.Instance.Show("hello");
        Assert.Equal("hello", TestGame.Text(Hint + "txtMessage"));
        // The hint closes by itself within about a second.
        Host.Wait(1.1f);
        Assert.False(Shown(Hint));

        int called = 0;
        var confirm = BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance;
        confirm.Show("sure?", () => called++);
        Assert.Equal(("提示", "sure?", "确定"), (TestGame.Text(Confirm + "txtTitle"), TestGame.Text(Confirm + "txtMessage"), TestGame.Text(Confirm + "txtYes_Language")));
        // Cancel closes the window without calling the callback.
        Host.Click(Confirm + "btnCancel");
        Assert.False(Shown(Confirm));
        // The third argument hides the cancel button, leaving confirm as the only way out; the
        // callback then runs once.
        confirm.Show("sure?", () => called++, true);
        Assert.False(Shown(Confirm + "btnCancel"));
        Host.Click(Confirm + "btnYes");
        Assert.Equal(1, called);
        Assert.False(Shown(Confirm));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MenuStateSurvivesARestart()
    {
        // A unique temporary file keeps parallel runs apart; the finally block resets the game and
        // deletes the file even if an assertion fails.
        string file = Path.Combine(Path.GetTempPath(), "LobbyTests." + Guid.NewGuid().ToString("N") + ".json");
        try
        {
            TestGame.Boot(prepare: () => Saved());
            // Set after boot, so the setting and name changes below are the ones written to this
            // file.
            PlayerPrefs.FilePath = file;
            Host.Click(Main + "btnSetting");
            Host.Toggle(Setting + "objToggleMusic");
            Host.Toggle(Setting + "toggleHpBarTxt");
            Host.Toggle(Setting + "objToggleEnglish");
            Host.Click(Setting + "objClose");
            Host.Click(Main + "goPlayerName");
            Host.Type(Input + "inputFieldNormal", "Neo");
            Host.Click(Input + "btnConfirm");
            Host.Step();
            Host.Quit();

            // Reset clears the running game; loading the file before Host.Boot makes the restart
            // read only what was saved.
            TestGame.Reset();
            PlayerPrefs.Load(file);
            Host.Boot();
            Host.Step(3);
            Assert.Equal("Neo", TestGame.Text(Main + "txtPlayerName"));
            Assert.Equal("Challenge:", TestGame.Text(Main + "txtBattleName_Language"));
            Host.Click(Main + "btnSetting");
            // Music and HP text must come back off and English on, all read from the toggles'
            // state after the restart.
            Assert.Equal(("[off]", "[off]", "[on]"), (State("objToggleMusic"), State("toggleHpBarTxt"), State("objToggleEnglish")));
            TestGame.AssertNoErrors();
        }
        finally
        {
            TestGame.Reset();
            File.Delete(file);
        }
    }

    /// <summary>
    /// Maps a settings toggle's isOn to a short label so that three states can be compared at once.
    /// </summary>
    static string State(string toggle) => Host.Find(Setting + toggle).GetComponent<UnityEngine.UI.Toggle>().isOn ? "[on]" : "[off]";
}

/*
 * Plays whole fights and tutorial steps through the booted game frame by frame, checking the saved
 * guide step, rank, chests and UI text. Until steps frames until a condition holds and fails once
 * its budget of 60 frames per second runs out. UntilFight waits for both the mode type and the
 * mode object. Kill sends a fighter's full HP through OnDamage, FightFor keeps the AI fighters
 * moving, and BattleOn reboots and reloads until the wanted map is dealt. Tests boot with a chosen
 * start value and then read PlayerData, PlayerRank and the other saved singletons directly.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class FightTests
{
    const string Ui = "FightUIMgr/";
    const string Result = Ui + "result/goResult/";
    const string Confirm = Ui + "wndNewConfirmationMono/";
    const string Guide = "MgrMainUI/wndToutorialMono/";
    /// <summary>
    /// The tutorial's copies of the lobby tabs carry a doubled (Clone) suffix, so this path names
    /// such a copy.
    /// </summary>
    const string Tab = Guide + "goItem(Clone)(Clone)";
    const string Battle = "MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/btnBattle";

    static PlayerData Data => BasePrefData<PlayerData>.Instance;
    /// <summary>
    /// Index 0 is taken as the human player throughout; later entries are opponents, which FightFor
    /// skips past.
    /// </summary>
    static PlayerCtrl Player => PlayerManager.Instance.PlayerList[0];
    /// <summary>
    /// The null-conditional lets Until predicates poll before the mode manager exists.
    /// </summary>
    static GameModeBase Mode => GameModeManager.Instance?.GameMode;
    /// <summary>
    /// Expected texts come from the language table by id, so the checks follow whatever that table
    /// holds.
    /// </summary>
    static string Lang(int id) => BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(id);
    /// <summary>Some object at the path shows (the tutorial leaves its used clones hidden under the same names).</summary>
    static bool Shown(string path)
    {
        // A null result and an ArgumentException from Host.Tree both count as not shown.
        try { return Host.Tree(path) != null; }
        catch (ArgumentException) { return false; }
    }

    /// <summary>Frames until the condition holds, at most the given seconds of frames (counted in frames: the result pauses game time).</summary>
    internal static void Until(Func<bool> done, float seconds)
    {
        // The condition is checked before each step, so one already true costs no frames. Failure
        // comes after seconds*60 steps; for example, 5 seconds allows 300 frames.
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds * 60, "timed out");
            Host.Step();
        }
    }

    /// <summary>A fighter falls through the game's own damage path.</summary>
    static void Kill(PlayerCtrl ctrl, PlayerCtrl by = null) => ctrl.OnDamage(by, 0, ctrl.HP);

    /// <summary>
    /// Requiring both the type and GameMode lets callers use Mode right after this returns, within
    /// a 5-second budget.
    /// </summary>
    internal static void UntilFight(GameModeType type) => Until(() => GameModeManager.Instance?.Mode == type && Mode != null, 5);

    /// <summary>Taps through a game chest's drops in the reward window, then returns.</summary>
    static void OpenTheChestRewards()
    {
        const string Reward = "MgrMainUI/wndChestRewardMono/";
        Until(() => Shown(Reward + "imgGameChestMask"), 2);
        while (Shown(Reward + "goGameChestCount")) Host.Click(Reward + "imgGameChestMask");
        Host.Click(Reward + "imgGameChestMask");
        Until(() => Shown(Reward + "goButton/btnReturn"), 2);
        Host.Click(Reward + "goButton/btnReturn");
    }

    [Fact]
    public void NewPlayerSkipsTheControlsTutorialThenFightsOnT14AndReachesTheLobbyAtStep6()
    {
        // A start value of 0 boots into the Guide scene with guide step 1.
        TestGame.Boot(0);
        UntilFight(GameModeType.Guide);
        Assert.Equal("Guide", SingletonManager.Ins.NextScene);
        Assert.Equal(1, Data.HandGuideLevel);

        Host.Click(Ui + "toutorial/btnSkip");
        Assert.Equal(Lang(2296), TestGame.Text(Confirm + "txtMessage"));
        Host.Click(Confirm + "btnYes");
        // Confirming the skip goes straight to a Score fight on T14 at guide step 5.
        UntilFight(GameModeType.Score);
        Assert.Equal("T14", SingletonManager.Ins.NextScene);
        Assert.Equal(5, Data.HandGuideLevel);

        // The 200-second budget covers a whole timed match, and its end sets guide step 6.
        Until(() => Shown(Result + "btnClose"), 200);
        Assert.Equal(6, Data.HandGuideLevel);
        Host.Click(Result + "btnClose");
        // Closing the result returns to the lobby, where the tutorial's tab copy appears and one
        // game has been counted.
        Until(() => Shown(Tab), 3);
        Assert.Equal(1, Data.GameCount);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ControlsTutorialPromptsFollowThePlayer()
    {
        TestGame.Boot(0);
        UntilFight(GameModeType.Guide);
        const string Tut = Ui + "toutorial/";
        Assert.Equal(Lang(2290), TestGame.Text(Tut + "goTip/txtStep"));
        Assert.True(Shown(Tut + "StepMove"));
        Assert.False(Shown("JoystickManager/KickBtn"));

        // The stand-in moves no body: the player's body is carried 5 units as a run on the stick would.
        Player.Trans.position += new Vector3(0, 0, 5);
        Host.Step();
        // Moving 5 units advances the guide from step 1 to step 2 and brings the attack prompt and
        // button.
        Assert.Equal(2, Data.HandGuideLevel);
        Assert.Equal(Lang(2291), TestGame.Text(Tut + "goTip/txtStep"));
        Assert.True(Shown(Tut + "StepAttack") && Shown("JoystickManager/FightCommonBtn"));

        // An enemy spawns for the attack step. Killing it changes the prompt, and a third fighter
        // and the target area appear.
        Until(() => PlayerManager.Instance.PlayerList.Count == 2, 1);
        Kill(PlayerManager.Instance.PlayerList[1], Player);
        Assert.Equal(Lang(2292), TestGame.Text(Tut + "goTip/txtStep"));
        Until(() => PlayerManager.Instance.PlayerList.Count == 3, 1);
        Assert.True(Shown("GameModeManager/tarArea"));

        // Placing the player at (6, 1, 4) completes the area step. Step 3 then shows the jump-kick
        // button and hides the joystick and the area.
        Player.Trans.position = new Vector3(6, 1, 4);
        Host.Step();
        Assert.Equal(3, Data.HandGuideLevel);
        Assert.Equal(Lang(2293), TestGame.Text(Tut + "goTip/txtStep"));
        Assert.True(Shown(Tut + "StepJumpKick") && Shown("JoystickManager/KickBtn"));
        Assert.False(Shown("JoystickManager/MoveJoy") || Shown("GameModeManager/tarArea"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MenuTutorialUpgradesTheRoleAndATalentThenRunsTheTrialRoleFight()
    {
        // Starting at 6 with one game played lands in the lobby tutorial.
        TestGame.Boot(6, () => { Data.GameCount = 1; Data.Save(); });
        Until(() => Shown(Tab), 2);
        Host.Click(Tab);
        Until(() => Shown(Guide + "btnUpgrade(Clone)"), 1);
        Assert.Equal(Lang(2331), TestGame.Text(Guide + "txtStep"));
        Host.Click(Guide + "btnUpgrade(Clone)");
        // The first guided upgrade raises the role level from 1 to 2. The second guided upgrade
        // moves the guide to step 7.
        Assert.Equal(2, Data.Level);
        Until(() => Shown(Tab), 1);
        Host.Click(Tab);
        Until(() => Shown(Guide + "btnUpgrade(Clone)"), 1);
        Host.Click(Guide + "btnUpgrade(Clone)");
        Assert.Equal(7, Data.HandGuideLevel);
        Until(() => Shown(Tab), 1);
        Host.Click(Tab);
        Until(() => Shown(Guide + "btnBattle(Clone)"), 1);
        Host.Click(Guide + "btnBattle(Clone)");

        const string Pick = "MgrMainUI/wndAdConfirmationMono/";
        Assert.Equal(Lang(2286), TestGame.Text(Pick + "goDesc/txtDesc"));
        // The pick window offers trial role 1002 by its localized name.
        Assert.Equal(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(1002).Name_Local, TestGame.Text(Pick + "goRole/txtRoleName"));
        Host.Click(Pick + "goRole");
        UntilFight(GameModeType.Score);
        Until(() => Shown(Result + "btnClose"), 200);
        Assert.Equal(8, Data.HandGuideLevel);
        // The trial fight's hand damage is kept so the next fight's value can be compared with it.
        int trialAttack = Player.DamageHand;
        Host.Click(Result + "btnClose");
        Until(() => Shown(Guide + "itemGameChest(Clone)"), 3);

        // The trial role held for that fight only: the next one has the own role's main attribute (Attack) again,
        // and after the return to the lobby its clock still counts a second a second.
        SingletonManager.Ins.LoadGameScene();
        UntilFight(GameModeType.Score);
        Until(() => Mode.ModeState1 == GameModeBase.ModeState.Start, 10);
        RoleData own = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(BasePrefData<PlayerRole>.Instance.Current);
        // The next fight's hand damage exceeds the trial fight's by the own role's main attribute
        // 1 value.
        Assert.Equal(own.GetMainAttr(1).Val, Player.DamageHand - trialAttack);
        // Counting from Start, 5.1 seconds take the 03:00 clock to 02:55.
        Host.Wait(5.1f);
        Assert.Equal("02:55", TestGame.Text(Ui + "console/goScored/txtCountdown"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MenuTutorialOpensTheFirstChestThenEquipsItsWeapon()
    {
        TestGame.Boot(8, () =>
        {
            // The first fight's starter chest, unlocked (Exp holds the unlock time, here long past).
            BasePrefData<PlayerBag>.Instance.ChestData.Add(new PlayerBag.Item { Uid = "chest1", Id = 2101, Num = 1, Exp = 1 });
            BasePrefData<PlayerBag>.Instance.Save();
        });
        Until(() => Shown(Guide + "itemGameChest(Clone)"), 2);
        Host.Click(Guide + "itemGameChest(Clone)");
        // Clicking the chest moves the guide to step 9, and equipping its weapon moves it to step
        // 10.
        Assert.Equal(9, Data.HandGuideLevel);
        OpenTheChestRewards();
        Until(() => Shown(Tab), 1);
        Host.Click(Tab);
        Until(() => Shown(Guide + "Item0(Clone)(Clone)"), 1);
        Host.Click(Guide + "Item0(Clone)(Clone)");
        Until(() => Shown(Guide + "btnUse(Clone)"), 1);
        Host.Click(Guide + "btnUse(Clone)");
        Assert.Equal(10, Data.HandGuideLevel);
        // Weapons[0] holds a bag uid, whose item is the chest's 110002.
        Assert.Equal(110002, BasePrefData<PlayerBag>.Instance.Get(BasePrefData<PlayerEquip>.Instance.Weapons[0]).Id);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void WeaponTutorialEndsWithItsEnemyThenTheShopChestAndOneKeyEquipSteps()
    {
        TestGame.Boot(10, () => { Data.GameCount = 3; Data.Save(); });
        Host.Click(Battle);
        // With three games played, the battle button starts the weapon tutorial on WponGuide.
        UntilFight(GameModeType.GuideWpon);
        Assert.Equal("WponGuide", SingletonManager.Ins.NextScene);
        Until(() => PlayerManager.Instance.PlayerList.Count == 2, 1);
        Assert.Equal(Lang(2298), TestGame.Text(Ui + "toutorial/goTip/txtStep"));
        Kill(PlayerManager.Instance.PlayerList[1], Player);
        Until(() => Shown(Confirm + "btnYes"), 2);
        Assert.Equal(Lang(2297), TestGame.Text(Confirm + "txtMessage"));
        // This confirmation has no cancel button, and its yes sets guide step 11.
        Assert.False(Shown(Confirm + "btnCancel"));
        Host.Click(Confirm + "btnYes");
        Assert.Equal(11, Data.HandGuideLevel);
        // The shop is the first tab, the template button itself, so its guide copy has one "(Clone)".
        Until(() => Shown(Guide + "goItem(Clone)"), 3);
        Host.Click(Guide + "goItem(Clone)");
        Until(() => Shown(Guide + "goBtnAdOpen(Clone)"), 1);
        Host.Click(Guide + "goBtnAdOpen(Clone)");
        // Opening the shop chest by the ad button sets step 12, and the one-key equip step then
        // fills weapon slot 0 and sets step 13.
        Assert.Equal(12, Data.HandGuideLevel);
        OpenTheChestRewards();
        Until(() => Shown(Tab), 1);
        Host.Click(Tab);
        Until(() => Shown(Guide + "btnUse(Clone)"), 1);
        Host.Click(Guide + "btnUse(Clone)");
        Assert.Equal(13, Data.HandGuideLevel);
        Assert.NotEmpty(BasePrefData<PlayerEquip>.Instance.Weapons[0]);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MenuTutorialLeadsTheFirstWeaponUpgradeOnceThreeCopiesAreOwned()
    {
        TestGame.Boot(13, () =>
        {
            // Three 110002 copies are the minimum that a merge needs.
            for (int i = 0; i < 3; i++) BasePrefData<PlayerBag>.Instance.Data.Add(new PlayerBag.Item { Uid = "sword" + i, Id = 110002, Num = 1 });
            BasePrefData<PlayerBag>.Instance.Save();
        });
        Until(() => Shown(Tab), 2);
        Host.Click(Tab);
        Until(() => Shown(Guide + "Item0(Clone)(Clone)"), 1);
        Assert.Equal(Lang(2337), TestGame.Text(Guide + "txtStep"));
        Host.Click(Guide + "Item0(Clone)(Clone)");
        Until(() => Shown(Guide + "btnUpgrade(Clone)"), 1);
        Assert.Equal(Lang(2338), TestGame.Text(Guide + "txtStep"));
        Host.Click(Guide + "btnUpgrade(Clone)");
        // The tutorial flag records the upgrade, and the three copies became one 111002.
        Assert.True(WndToutorial.IsEquipUpgraded.Value);
        Assert.Equal(new[] { 111002 }, BasePrefData<PlayerBag>.Instance.Data.Select(i => i.Id));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void LobbyBattlePicksABuffMatchesEightPlayersFightsAndReturnsWithTheRewards()
    {
        TestGame.Boot(13, () => { Data.GameCount = 3; Data.Save(); });
        Host.Click(Battle);
        const string Pick = "MgrMainUI/wndAdConfirmationMono/transGrid/";
        // The battle button first offers three buffs. Picking the first adds a player attribute
        // whose id is the buff's type.
        Assert.Equal(3, Host.Find(Pick).GetComponentsInChildren<WndItemBuffMono>().Length);
        AdsBuffData buff = Host.Find(Pick + "wndItemBuff").GetComponent<WndItemBuffMono>().Data;
        Host.Click(Pick + "wndItemBuff");
        Assert.Contains(SingletonManager.Ins.GetPlayerAttrs(), a => a.Id == buff.TypeInt);

        const string Match = "LoadingCanvas/Panel/goMatch/";
        Until(() => Shown(Match + "txtCount"), 1);
        // Matching starts at 1 of 8 with L_Bridge chosen, which then loads as scene index 1.
        Assert.Equal("1/8", TestGame.Text(Match + "txtCount"));
        Assert.Equal("L_Bridge", SingletonManager.Ins.NextScene);
        UntilFight(GameModeType.Score);
        Assert.Equal("L_Bridge", UnityEngine.SceneManagement.SceneManager.GetSceneAt(1).name);
        Until(() => !Shown("LoadingCanvas/Panel"), 5);
        Assert.Equal("8/8", TestGame.Text(Match + "txtCount"));
        Assert.Equal("L_Bridge", Host.Find(Match + "Waterfall/imgCurrent").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // After loading, the pre-start countdown shows its 3 and the match clock still reads
        // 03:00.
        Assert.True(Shown(Ui + "countDown/Time3"));
        Assert.Equal("03:00", TestGame.Text(Ui + "console/goScored/txtCountdown"));
        Assert.Equal(BasePrefData<PlayerRank>.Instance.Name, TestGame.Text(Ui + "console/goScored/Score1/txtPlayer"));
        // Four seconds later the mode has started and one second has run, so the clock reads
        // 02:59.
        Host.Wait(4);
        Assert.Equal(GameModeBase.ModeState.Start, Mode.ModeState1);
        Assert.Equal("02:59", TestGame.Text(Ui + "console/goScored/txtCountdown"));

        // The AI fighters stand still here (no tree runs, no body moves), so the game's stuck check takes them out
        // and the player is left first.
        Until(() => Shown(Result + "btnClose"), 200);
        // First place makes a winning streak of 1.
        Assert.Equal(1, BasePrefData<GameRecord>.Instance.WinningStreak);
        Assert.Equal(Lang(1041).Replace("{0}", "1"), TestGame.Text(Result + "txtResult"));
        // The 120 frames let the stars settle: three of the five are lit.
        Host.Step(120);
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => Shown(Result + "tranStars/Star" + i + "/On")));
        WndItemRewardMono item = Host.Find(Result + "tranRewards/WndItemRewardMono").GetComponent<WndItemRewardMono>();
        // The reward cell only shows a name, so the chest id comes from the first item whose
        // Name_Local matches.
        int chest = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.Find(i => i.Name_Local == item.txtName.text).Id;
        Assert.InRange(chest, 2002, 2004);

        // The ad upgrade waits for an ad that never loads, then says so; the chest stays as it was.
        Host.Click(Result + "btnAdsClose");
        Assert.True(Shown("LoadingCanvas/adWait"));
        // 482 frames outlast the ad wait, after which the no-ad hint shows.
        Host.Step(8 * 60 + 2);
        Assert.False(Shown("LoadingCanvas/adWait"));
        Assert.Equal(Lang(2092), TestGame.Text("FightUIMgr/wndNewHintMono/txtMessage"));

        Host.Click(Result + "btnClose");
        Until(() => Shown(Battle), 2);
        Assert.Equal(chest, BasePrefData<PlayerBag>.Instance.ChestData.Single().Id);
        // These values are read back from the PlayerPrefs JSON, so they must have been saved: game
        // count 3 becomes 4, and the rank has 3 stars.
        Assert.Equal(4, JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("PlayerData")).GameCount);
        Assert.Equal(3, JsonUtility.FromJson<PlayerRank>(PlayerPrefs.GetString("PlayerRank")).Star);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ReviveWantsAnAdOnANormalRunAndIsFreeInTheFirstRunGuide()
    {
        const string Revive = Ui + "revive/";
        TestGame.Boot(13);
        Host.Click(Battle);
        // At this start point the battle button skips the buff pick.
        Assert.False(Shown("MgrMainUI/wndAdConfirmationMono"));
        UntilFight(GameModeType.Score);
        Until(() => Mode.ModeState1 == GameModeBase.ModeState.Start, 10);
        PlayerCtrl killer = PlayerManager.Instance.PlayerList[1];
        Kill(Player, killer);
        Host.Step();
        Assert.True(Shown(Revive + "btnRevive/imgAd"));
        // Death by an opponent offers an ad revive with a 5-second countdown, while the killer
        // leads the score board with 1.
        Assert.Equal("5", TestGame.Text(Revive + "txtCountdown"));
        Assert.Equal(killer.Name, TestGame.Text(Ui + "console/goScored/Score1/txtPlayer"));
        Assert.Equal("1", TestGame.Text(Ui + "console/goScored/Score1/txtScore"));
        Host.Click(Revive + "btnRevive");
        Host.Step(8 * 60 + 2);
        Assert.Equal(Lang(2092), TestGame.Text("FightUIMgr/wndNewHintMono/txtMessage"));
        // With no ad, the player stays dead and the revive panel stays open. Declining it ends the
        // run in 8th place.
        Assert.True(Player.HasDead && Shown(Ui + "revive"));
        Host.Click(Revive + "btnCancel");
        Until(() => Shown(Result + "btnClose"), 3);
        Assert.Equal(Lang(1041).Replace("{0}", "8"), TestGame.Text(Result + "txtResult"));
        TestGame.AssertNoErrors();

        // A start value of 5 boots the first-run guide fight on T14, where the revive carries no
        // ad.
        TestGame.Boot(5);
        UntilFight(GameModeType.Score);
        Assert.Equal("T14", SingletonManager.Ins.NextScene);
        Until(() => Mode.ModeState1 == GameModeBase.ModeState.Start, 10);
        Kill(Player, PlayerManager.Instance.PlayerList[1]);
        Host.Step();
        Assert.False(Shown(Revive + "btnRevive/imgAd"));
        Host.Click(Revive + "btnRevive");
        Assert.False(Shown(Ui + "revive"));
        // The free revive closes the panel immediately and restores full HP and the Balance state.
        Assert.Equal(Player.TotalHP, Player.HP);
        Assert.Equal(PlayerState.Balance, Player.State);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ModeStartRunsTheTutorialOfATutorialMapAndTheScoreMatchElsewhere()
    {
        TestGame.Boot(13);
        SingletonManager.Ins.LoadGuideScene();
        UntilFight(GameModeType.Guide);
        Assert.IsType<GameModeGuide>(Mode);
        SingletonManager.Ins.LoadGuideWponScene();
        UntilFight(GameModeType.GuideWpon);
        Assert.IsType<GameModeGuideWpon>(Mode);
        Until(() => PlayerManager.Instance.PlayerList.Count == 2, 1);
        // ForceScoreMode makes the guide scene run a Score match, with the player as the only
        // fighter.
        SingletonManager.Ins.ForceScoreMode = true;
        SingletonManager.Ins.LoadGuideScene();
        UntilFight(GameModeType.Score);
        Assert.IsType<GameModeScore>(Mode);
        Assert.Single(PlayerManager.Instance.PlayerList);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void MapPoolSkipsLockedMapsAndRepeatsNoneUntilEachUnlockedMapWasPlayed()
    {
        TestGame.Boot(13);
        string Pick()
        {
            // Three frames let the game choose NextScene before it is read.
            SingletonManager.Ins.LoadGameScene();
            Host.Step(3);
            return SingletonManager.Ins.NextScene;
        }
        // At rank 1, level 1, only L_Bridge is open, so it repeats. In the map strip the first
        // item is unlocked and the next two are locked.
        Assert.Equal(new[] { "L_Bridge", "L_Bridge" }, new[] { Pick(), Pick() });
        Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(i => Shown("LoadingCanvas/Panel/goMatch/Waterfall/scrollView/content/WaterfallItem(Clone)[" + i + "]/goLock")));

        PlayerRank rank = BasePrefData<PlayerRank>.Instance;
        // Level 3 also opens L_Cannon, and two picks deal both maps in some order.
        rank.Level = 3;
        Assert.Equal(new[] { "L_Bridge", "L_Cannon" }, new[] { Pick(), Pick() }.OrderBy(m => m));
        // Rank 2, level 1 opens every score map. Three picks deal each once, so the sorted picks
        // equal Scenes.ScoreMaps.
        rank.Rank = 2;
        rank.Level = 1;
        Assert.Equal(Scenes.ScoreMaps, new[] { Pick(), Pick(), Pick() }.OrderBy(m => m));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ResultGivesStarsAndAChestByRank()
    {
        TestGame.Boot(13);
        SingletonManager.Ins.LoadGameScene();
        UntilFight(GameModeType.Score);
        PlayerRank rank = BasePrefData<PlayerRank>.Instance;
        int Open(int place)
        {
            Panel_Result result = FightUIMgr.instance.result;
            // Hiding the panel first gives every Open call a fresh start, and 130 frames let the
            // rewards appear.
            result.gameObject.SetActive(false);
            result.Open(place);
            Host.Step(130);
            string name = TestGame.Text(Result + "tranRewards/WndItemRewardMono/txtName");
            return BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.Find(i => i.Name_Local == name).Id;
        }

        // The first three games drop the starter chests, and a new player gains three stars whatever the place.
        Assert.Equal(2101, Open(8));
        Assert.Equal((1, 1, 3), (rank.Rank, rank.Level, rank.Star));
        Assert.False(Shown(Result + "btnAdsClose"));

        // With three games counted the starter chests end, and the level is set to 3 while three
        // stars remain.
        Data.GameCount = 3;
        rank.Level = 3;
        Assert.InRange(Open(1), 2002, 2004);
        // First place from level 3 with three stars goes to level 4 with 1 star, and the ad button
        // appears.
        Assert.Equal((4, 1), (rank.Level, rank.Star));
        Assert.True(Shown(Result + "btnAdsClose"));
        Assert.InRange(Open(3), 2001, 2002);
        // Third place adds a star (4, 2). Sixth place removes one (4, 1) and gives chest 2001.
        Assert.Equal((4, 2), (rank.Level, rank.Star));
        Assert.Equal(2001, Open(6));
        Assert.Equal((4, 1), (rank.Level, rank.Star));
        TestGame.AssertNoErrors();
    }

    /// <summary>
    /// Runs the match for the given seconds of game time. The stand-in runs no behaviour tree and moves no body, so the
    /// AI fighters would stand still and the game's stuck check (PlayerCtrl.LoseControlCheck, 20 s without moving) would
    /// take them out: the test carries each one round a small circle, as its walking would move it.
    /// </summary>
    static void FightFor(float seconds)
    {
        // Each AI moves 0.02 units per frame in a direction turning with Time.time. The loop ends
        // once game time passes the end mark, so it needs Time.time to advance per step.
        for (float end = Time.time + seconds; Time.time < end; Host.Step())
            foreach (PlayerCtrl ai in PlayerManager.Instance.PlayerList.Skip(1))
                ai.Trans.position += new Vector3(Mathf.Sin(Time.time), 0, Mathf.Cos(Time.time)) * 0.02f;
    }

    /// <summary>Starts lobby battles until the pool deals the map (the pool repeats none before each was dealt).</summary>
    static void BattleOn(string map, int rank, int level)
    {
        // Each reboot sets the rank before the game loads its saves.
        TestGame.Boot(13, () => { BasePrefData<PlayerRank>.Instance.Rank = rank; BasePrefData<PlayerRank>.Instance.Level = level; });
        // The pool repeats no map until each unlocked one was dealt, so this loop ends within that
        // many loads.
        do
        {
            SingletonManager.Ins.LoadGameScene();
            Host.Step(3);
        } while (SingletonManager.Ins.NextScene != map);
        UntilFight(GameModeType.Score);
        // Waiting for Start makes the FightFor times below count from the match start.
        Until(() => Mode.ModeState1 == GameModeBase.ModeState.Start, 10);
    }

    [Fact]
    public void ScoreMatchRunsToItsTimerWhileTheBridgeMapDropsItsGroundThenItsBridge()
    {
        BattleOn("L_Bridge", 1, 1);
        Config_Bridge bridge = (Config_Bridge)((GameModeBasic)Mode).MapConfig;
        FightFor(61);
        // At 61 seconds the ground still holds but the bridge is gone.
        Assert.True(bridge.GroundIsValid && !bridge.BridgeIsValid);
        FightFor(50);
        // At 111 seconds the mode timer reads 9, and at 118 seconds the pre-start panel's 2 shows.
        Assert.Equal("9", TestGame.Text(Ui + "countDown/ModeTimeTxt"));
        FightFor(7);
        Assert.True(Shown(Ui + "countDown/Time2"));
        FightFor(3);
        // By 121 seconds the bridge is back and the 3:00 clock reads 00:59, because 180 minus 121
        // is 59.
        Assert.True(bridge.BridgeIsValid);
        Assert.Equal("00:59", TestGame.Text(Ui + "console/goScored/txtCountdown"));
        // Another 59 seconds runs the clock to 00:00, and the result gives first place.
        FightFor(59);
        Until(() => Shown(Result + "btnClose"), 4);
        Assert.Equal("00:00", TestGame.Text(Ui + "console/goScored/txtCountdown"));
        Assert.Equal(Lang(1041).Replace("{0}", "1"), TestGame.Text(Result + "txtResult"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CannonAndFanMapsCountDownToTheirFloorsFalling()
    {
        BattleOn("L_Cannon", 1, 3);
        const string CountDown = Ui + "countDown/ModeTimeTxt";
        Cannon cannon = ((Config_Cannon)((GameModeBasic)Mode).MapConfig).Cannon;
        // The loaded ball is the one cannonball under the cannon that is not its Bullet.
        Cannonball loaded = cannon.GetComponentsInChildren<Cannonball>(true).Single(b => b != cannon.Bullet);
        FightFor(73);
        // Unity's == null is true for a destroyed object, so this shows the ball was destroyed by
        // 73 seconds.
        Assert.True(loaded == null, "the cannon fired its ball, which flew its distance and burst");
        Assert.False(Shown(CountDown));
        FightFor(1);
        // At 74 seconds the floor countdown shows 10, and by 91 seconds the Ground object has
        // gone.
        Assert.Equal("10", TestGame.Text(CountDown));
        Assert.True(Shown("GameModeManager/Ground"));
        FightFor(17);
        Assert.False(Shown("GameModeManager/Ground"));
        TestGame.AssertNoErrors();

        BattleOn("L_Fan", 2, 1);
        FightFor(11);
        // At 11 seconds, two of the five fan grounds blow wind.
        Assert.Equal(2, Enumerable.Range(1, 5).Count(i => Shown("GameModeManager/Ground" + i + "/Fan/Wind")));
        FightFor(81);
        // By 92 seconds only Ground3 remains, and its countdown reads 9. It is gone by 107.5
        // seconds, after the 2 of the countdown panel has shown.
        Assert.Equal(new[] { false, false, true, false, false }, Enumerable.Range(1, 5).Select(i => Shown("GameModeManager/Ground" + i)));
        Assert.Equal("9", TestGame.Text(CountDown));
        FightFor(6.5f);
        Assert.True(Shown(Ui + "countDown/Time2"));
        FightFor(9);
        Assert.False(Shown("GameModeManager/Ground3"));
        TestGame.AssertNoErrors();
    }
}

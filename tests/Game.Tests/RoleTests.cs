/*
 * Drives the role screen through the booted game and checks the saved player, the role list and
 * the lobby model after each tap. Each test boots with a prepare step that writes a save through
 * Saved, and optionally adds shards, before the tables load. It then clicks or steps frames
 * through Host and reads the results back from the pref-data singletons and from TMP texts found
 * by scene path. Stepping frames after a click lets the UI refresh before its texts are read.
 * Every UI test ends with AssertNoErrors, so an exception thrown during any frame fails it.
 */
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RoleTests
{
    /// <summary>
    /// Path prefix of the role window inside the main UI's scroll grid; the tests append child
    /// names to it.
    /// </summary>
    const string Role = "MgrMainUI/scrollPanel/gridPanel/wndRoleMono/";
    const string Result = "MgrMainUI/wndUpgradeResultMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    /// <summary>
    /// Read through each call rather than cached, because TestGame.Reset drops the singletons
    /// between tests and a stored reference would point at the previous test's data.
    /// </summary>
    static PlayerData Player => BasePrefData<PlayerData>.Instance;
    static PlayerRole Roles => BasePrefData<PlayerRole>.Instance;

    /// <summary>A tap on a grid's index-th item (a grid's items all carry their prefab's name, so no path tells them apart).</summary>
    internal static void ClickItem(string grid, int index)
    {
        // Indexes the items the loop grid has actually spawned, so the index has to be on screen;
        // a click is sent as a raw pointer-click event because there is no unique path to pass to
        // Host.Click.
        GameObject go = Host.Find(grid).GetComponent<SuperScrollView.LoopGridView>().GetShownItemByItemIndex(index).gameObject;
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Step(1);
    }

    /// <summary>
    /// Transform of the index-th shown role item, used to inspect per-item children such as
    /// goStatus.
    /// </summary>
    static Transform RoleItem(int index) => Host.Find(Role + "LoopListView").GetComponent<SuperScrollView.LoopGridView>().GetShownItemByItemIndex(index).transform;

    /// <summary>A saved player (a save without a Uid gets the new player's defaults at the start) on role 1001.</summary>
    internal static void Saved(int level = 1, int exp = 0, int diamond = 0)
    {
        // Setting Uid before Save is what keeps the boot from overwriting these values with
        // new-player defaults, per the summary above.
        Player.Uid = "test";
        GameSettings.SystemLanguage = "Chinese";
        Player.Level = level;
        Player.InfiniteExp = exp;
        Player.InfiniteGold = 1000;
        Player.Diamond = diamond;
        Player.Save();
        // Role 1001 is unlocked and made current after the save, so the role screen opens on it.
        Roles.Unlock(1001);
        Roles.SetCurrent(1001);
    }

    /// <summary>
    /// The bag Uid is "s" plus the item id, which lets a test find the stack again later, as
    /// BrowseUnlock does with Get("s1002").
    /// </summary>
    static void Shards(int id, int num) => BasePrefData<PlayerBag>.Instance.Data.Add(new PlayerBag.Item { Uid = "s" + id, Id = id, Num = num });

    /// <summary>
    /// Unlike ShopTests.Shown, a path that finds nothing is not treated as hidden here.
    /// </summary>
    internal static bool Shown(string path) => Host.Find(path).activeInHierarchy;

    [Fact]
    public void LevelUpSpendsExpAndNeedsIt()
    {
        // One exp point is enough for exactly one level-up from level 1; the second click below
        // has none left.
        TestGame.Boot(prepare: () => Saved(exp: 1));
        Host.Click(Role + "btnUpgrade");
        Host.Step(40);
        Assert.Equal(2, Player.Level);
        Assert.Equal("Lv.2", TestGame.Text(Role + "txtRole"));
        Assert.Equal("战力：2462", TestGame.Text(Role + "txtScore"));

        Host.Click(Role + "btnUpgrade");
        Host.Step(1);
        // The refused level-up leaves the level at 2 and only shows the hint.
        Assert.Equal(2, Player.Level);
        Assert.Equal("货币不足", TestGame.Text(Hint));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void EveryTenthLevelIsABreakthroughByAd()
    {
        // Level 10 with ads on: the normal upgrade button is hidden and the ad button is the only
        // way up.
        TestGame.Boot(prepare: () => Saved(10, 5), ads: true);
        Host.Wait(3);
        Assert.False(Shown(Role + "btnUpgrade"));
        Host.Click(Role + "goAdsUpgrade");
        Host.Step(2);
        Assert.Equal(11, Player.Level);
        // The ad breakthrough costs no exp: the 5 saved points are still there.
        Assert.Equal(5, Player.InfiniteExp);
        Assert.Equal("升级成功", TestGame.Text(Result + "txtTilte"));
        Assert.Equal("Lv.10", TestGame.Text(Result + "wndItemOld/txtLevel"));
        Assert.Equal("Lv.11", TestGame.Text(Result + "wndItemNew/txtLevel"));
        Assert.Equal("生命 +132", TestGame.Text(Result + "wndItemNew/txtAttr1"));
        Assert.True(Shown(Role + "btnUpgrade"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ImproveSpendsShardsAndNeedsThem()
    {
        // Level 40 with 19 shards of role 1001 against a cost of 10, per the "19/10" text.
        TestGame.Boot(prepare: () => { Saved(40); Shards(1001, 19); });
        Assert.Equal("进阶", TestGame.Text(Role + "btnImprove/txtImprove"));
        Assert.Equal("19/10", TestGame.Text(Role + "btnImprove/txtImproveCost"));
        Host.Click(Role + "btnImprove");
        Host.Step(1);
        Assert.Equal(2, Roles.Get(1001).Quality);
        // 19 − 10 = 9 shards left after one improve, fewer than the 10 the next step needs.
        Assert.Equal(9, BasePrefData<PlayerBag>.Instance.GetCount(1001));
        Assert.Equal("进阶成功", TestGame.Text(Result + "txtTilte"));
        Assert.Equal("攻击 7", TestGame.Text(Result + "wndItemNew/txtAttr2"));
        Assert.Equal("主属性：攻击+7", TestGame.Text(Role + "txtMainAttr"));
        Assert.Equal("80级可进阶", TestGame.Text(Role + "btnImprove/txtImprove"));

        Host.Click(Role + "btnImprove");
        Host.Step(1);
        // The second click is refused with 9 shards: quality stays 2.
        Assert.Equal(2, Roles.Get(1001).Quality);
        Assert.Equal("碎片不足", TestGame.Text(Hint));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BrowseUnlockAndSwitchRoleMovesTheLobbyModel()
    {
        // Four shards of role 1002, one short of the five its unlock costs.
        TestGame.Boot(prepare: () => { Saved(); Shards(1002, 4); });
        Host.Step(2);
        Assert.NotNull(Host.Find("UIModelRenderer/Role_1001_Dance(Clone)"));
        ClickItem(Role + "LoopListView", 1);
        Host.Step(2);
        Assert.Equal("摔跤手", TestGame.Text(Role + "txtName"));
        Assert.NotNull(Host.Find("UIModelRenderer/Role_1002_Dance(Clone)"));
        // Browsing to role 1002 loads its model while the current role's model stays.
        Assert.NotNull(Host.Find("UIModelRenderer/Role_1001_Dance(Clone)"));
        Assert.Equal("4/5", TestGame.Text(Role + "btnUnlock/txtUnlockCost"));
        Assert.False(Shown(Role + "btnUpgrade"));
        Host.Click(Role + "btnUnlock");
        Host.Step(1);
        Assert.False(Roles.Exists(1002));
        Assert.Equal("碎片不足", TestGame.Text(Hint));

        // Raising the existing stack to exactly 5 makes the unlock affordable; the unlock then
        // uses all of them, so the count is 0 afterwards.
        BasePrefData<PlayerBag>.Instance.Get("s1002").Num = 5;
        Host.Click(Role + "btnUnlock");
        Host.Step(1);
        Assert.True(Roles.Exists(1002));
        Assert.Equal(0, BasePrefData<PlayerBag>.Instance.GetCount(1002));
        Assert.Equal("切换", TestGame.Text(Role + "btnSwitch/txtSwitch"));

        Host.Click(Role + "btnSwitch");
        Host.Step(2);
        Assert.Equal(1002, Roles.Current);
        Assert.True(Shown(Role + "btnUpgrade"));
        // Switching makes 1002 current; the old role's lobby model is removed and goStatus moves
        // from item 0 to item 1.
        Assert.Null(Host.Find("UIModelRenderer/Role_1001_Dance(Clone)"));
        Assert.False(RoleItem(0).Find("goStatus").gameObject.activeSelf);
        Assert.True(RoleItem(1).Find("goStatus").gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void StatSheetListsThePlayersAttributes()
    {
        TestGame.Boot(prepare: () => Saved());
        // Opens the stat sheet directly with the player's summed attributes, not through a button.
        WndRoleDeatil.Instance.Open(Roles.GetPlayerAttr());
        Host.Step(1);
        string sheet = TestGame.Text("MgrMainUI/wndRoleDeatilMono/txtAttr");
        Assert.StartsWith("生命 +110", sheet);
        Assert.Contains("攻击 +15", sheet);
        Host.Click("MgrMainUI/wndRoleDeatilMono/btnClose");
        Assert.False(Shown("MgrMainUI/wndRoleDeatilMono"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void PlayerAttrsSumRoleLevelEquipRelicsAndBuffs()
    {
        TestGame.Boot(prepare: () =>
        {
            Saved(11);
            Roles.Get(1001).Quality = 2;
            Roles.Save();
            BasePrefData<PlayerBag>.Instance.Data.Add(new PlayerBag.Item { Uid = "h1", Id = 120001, Num = 1 });
            BasePrefData<PlayerEquip>.Instance.UseEquip(1, "h1");
        });
        // Added after boot, so the buff takes part in the sum without going through a save.
        WndAdBuffConfirmation.Instance.Data.Add(new PlayerBag.Attr { Id = (int)AttrType.Attack, Val = 3 });
        var attrs = SingletonManager.Ins.GetPlayerAttrs();
        // Health: (100 + 10 levels) * 1.2 + helmet 50 + relic 10; attack: (10 + 10) * 1.2 + main 7 + buff 3.
        Assert.Equal(132 + 50 + 10, attrs.GetVal(AttrType.Health));
        Assert.Equal(24 + 7 + 3, attrs.GetVal(AttrType.Attack));
        // Vitality gets no separate breakdown in this test; 36 is the expected sum for this setup.
        Assert.Equal(36, attrs.GetVal(AttrType.Vitality));
    }
}

/*
 * Checks the loaded reference tables and their lookups, including what an unknown id returns. It
 * also checks that language switching changes formatted texts. The role and leaderboard save data
 * are tested through their public calls, and a reload is forced by nulling the cached singleton to
 * prove that role changes persist. The leaderboard test also opens the ranking window twice and
 * compares the shown rows.
 */
using System.Collections;
using System.Linq;
using Player;
using Xunit;

/// <summary>
/// The reference tables as MgrRefData loads them, and the save data of roles and the leaderboard.
/// </summary>
public class TableTests
{
    [Fact]
    public void TablesLoadAndAnswerTheirLookUps()
    {
        TestGame.Boot();
        foreach (IList rows in new IList[]
        {
            RefLanguageList.Instance.refList, RefItemList.Instance.refList, RefRoleList.Instance.refList, RefRankList.Instance.refList,
            RefRankToUnLockList.Instance.refList, RefRelicList.Instance.refList, RefTaskList.Instance.refList, RefRandomNameList.Instance.refList,
            RefRandomAttrList.Instance.refList, RefAdsWeaponList.Instance.refList, RefAdsBuffList.Instance.refList, RefEnemiesList.Instance.refList,
            RefDropList.Instance.refList, RefIdleTrainingList.Instance.refList, RefIdleTutorialMissionList.Instance.refList, RefIdleDecorateList.Instance.refList,
        })
            Assert.NotEmpty(rows);

        Assert.Equal("Wrestler", RefRoleList.Instance.Get(1002).Name_enUS);
        // An id with no row returns null rather than throwing.
        Assert.Null(RefRoleList.Instance.Get(9));

        var items = RefItemList.Instance;
        Assert.Equal(111002, items.RandmonItem(ItemType.Weapon, 2).Id);
        Assert.Equal(122001, items.RandmonItem(ItemType.Helmet, 3).Id);
        // Asking for a quality with no items returns null.
        Assert.Null(items.RandmonItem(ItemType.Weapon, 9));
        Assert.Equal(new[] { 110002, 120001 }, items.GetSuit(1).Select(i => i.Id));

        var drops = RefDropList.Instance;
        for (int i = 0; i < 20; i++)
            Assert.Equal(2, drops.Random(2).Group);
        var rare = drops.Random(2, true).GetReward();
        Assert.Equal((RewardType.Item, 1005, 1L), (rare.RewardType, rare.Id, rare.Num));
        // An unknown group returns null.
        Assert.Null(drops.Random(99));

        GameSettings.SystemLanguage = GameSettings.gameDataLanguage_English;
        // The same text id is formatted with the argument in the current language, so switching
        // languages changes the result without reloading.
        Assert.Equal("Day 3", 1018.GetTxt(3));
        Assert.Equal("Not enough currency", Language.GetString(1010));
        GameSettings.SystemLanguage = GameSettings.gameDataLanguage_Chinese;
        Assert.Equal("第3天", 1018.GetTxt(3));
        Assert.Equal("货币不足", Language.GetString(1010));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RolesUnlockOnceSwitchAndImproveUpToTheTopQuality()
    {
        TestGame.Boot();
        var roles = BasePrefData<PlayerRole>.Instance;
        int first = RefRoleList.Instance.refList[0].Id;
        // A fresh player starts on the first role of the table, already unlocked.
        Assert.Equal(first, roles.Current);
        Assert.True(roles.Exists(first));

        roles.Improve(1002);
        // Improving a locked role does nothing and does not unlock it.
        Assert.False(roles.Exists(1002));
        roles.Unlock(1002);
        roles.Unlock(1002);
        // A second unlock of the same role adds no duplicate entry.
        Assert.Equal(1, roles.Data.Count(i => i.Id == 1002));
        Assert.Equal(1, roles.Get(1002).Quality);
        for (int i = 0; i < 10; i++)
            roles.Improve(1002);
        // Ten improves from quality 1 stop at QualityMax rather than going past it.
        Assert.Equal(PlayerRole.QualityMax, roles.Get(1002).Quality);
        roles.SetCurrent(1002);

        // Dropping the cached instance forces a reload from the save, which proves the improves
        // and the switch were saved.
        typeof(BasePrefData<PlayerRole>).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        var saved = BasePrefData<PlayerRole>.Instance;
        Assert.Equal((1002, PlayerRole.QualityMax), (saved.Current, saved.Get(1002).Quality));
        Assert.True(saved.Exists(first));
    }

    [Fact]
    public void LeaderboardSortsTheRecordsWithThePlayerByStars()
    {
        const string Wnd = "MgrMainUI/WndRankingMono/";
        TestGame.Boot();
        var records = BasePrefData<RankingData>.Instance;
        foreach (var (name, star) in new[] { ("C", 100), ("A", 300), ("B", 200) })
            records.Records.Add(new RankingData.Info { Name = name, RankStar = star, Score = star * 100 });
        records.Save();
        var rank = BasePrefData<PlayerRank>.Instance;
        rank.Name = "Me";
        rank.TopRankStar = 250;
        // 250 stars falls between 300 and 200, so the player ranks second.
        Assert.Equal(2, rank.GetRankingIndex());

        // The window is opened twice to check that reopening rebuilds the same four rows instead
        // of adding to them.
        for (int open = 0; open < 2; open++)
        {
            Host.Click("MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/btnRanking");
            var shown = Host.Find(Wnd + "gridView/content").GetComponentsInChildren<WndItemRanking>()
                .Select(i => i.txtNo.text + i.txtName.text);
            Assert.Equal(new[] { "1A", "2Me", "3B", "4C" }, shown);
            Assert.Equal("2", TestGame.Text(Wnd + "txtSelf1"));
            Host.Click(Wnd + "btnClose");
        }
        // The saved records still hold three entries; the player's row appears only in the shown
        // list.
        Assert.Equal(3, BasePrefData<RankingData>.Instance.GetRecord().Count);
        TestGame.AssertNoErrors();
    }
}

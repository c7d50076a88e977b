/*
 * Drives the equipment screen through the booted game and checks the saved bag, worn gear and gold
 * after each click. Boot seeds gold, bag items and an optional worn weapon inside the prepare
 * callback, so that data is saved before the game reads it. Shown reads back the item ids that a
 * loop grid displays, in order. Some tests change the live Bag or gold singletons after boot and
 * then click again, so the screen must read those values at click time.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class EquipTests
{
    /// <summary>
    /// Every lookup below finds windows by these hierarchy paths, so renaming a scene object breaks
    /// them.
    /// </summary>
    const string Equip = "MgrMainUI/scrollPanel/gridPanel/WndEquipMono/";
    const string Grid = Equip + "gridView";
    const string Detail = "MgrMainUI/wndEquipDetailMono/";
    const string List = "MgrMainUI/wndEquipListMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    /// <summary>
    /// Both read the live saved-data singletons, so assertions see what the game wrote without
    /// reloading.
    /// </summary>
    static PlayerBag Bag => BasePrefData<PlayerBag>.Instance;
    static PlayerEquip Worn => BasePrefData<PlayerEquip>.Instance;

    /// <summary>A saved player whose bag holds the items (uid, id), gold as given.</summary>
    static void Boot(int gold, (string uid, int id)[] items, string wornWeapon = null)
    {
        TestGame.Boot(prepare: () =>
        {
            RoleTests.Saved();
            BasePrefData<PlayerData>.Instance.InfiniteGold = gold;
            BasePrefData<PlayerData>.Instance.Save();
            // Each item goes in with Num 1, so copies of one id stay separate entries with their
            // own uid.
            foreach (var (uid, id) in items) Bag.Data.Add(new PlayerBag.Item { Uid = uid, Id = id, Num = 1 });
            Bag.Save();
            // This puts the uid in the first weapon slot before boot, so that item starts worn.
            if (wornWeapon != null) Worn.UseWeapon(0, wornWeapon);
        });
    }

    /// <summary>The item ids the bag grid shows, in order.</summary>
    static int[] Shown(string grid = Grid)
    {
        var view = Host.Find(grid).GetComponent<SuperScrollView.LoopGridView>();
        // This probes display indices 0 to 19 and stops at the first null, so at most 20 ids are
        // read and any gap ends the list.
        return Enumerable.Range(0, 20).Select(view.GetShownItemByItemIndex).TakeWhile(i => i != null).Select(i => i.GetComponent<WndItemBag>().Data.Id).ToArray();
    }

    [Fact]
    public void BagGridShowsUnwornGearByType()
    {
        Boot(1000, new[] { ("w1", 110002), ("w2", 111002), ("h1", 120001), ("s1", 1001) });
        // The default tab lists gear only, without the 1001 item, with 111002 ahead of 110002 and
        // weapons ahead of the helmet.
        Assert.Equal(new[] { 111002, 110002, 120001 }, Shown());
        Host.Toggle(Equip + "ToggleWeapon");
        // One frame lets the toggle refresh the grid before it is read.
        Host.Step(1);
        Assert.Equal(new[] { 111002, 110002 }, Shown());
        Host.Toggle(Equip + "ToggleHelmet");
        Host.Step(1);
        Assert.Equal(new[] { 120001 }, Shown());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DetailEquipsAndTheListFillsAnEmptySlot()
    {
        Boot(1000, new[] { ("w1", 110002), ("h1", 120001) });
        RoleTests.ClickItem(Grid, 0);
        Assert.Equal("木剑", TestGame.Text(Detail + "wndItem/txtName"));
        Host.Click(Detail + "btnUse");
        Host.Step(1);
        Assert.Equal("w1", Worn.GetWeaponUid(0));
        // Equipping from the detail closes the detail window and puts the item's icon in the first
        // weapon slot.
        Assert.False(RoleTests.Shown(Detail));
        Assert.Equal("Icon_Sword_1", Host.Find(Equip + "gridWeapons/Weapon1/imgIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);

        // Clicking the empty helmet slot opens the list window, filled with the bag's helmets
        // only.
        Host.Click(Equip + "gridEquips/Helmet/imgQuality");
        Host.Step(1);
        Assert.Equal(new[] { 120001 }, Shown(List + "gridView"));
        Host.Click(List + "gridView/content/Item0(Clone)/btnUse");
        Host.Step(1);
        Assert.Equal("h1", Worn.GetUid((int)ItemType.Helmet));
        // With both items worn, the bag grid is empty, because worn gear is not listed.
        Assert.Empty(Shown());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void OneKeyEquipWearsTheBest()
    {
        Boot(1000, new[] { ("w1", 110002), ("w2", 111002), ("h1", 120001) });
        Host.Click(Equip + "btnUse");
        Host.Step(1);
        // One-key equip puts w2 (111002) in the first slot ahead of w1, which is the only item
        // left in the bag.
        Assert.Equal("w2", Worn.GetWeaponUid(0));
        Assert.Equal("h1", Worn.GetUid((int)ItemType.Helmet));
        Assert.Equal(new[] { 110002 }, Shown());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void OneKeyUpgradeMergesThreeCopiesForGold()
    {
        Boot(1000, new[] { ("w1", 110002), ("w2", 110002), ("w3", 110002), ("w4", 110002), ("h1", 120001), ("h2", 120001) });
        Host.Click(Equip + "btnUpgrade");
        Host.Step(1);
        // Of the four 110002 copies, one triple merges into 111002 and one copy stays. The two
        // helmets are too few to merge. Gold drops from 1000 to 900, so that one merge cost 100.
        Assert.Equal(new[] { 111002, 110002, 120001, 120001 }, Shown());
        Assert.Equal(900, BasePrefData<PlayerData>.Instance.InfiniteGold);

        Bag.Data.Add(new PlayerBag.Item { Uid = "h3", Id = 120001, Num = 1 });
        // With 99 gold, which is below the 100 that a merge cost above, the three helmet copies
        // stay unmerged.
        BasePrefData<PlayerData>.Instance.InfiniteGold = 99;
        Host.Click(Equip + "btnUpgrade");
        Host.Step(1);
        Assert.Equal(3, Bag.GetMaterials(120001).Count);

        // Gold for one merge merges one triple of six copies.
        Bag.Data.AddRange(new[] { "h4", "h5", "h6" }.Select(uid => new PlayerBag.Item { Uid = uid, Id = 120001, Num = 1 }));
        // Gold is set to exactly one helmet merge's cost. With six copies, only one triple merges,
        // leaving three copies and zero gold.
        BasePrefData<PlayerData>.Instance.InfiniteGold = Worn.GetUpgradeCost(RefItemList.Instance.Get(120001).Quality);
        Host.Click(Equip + "btnUpgrade");
        Host.Step(1);
        Assert.Equal(3, Bag.GetMaterials(120001).Count);
        Assert.Equal(0, BasePrefData<PlayerData>.Instance.InfiniteGold);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DetailUpgradeNeedsThreeCopiesAndGold()
    {
        Boot(99, new[] { ("w1", 110002), ("w2", 110002) });
        RoleTests.ClickItem(Grid, 0);
        // With two copies owned, the material counter reads 1/2.
        Assert.Equal("1/2", TestGame.Text(Detail + "wndItemMaterial/txtExp"));
        Host.Click(Detail + "btnUpgrade");
        // With too few copies, the click only shows a hint.
        Assert.Equal("材料不足", TestGame.Text(Hint));

        Bag.Data.Add(new PlayerBag.Item { Uid = "w3", Id = 110002, Num = 1 });
        Host.Click(Detail + "btnUpgrade");
        // With three copies but 99 gold, a different hint shows and all three copies remain.
        Assert.Equal("金币不足", TestGame.Text(Hint));
        Assert.Equal(3, Bag.GetMaterials(110002).Count);

        BasePrefData<PlayerData>.Instance.InfiniteGold = 100;
        Host.Click(Detail + "btnUpgrade");
        Host.Step(1);
        // At 100 gold the three copies become one 111002 and the gold runs to 0. The detail then
        // shows the merged item's level.
        Assert.Equal(111002, Bag.Data.Single().Id);
        Assert.Equal(0, BasePrefData<PlayerData>.Instance.InfiniteGold);
        Assert.Equal("Lv.2", TestGame.Text(Detail + "wndItem/txtNum"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void WeaponReplacesAWornOneWhenTheSlotsAreFull()
    {
        Boot(1000, new[] { ("w1", 111002), ("w2", 110002) }, "w1");
        RoleTests.ClickItem(Grid, 0);
        Host.Click(Detail + "btnUse");
        Host.Step(1);
        // The only open weapon slot already holds w1, so equipping w2 raises the mask and leaves
        // w1 worn.
        Assert.True(RoleTests.Shown(Equip + "goMask"));
        Assert.Equal("w1", Worn.GetWeaponUid(0));
        // Clicking the worn slot while the mask shows swaps the weapons: w2 goes in and w1
        // (111002) goes back to the bag.
        Host.Click(Equip + "gridWeapons/Weapon1");
        Host.Step(1);
        Assert.Equal("w2", Worn.GetWeaponUid(0));
        Assert.False(RoleTests.Shown(Equip + "goMask"));
        Assert.Equal(new[] { 111002 }, Shown());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void WeaponSlotsUnlockByRank()
    {
        Boot(1000, new[] { ("w1", 110002), ("w2", 110002) });
        // At the boot rank the second slot is locked, so the click only shows the unlock hint and
        // the list stays shut.
        Host.Click(Equip + "gridWeapons/Weapon2/imgQuality");
        Assert.Equal("青铜5解锁", TestGame.Text(Hint));
        Assert.False(RoleTests.Shown(List));

        // This reboot raises the rank level to 5 and seeds no bag items. The same click then opens
        // the list and the weapon slot count becomes 2.
        TestGame.Boot(prepare: () => { RoleTests.Saved(); BasePrefData<PlayerRank>.Instance.Level = 5; BasePrefData<PlayerRank>.Instance.Save(); });
        Host.Click(Equip + "gridWeapons/Weapon2/imgQuality");
        Host.Step(1);
        Assert.True(RoleTests.Shown(List));
        Assert.Equal(2, Worn.WeaponCount);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BagWindowListsEveryItemAndOpensDetails()
    {
        Boot(1000, new[] { ("s1", 1001), ("w1", 110002) }, "w1");
        Host.Click("MgrMainUI/scrollPanel/gridPanel/wndRoleMono/btnBag");
        Host.Step(1);
        // The bag window lists every item, including the non-gear 1001 and the worn w1.
        Assert.Equal(new[] { 1001, 110002 }, Shown("MgrMainUI/wndBagMono/gridView"));
        RoleTests.ClickItem("MgrMainUI/wndBagMono/gridView", 1);
        // Opening a detail from the bag hides the bag window, and closing the detail shows it
        // again.
        Assert.False(RoleTests.Shown("MgrMainUI/wndBagMono"));
        Assert.Equal("已装备", TestGame.Text(Detail + "goUsed/txtUsed"));
        Host.Click(Detail + "btnClose");
        Host.Step(1);
        Assert.True(RoleTests.Shown("MgrMainUI/wndBagMono"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void OldSaveBootsWithItsGearMovedToItsSlot()
    {
        TestGame.Boot(prepare: () =>
        {
            RoleTests.Saved();
            // These are old-format saves in which the helmet's equip entry sits at Pos 3.
            PlayerPrefs.SetString("PlayerBag", "{\"Data\":[{\"Uid\":\"h1\",\"Id\":20003,\"Num\":1}]}");
            PlayerPrefs.SetString("PlayerEquip", "{\"Data\":[{\"Pos\":3,\"Uid\":\"h1\"}]}");
        });
        // After loading, the same uid reports position 1.
        Assert.Equal(1, Worn.GetPos("h1"));
        TestGame.AssertNoErrors();
    }
}

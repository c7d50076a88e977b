using System;
using Player;
using UnityEngine;
using Xunit;

public class ShopTests
{
    const string Shop = "MgrMainUI/scrollPanel/gridPanel/wndAdShopMono/transContent/";
    const string Equip = Shop + "DailyShop/dailyShopEquip/";
    const string Skin = Shop + "DailyShop/dailyShopSkin/";
    const string Reward = "MgrMainUI/wndChestRewardMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    static PlayerData Player => BasePrefData<PlayerData>.Instance;

    /// <summary>A saved player past the tutorial with the shop open (three games played), on role 1001.</summary>
    internal static void Boot(int diamond = 500, int skinCoin = 0, long gold = 1000, bool ads = false, Action prepare = null)
    {
        // The extra prepare runs last inside the boot's prepare, so it can override the default
        // save and add stocks or gift counts before the tables load.
        TestGame.Boot(ads: ads, prepare: () =>
        {
            GameSettings.SystemLanguage = "Chinese";
            Player.Uid = "test";
            Player.GameCount = 3;
            Player.InfiniteGold = gold;
            Player.Diamond = diamond;
            Player.SkinCoin = skinCoin;
            Player.Save();
            BasePrefData<PlayerRole>.Instance.Unlock(1001);
            BasePrefData<PlayerRole>.Instance.SetCurrent(1001);
            prepare?.Invoke();
        });
        // One second of waiting lets the shop build its lists before a test reads them.
        Host.Wait(1);
    }

    /// <summary>
    /// A path that finds nothing counts as hidden, so this also covers windows that were never
    /// created.
    /// </summary>
    internal static bool Shown(string path) => Host.Find(path)?.activeInHierarchy ?? false;

    /// <summary>A time earlier today (up to a minute ago), so saved daily counts still hold.</summary>
    static long EarlierToday => CommonFunction.GetNowLongTime() - Math.Min(60, (long)DateTime.Now.TimeOfDay.TotalSeconds);

    static void SavedGift(string key, int count)
    {
        // Gift counts are keyed by the gift's name plus these suffixes; stamping the open time
        // today is what keeps the count from being treated as another day's.
        PlayerPrefs.SetInt(key + "_openCount", count);
        PlayerPrefs.SetString(key + "_openTime", EarlierToday.ToString());
    }

    /// <summary>A saved daily shop stock of goods (item id, currency).</summary>
    static void SavedStock(DailyShopGoods.ShopType type, int count, long timespan, params (int id, RewardType currency)[] goods)
    {
        // Each shop saves under "DailyShop" plus its type number, with its refresh count and the
        // time its stock runs out.
        var shop = new DailyShopGoods { Key = "DailyShop" + (int)type, Count = count, Timespan = timespan };
        for (int i = 0; i < goods.Length; i++)
            shop.Data.Add(new DailyShopGoods.Info { Uid = i, Id = goods[i].id, Currency = goods[i].currency, Num = type == DailyShopGoods.ShopType.Skin ? 10 : 1 });
        shop.Save();
    }

    static void SavedStocks()
    {
        // An hour ahead, so neither stock expires and restocks during the test.
        long later = CommonFunction.GetNowLongTime() + 3600;
        SavedStock(DailyShopGoods.ShopType.Equip, 5, later, (111002, RewardType.Gold), (121001, RewardType.Diamond));
        SavedStock(DailyShopGoods.ShopType.Skin, 5, later, (1001, RewardType.SkinCoin));
    }

    [Fact]
    public void FreeGiftWithoutAnAdShowsTheHint()
    {
        Boot();
        Host.Click(Shop + "Gift/adsDiamond/goBtnAdOpen");
        // Waits past the ad attempt; with no ad loaded, the diamonds stay 500 and no reward window
        // opens.
        Host.Wait(8.5f);
        Assert.True(Shown("MgrMainUI/wndNewHintMono"));
        Assert.Equal("广告未加载，请稍后再试", TestGame.Text(Hint));
        Assert.Equal(500, Player.Diamond);
        Assert.False(Shown(Reward));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void FreeGiftsGrantTheirRewardsByAd()
    {
        Boot(ads: true);
        Host.Click(Shop + "GameChest/gameChestAd/goBtnAdOpen");
        Host.Wait(3);
        // After the ad the chest reward window shows four left, and the test clicks the mask five
        // times to open the rest.
        Assert.Equal("剩余4个", TestGame.Text(Reward + "goGameChestCount/txtGameChestCount"));
        for (int i = 0; i < 5; i++)
            Host.Click(Reward + "imgGameChestMask");
        Host.Wait(2);
        Host.Click(Reward + "goButton/btnReturn");
        InfiniteNumber gold = Player.InfiniteGold;
        // Only a lower bound is checked, because the chest reward varies; the 1000 starting gold
        // has grown by at least 400.
        Assert.True(gold >= 1400);

        Host.Click(Shop + "Gift/adsDiamond/goBtnAdOpen");
        Host.Wait(3);
        Assert.Equal(550, Player.Diamond);
        Assert.Equal("x50", TestGame.Text(Reward + "goRewardItem/wndItem/txtNum"));
        Host.Click(Reward + "goButton/btnReturn");
        // The diamond gift adds exactly 50 (500 → 550) and leaves the gold from the chest
        // untouched.
        Assert.Equal(gold, Player.InfiniteGold);

        Host.Click(Shop + "Gift2/adsSkinCoin/goBtnAdOpen");
        Host.Wait(1);
        // The skin coin gift is checked by range, from 0 coins, with one of its five daily uses
        // spent.
        Assert.InRange(Player.SkinCoin, 13, 18);
        Assert.Equal("剩余次数4/5", TestGame.Text(Shop + "Gift2/adsSkinCoin/txtResidual"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void FreeGiftsCapDailyAndTheShopRedDotFollows()
    {
        // Gift counts saved as opened earlier today: the skin coin gift is shown capped, and the
        // diamond gift shows one use left.
        Boot(ads: true, prepare: () => { SavedGift("diamond", 4); SavedGift("role", 5); SavedGift("gameChest", 5); });
        const string RedDot = "MgrMainUI/scrollPanel/tranItemGrid/goItem/imgRedDot";
        Assert.True(Shown(RedDot));
        Assert.True(Shown(Shop + "Gift2/adsSkinCoin/goCountDownMask"));
        Assert.Equal("今日次数已达上限", TestGame.Text(Shop + "Gift2/adsSkinCoin/goCountDownMask/txtCountDown"));
        Assert.Equal("1", TestGame.Text(Shop + "Gift/adsDiamond/goTipFree/txtTipFree"));

        Host.Click(Shop + "Gift/adsDiamond/goBtnAdOpen");
        Host.Wait(3);
        Assert.Equal(550, Player.Diamond);
        // Using the last diamond gift clears the shop's red dot, which was shown while that gift
        // was still free.
        Assert.False(Shown(RedDot));
        Host.Click(Reward + "goButton/btnReturn");
        Host.Click(Shop + "Gift/adsDiamond/goBtnAdOpen");
        Host.Wait(1);
        Assert.Equal("今日次数已达上限", TestGame.Text(Hint));
        // The capped diamond gift is refused with a hint and the balance stays 550.
        Assert.Equal(550, Player.Diamond);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void GloryChestIsBoughtFromItsPreviewFor300Diamonds()
    {
        Boot();
        Host.Click(Shop + "GameChest/gameChestTipDiamond");
        Assert.Equal("荣耀宝箱", TestGame.Text("MgrMainUI/WndGameChestMono/txtChest"));
        Assert.False(Shown("MgrMainUI/WndGameChestMono/btnShopOpen1"));
        Assert.False(Shown("MgrMainUI/WndGameChestMono/btnOpen"));
        Host.Click("MgrMainUI/WndGameChestMono/btnShopOpen2");
        Assert.False(Shown("MgrMainUI/WndGameChestMono"));
        // 500 − 300 = 200 diamonds, taken as soon as the preview's buy button is clicked and the
        // window closes.
        Assert.Equal(200, Player.Diamond);
        Host.Wait(3);
        Assert.Equal("剩余5个", TestGame.Text(Reward + "goGameChestCount/txtGameChestCount"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DiamondsBuyGoldAfterConfirmation()
    {
        Boot();
        Host.Click(Shop + "Gold/diamond2Gold1/goBtn");
        Assert.Equal("花费60钻石兑换445金币？", TestGame.Text("MgrMainUI/wndNewConfirmationMono/txtMessage"));
        Host.Click("MgrMainUI/wndNewConfirmationMono/btnYes");
        // 500 − 60 = 440 diamonds and 1000 + 445 = 1445 gold, as the confirmation text states.
        Assert.Equal(440, Player.Diamond);
        Assert.Equal(1445, Player.InfiniteGold.Value);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyShopsSellForGoldDiamondsAndSkinCoins()
    {
        // With the stocks from SavedStocks: the first equip good is sold for gold, the clone for
        // diamonds, and the skin good for skin coins.
        Boot(skinCoin: 60, gold: 3000, prepare: SavedStocks);
        Assert.Equal("2500", TestGame.Text(Equip + "tranGrid/WndItemDailyGoods/goBuy/txtCost"));
        Host.Click(Equip + "tranGrid/WndItemDailyGoods/goBuy");
        Host.Click(Equip + "tranGrid/WndItemDailyGoods(Clone)/goBuy");
        Host.Click(Skin + "tranGrid/WndItemDailyGoods/goBuy");
        // Traced costs: gold 3000 − 2500 = 500, diamonds 500 − 100 = 400, skin coins 60 − 50 = 10.
        Assert.Equal((500.0, 400, 10), (Player.InfiniteGold.Value, Player.Diamond, Player.SkinCoin));
        PlayerBag bag = BasePrefData<PlayerBag>.Instance;
        Assert.Equal((1, 1, 10), (bag.GetCount(111002), bag.GetCount(121001), bag.GetCount(1001)));
        Assert.True(Shown(Equip + "tranGrid/WndItemDailyGoods/goPurchased"));
        Assert.False(Shown(Skin + "tranGrid/WndItemDailyGoods/goBuy"));
        // The purchase is saved on the stock itself, so reloading the skin shop still marks it as
        // bought.
        Assert.True(DailyShopGoods.Load(DailyShopGoods.ShopType.Skin).Data[0].Purchased);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BuyingWithoutEnoughCurrencyIsRefusedAndChangesNothing()
    {
        // Fifty diamonds with 1000 gold: the chest, the diamond good, the skin good and the
        // exchange are all unaffordable.
        Boot(diamond: 50, prepare: SavedStocks);
        Host.Click(Shop + "GameChest/gameChestDiamond/goBtnOpen");
        Assert.Equal("货币不足", TestGame.Text(Hint));
        Assert.False(Shown(Reward));
        Host.Click(Equip + "tranGrid/WndItemDailyGoods(Clone)/goBuy");
        Host.Click(Skin + "tranGrid/WndItemDailyGoods/goBuy");
        Host.Click(Shop + "Gold/diamond2Gold1/goBtn");
        Host.Click("MgrMainUI/wndNewConfirmationMono/btnYes");
        // Gold goods that the player can't afford offer the ad purchase instead.
        Assert.False(Shown(Equip + "tranGrid/WndItemDailyGoods/goBuy"));
        Assert.True(Shown(Equip + "tranGrid/WndItemDailyGoods/goAdBuy"));
        // The starting balances are unchanged, nothing was added to the bag and no good is marked
        // purchased.
        Assert.Equal((1000.0, 50, 0), (Player.InfiniteGold.Value, Player.Diamond, Player.SkinCoin));
        Assert.Empty(BasePrefData<PlayerBag>.Instance.Data);
        Assert.DoesNotContain(DailyShopGoods.Load(DailyShopGoods.ShopType.Equip).Data, g => g.Purchased);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyShopRefreshesByAdWhileRefreshesLastAndRestocksOnTime()
    {
        Boot(ads: true, prepare: () =>
        {
            // The equip shop has no refreshes left but an hour of stock; the skin shop has one
            // refresh but its time is already past.
            SavedStock(DailyShopGoods.ShopType.Equip, 0, CommonFunction.GetNowLongTime() + 3600, (111002, RewardType.Gold));
            SavedStock(DailyShopGoods.ShopType.Skin, 1, CommonFunction.GetNowLongTime() - 1, (1001, RewardType.SkinCoin));
        });
        // The skin shop's time ran out: four new goods and five refreshes.
        Assert.Equal("刷新次数：5", TestGame.Text(Skin + "txtRefreshCount"));
        Assert.Equal(4, DailyShopGoods.Load(DailyShopGoods.ShopType.Skin).Data.Count);
        Host.Click(Skin + "btnRefresh");
        Host.Wait(1);
        // The ad refresh uses one of the five refreshes granted by the restock.
        Assert.Equal("刷新次数：4", TestGame.Text(Skin + "txtRefreshCount"));

        Host.Click(Equip + "btnRefresh");
        Host.Wait(1);
        Assert.Equal("刷新次数已用完", TestGame.Text(Hint));
        // The refused refresh keeps the equip shop's single saved good.
        Assert.Single(DailyShopGoods.Load(DailyShopGoods.ShopType.Equip).Data);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CurrencyExchangeCoversMissingGoldWithDiamonds()
    {
        Boot(diamond: 30);
        int paid = 0;
        // Asks for 5000 gold with 1000 held; the missing 4000 is priced at 40 diamonds, and the
        // callback counts each time payment goes through.
        CommonFunction.ProcessingPlayerGold(5000, false, () => paid++);
        Assert.Equal("40", TestGame.Text("MgrMainUI/wndCurrencyExchangeMono/txtCost"));
        Host.Click("MgrMainUI/wndCurrencyExchangeMono/btnExchange");
        Assert.Equal("货币不足", TestGame.Text(Hint));
        // With 30 diamonds against a cost of 40, nothing is paid or spent.
        Assert.Equal((0, 30, 1000.0), (paid, Player.Diamond, Player.InfiniteGold.Value));

        Player.Diamond = 100;
        Host.Click("MgrMainUI/wndCurrencyExchangeMono/btnExchange");
        // 100 − 40 = 60 diamonds; the exchanged 4000 plus the 1000 held cover 5000, leaving 0
        // gold, and the callback runs once.
        Assert.Equal((1, 60, 0.0), (paid, Player.Diamond, Player.InfiniteGold.Value));
        Assert.False(Shown("MgrMainUI/wndCurrencyExchangeMono"));
        TestGame.AssertNoErrors();
    }
}

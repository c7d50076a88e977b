// The host's scene table, MainUI: the shop tab's and the reward windows' inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupShop(MgrMainUI ui)
        {
            // The shop's sections under its scroll content: WndAdShop.OnInit shows the first five and
            // hides the rest and every "_IAP" one.
            WndAdShopMono s = ui.wndAdShopMono;
            Group(s.transContent, "Gift", s.txtTitleGift, s.adsDiamond);
            Group(s.transContent, "Gift2", s.txtTitleGift2, s.adsSkinCoin);
            Group(s.transContent, "GameChest", s.txtTitleGameChest, s.txtGameChestAd, s.gameChestAd, s.gameChestTipAd, s.txtGameChestDiamond, s.gameChestDiamond, s.gameChestTipDiamond);
            Group(s.transContent, "Gold", s.txtTitleGold, s.diamond2Gold1, s.diamond2Gold2);
            Group(s.transContent, "DailyShop", s.dailyShopEquip, s.dailyShopSkin);
            Group(s.transContent, "Chest", s.goRootChest, s.txtTitleChest, s.goChest, s.adsChestFree, s.adsChestNormal, s.adsChestEpic);
            Group(s.transContent, "Pack_IAP", s.rootIAPPack, s.txtTitleIAPPack, s.packNewbee, s.packCurrency, s.packChest, s.packRole);
            Group(s.transContent, "Subscription_IAP", s.rootIAPSubscription, s.txtTitleIAPSubscription, s.subscription, s.MonthCard1, s.MonthCard2);
            Group(s.transContent, "Chest_IAP", s.txtTitleIAPChest, s.IAPChest1, s.IAPChest2, s.IAPChest3, s.IAPChest4);
            Group(s.transContent, "Diamond_IAP", s.txtTitleIAPDiamond, s.purchaseItem1, s.purchaseItem2, s.purchaseItem3, s.purchaseItem4, s.purchaseItem5, s.purchaseItem6);
            Group(s.transContent, "Gold_IAP", s.txtTitleIAPGold, s.diamond2Gold3, s.diamond2Gold4, s.diamond2Gold5);

            // Each gift's labels sit in their buttons, badge and cooldown mask.
            WndDailyGiftMono d = ui.wndDailyGiftMono;
            foreach (WndItemAdsGift g in new[] { s.adsDiamond, s.adsSkinCoin, s.gameChestAd, s.gameChestDiamond, s.adsChestFree, s.adsChestNormal, s.adsChestEpic,
                s.IAPChest1, s.IAPChest2, s.IAPChest3, s.IAPChest4, d.adsDiamond, d.adsRole, d.adsExp })
            {
                Nest(g.goBtnAdOpen.transform, g.txtAdOpen);
                Nest(g.goTipFree.transform, g.txtTipFree);
                Nest(g.goBtnOpen.transform, g.imgCost, g.txtCost);
                Nest(g.goCountDownMask.transform, g.txtCountDown);
            }
            // The gifts given by ad alone have no paid button (so their ad button stays at the daily cap).
            foreach (WndItemAdsGift g in new[] { s.adsDiamond, s.adsSkinCoin, s.gameChestAd, d.adsDiamond, d.adsRole, d.adsExp })
            {
                Object.Destroy(g.goBtnOpen);
                g.goBtnOpen = null;
            }

            // The daily shops' kinds.
            s.dailyShopEquip.type = DailyShopGoods.ShopType.Equip;
            s.dailyShopSkin.type = DailyShopGoods.ShopType.Skin;
            // The goods views that they copy, each price and label in its button or mark.
            foreach (WndItemDailyShop shop in new[] { s.dailyShopEquip, s.dailyShopSkin })
            {
                WndItemDailyGoods goods = Engine.AddPlaceholderChild<WndItemDailyGoods>(shop.tranGrid, "WndItemDailyGoods");
                Nest(goods.goBuy.transform, goods.imgCost, goods.txtCost);
                Nest(goods.goAdBuy.transform, goods.txtAdBuy);
                Nest(goods.goPurchased.transform, goods.txtPurchased);
            }
            // Each pack's countdown label in its countdown.
            foreach (WndItemPurchasePack pack in new[] { s.packNewbee, s.packCurrency, s.packChest, s.packRole })
                Nest(pack.goCountdown.transform, pack.txtCountdown);

            // The reward window's slots (a chest's drops, doubled) and the opening effects that it
            // picks by chest quality.
            WndChestRewardMono r = ui.wndChestRewardMono;
            r.wndItems = Children<WndItemRewardMono>(r.goRewardItems.transform, "item1", "item2", "item3", "item4", "item5", "item6", "item7", "item8", "item9");
            r.wndRewards = Children<WndItemRewardMono>(r.gopackRewards.transform, "reward1", "reward2", "reward3");
            r.fxOpenChest = Array(new[] { 1, 2, 3, 4, 5 }, q => (GameObject)Resources.Blank(typeof(GameObject), "OpenChest_" + q));
            // The single reward in its row; the button bar (scaled in by the reveal), each price and label in its button.
            Nest(r.goRewardItem.transform, r.wndItem);
            Nest(r.goButton.transform, r.btnOpen, r.btnReturn);
            Nest(r.btnOpen.transform, r.goCost, r.goAds, r.txtOpen);
            Nest(r.btnReturn.transform, r.txtReturn);
            Nest(r.goCost.transform, r.imgCost, r.txtCost);
            Nest(r.goGameChestCount.transform, r.txtGameChestCount);
            Unclaimed(r.wndItems);
            Unclaimed(r.wndRewards);
            Unclaimed(r.wndItem, ui.wndUnLockPromptMono.rewardMono, ui.wndMonthCardRewardMono.rewardMono1, ui.wndMonthCardRewardMono.rewardMono2);

            // A lobby chest slot's states sit in its chest, each with its texts (an empty slot hides them all).
            WndItemGameChest c = ui.wndNewMainMono.itemGameChest;
            Nest(c.goChest.transform, c.imgChest, c.goUnlock, c.goCountdown, c.goAdOpen, c.goOpen);
            Nest(c.goUnlock.transform, c.txtUnlock, c.txtUnlockTime);
            Nest(c.goCountdown.transform, c.txtCountdown);
            Nest(c.goAdOpen.transform, c.txtAdOpen);
            Nest(c.goOpen.transform, c.txtOpen);

            // The seven days of the sign-in window, each day's labels in their marks; the window's labels in their buttons.
            WndDailyBonusMono bonus = ui.wndDailyBonusMono;
            foreach (WndItemDailyBonus day in Children<WndItemDailyBonus>(bonus.goGrid.transform, "day1", "day2", "day3", "day4", "day5", "day6", "day7"))
            {
                Nest(day.goWatchAds.transform, day.txtWatchAds);
                Nest(day.goClaimed.transform, day.txtClaimed);
            }
            Nest(bonus.btnRecv.transform, bonus.txtRecv);
            Nest(bonus.btnAdsRecv.transform, bonus.txtAdsRecv);

            // The unlock prompt: each label in its button or mark.
            WndUnLockPromptMono unlock = ui.wndUnLockPromptMono;
            Nest(unlock.btnConfirm.transform, unlock.txtConfirm);
            Nest(unlock.btnAds.transform, unlock.txtAds);
            Nest(unlock.goLockStatus.transform, unlock.txtLockStatus);
            Nest(unlock.goNew.transform, unlock.txtNew);

            // The offline and online reward windows: the claim label sits in its button, the income line in its own row.
            foreach (WndOfflineRewardMono w in new[] { ui.wndOfflineRewardMono, ui.wndOnlineRewardMono })
            {
                Nest(w.btnRecv.transform, w.txtRecv);
                Group(w.transform, "goIncome", w.txtIncome);
            }

            // Pop-up windows start closed.
            foreach (BaseMono wnd in new BaseMono[] { ui.wndChestRewardMono, ui.WndGameChestMono, ui.wndCurrencyExchangeMono, ui.wndDailyBonusMono,
                ui.wndOfflineRewardMono, ui.wndOnlineRewardMono, ui.wndDailyGiftMono, ui.wndUnLockPromptMono, ui.wndMonthCardRewardMono, ui.wndReturnGameMono, ui.wndWaittingMono })
                wnd.gameObject.SetActive(false);
        }

        /// <summary>A reward cell's claimed mark is saved hidden (only the rank row's ad reward shows it).</summary>
        static void Unclaimed(params WndItemRewardMono[] rewards)
        {
            foreach (WndItemRewardMono reward in rewards) reward.goRecved.SetActive(false);
        }

        /// <summary>A section object under parent holding the given objects.</summary>
        static void Group(Transform parent, string name, params Object[] parts) => Nest(Engine.AddPlaceholderChild<RectTransform>(parent, name), parts);

        /// <summary>Moves the given objects (GameObjects or components) under parent, as the scene file nests them.</summary>
        static void Nest(Transform parent, params Object[] parts)
        {
            foreach (Object o in parts)
                (o is GameObject go ? go.transform : ((Component)o).transform).SetParent(parent, false);
        }
    }
}

/*
 * Controls the shop window. OnInit limits the visible rows and wires ad gifts, a diamond purchase
 * and two chest previews. OnOpen loads the two chest items, fills texts and daily shops, and
 * starts a once-per-second ticker. Each tick fetches a network timestamp, passes it to the ad
 * gifts and daily shop countdowns, then rebroadcasts the shop red dot. Localized texts are
 * reapplied whenever the RefreshLocalText message arrives while listeners are registered.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WndAdShop : BaseWndSingleton<WndAdShop, WndAdShopMono>
{
    public int GoldMultiple { get; private set; }
    protected PrefValue<long> MonthCardReward1;
    protected PrefValue<long> MonthCardReward2;

    ItemData[] gameChest;
    protected override void AddListener()
    {
        Messenger.AddListener("RefreshLocalText", RefreshLocalText);
    }
    protected override void RemoveListener()
    {
        Messenger.RemoveListener("RefreshLocalText", RefreshLocalText);

    }
    /// <summary>
    /// Reads gameChest, which OnOpen fills before its own call here; chest names are coloured by
    /// item quality.
    /// </summary>
    private void RefreshLocalText()
    {
        CommonFunction.SetTxt(mono.txtTitleGift, 2221);
        mono.txtTitleGift.ForceRebuildLayout();
        CommonFunction.SetTxt(mono.txtTitleGift2, 2221);
        mono.txtTitleGift2.ForceRebuildLayout();

        mono.adsDiamond.RefreshLocalText(2041, 2002);
        mono.adsSkinCoin.RefreshLocalText(2317, 2002);

        CommonFunction.SetTxt(mono.txtTitleGameChest, 2310);
        mono.txtTitleGameChest.ForceRebuildLayout();
        CommonFunction.SetTxt(mono.txtGameChestAd, gameChest[0].Name_Local);
        mono.txtGameChestAd.SetColor(CommonFunction.GetQualityColor(gameChest[0].Quality));
        mono.gameChestAd.RefreshLocalText(2005, 2006);

        CommonFunction.SetTxt(mono.txtGameChestDiamond, gameChest[1].Name_Local);
        mono.txtGameChestDiamond.SetColor(CommonFunction.GetQualityColor(gameChest[1].Quality));
    }

    public override void OnInit(WndAdShopMono _wnd)
    {
        base.OnInit(_wnd);
        // The index counts every child, including hidden _IAP rows, so any child at index 5 or
        // later is hidden whatever its name.
        for (int i = 0; i < mono.transContent.childCount; i++)
        {
            Transform child = mono.transContent.GetChild(i);
            if (child.name.EndsWith("_IAP"))
            {
                child.SetVisible(false);
            }
            else if (i > 4) //营地界面只有前5个
            {
                child.SetVisible(false);
            }
            else
            {
                child.SetVisible(true);
            }
        }

        // The diamond gift grants 50 and shows reward "2_50", keeping the reward string in step
        // with the grant.
        mono.adsDiamond.SetGiftData("diamond", 5, 10, ADType.Ads_Shop_FreeDiamond,
            () =>
            {
                RefreshRedPoint();
                CommonFunction.ProcessingPlayerCT(50, true);
                WndChestReward.Instance.ShowReward("2_50");
            });

        mono.adsSkinCoin.SetGiftData("role", 5, 10, ADType.Ads_Shop_FreeItem,
            () =>
            {
                RefreshRedPoint();
                // The shown reward string carries the drawn amount, e.g. 12 gives "6_12".
                int rd = RandomTool.Range(10, 16);
                CommonFunction.ProcessingSkinCoin(rd, true);
                WndChestReward.Instance.ShowReward("6_" + rd);
            });

        mono.gameChestAd.SetGiftData("gameChest", 5, 0, ADType.Ads_Shop_FreeChestSilver, () =>
         {
             RefreshRedPoint();
             // Chest callbacks read gameChest when clicked, so they rely on OnOpen having filled
             // it.
             WndChestReward.Instance.OpenGameChest(gameChest[0].Id);
         });

        // The preview's confirm callback closes it and sends a synthetic pointer click to the ad
        // gift's open button, so the same ad flow runs as for a direct tap.
        mono.gameChestTipAd.SetClickEvent(() =>
        {
            WndGameChest.Instance.OnOpen(gameChest[0].Id, () =>
             {
                 WndGameChest.Instance.OnClose();
                 ExecuteEvents.Execute<IPointerClickHandler>(mono.gameChestAd.goBtnAdOpen, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
             }, null);
        });

        // Passes 300; a completed purchase opens the second chest.
        mono.gameChestDiamond.SetPurchaseData(300, () =>
        {
            WndChestReward.Instance.OpenGameChest(gameChest[1].Id);
        });

        mono.gameChestTipDiamond.SetClickEvent(() =>
        {
            WndGameChest.Instance.OnOpen(gameChest[1].Id, null, () =>
            {
                WndGameChest.Instance.OnClose();
                ExecuteEvents.Execute<IPointerClickHandler>(mono.gameChestDiamond.goBtnOpen, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            });
        });
    }

    /// <summary>
    /// Hides the purchase pack root only when all four packs are inactive, then rebuilds the
    /// layout.
    /// </summary>
    private void CheckPackVisable()
    {
        if (
            !mono.packNewbee.gameObject.activeSelf
            && !mono.packChest.gameObject.activeSelf
            && !mono.packCurrency.gameObject.activeSelf
            && !mono.packRole.gameObject.activeSelf
            )
        {
            mono.rootIAPPack.SetActive(false);
        }
        mono.transContent.ForceRebuildLayout();
    }

    private void SetPackValidDate()
    {
        mono.packNewbee.SetValidDate(48);
        mono.packRole.SetValidDate(24);
    }

    /// <summary>
    /// WaitForSecondsRealtime keeps the one-second pace regardless of timeScale; the loop ends once
    /// mono is null.
    /// </summary>
    private IEnumerator ShopTicker()
    {
        while (mono != null)
        {
            RefreshChestState();
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        RefresfGoldItem();
        // Chest items 2003 and 2005 are looked up on first open only and then cached.
        if (gameChest == null)
        {
            gameChest = new ItemData[2];
            gameChest[0] = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.Find(i => i.Id == 2003);
            gameChest[1] = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.Find(i => i.Id == 2005);
        }
        mono.dailyShopEquip?.SetData();
        mono.dailyShopSkin?.SetData();
        RefreshLocalText();
        mono.StartCoroutine(ShopTicker());

        RefreshRedPoint();
    }

    public void RefreshChestState()
    {
        SingletonManager.Ins.OnGetNetWebTimeStamp((dt) =>
        {
            mono.adsDiamond.RefreshState(dt);
            mono.adsSkinCoin.RefreshState(dt);
            mono.gameChestAd.RefreshState(dt);
            RefreshRedPoint();

            mono.dailyShopEquip?.Countdown(dt);
            mono.dailyShopSkin?.Countdown(dt);
        }, true);
    }

    /// <summary>
    /// Broadcasts "1" while any of the three ad gifts has uses left (Count below MaxCount),
    /// otherwise an empty string.
    /// </summary>
    private void RefreshRedPoint()
    {
        if (mono.adsDiamond.MaxCount > mono.adsDiamond.Count.Value ||
            mono.adsSkinCoin.MaxCount > mono.adsSkinCoin.Count.Value
            || mono.gameChestAd.MaxCount > mono.gameChestAd.Count.Value
            )
        {
            Messenger<string>.Broadcast("RefreshRedDot_SHOP", "1");
        }
        else
        {
            Messenger<string>.Broadcast("RefreshRedDot_SHOP", "");
        }
    }

    /// <summary>
    /// Gold amounts come from GetRewardGold with multipliers 4.45 and 11.13, paired with 60 and
    /// 100.
    /// </summary>
    public void RefresfGoldItem()
    {
        mono.diamond2Gold1.SetData(SingletonManager.Ins.GetRewardGold(4.45f), 60);
        mono.diamond2Gold2.SetData(SingletonManager.Ins.GetRewardGold(11.13f), 100);
    }

    public void CheckMonthCardReward()
    {

    }

    public void SetIAPActive()
    {

    }

    /// <summary>
    /// Acts on the first ScrollRect under the window; 0 is the bottom and 1 the top.
    /// </summary>
    public void ScrollTo(float value)
    {
        mono.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = value;
    }
}

/*
 * Drives the shop screen and its reusable gift slot. The window component holds inspector
 * references to every section. When opened as an MDI tab, it hands off to WndAdShop and swaps the
 * top bar's currency display. WndItemAdsGift is one claimable slot: its claim count and last claim
 * time live in PlayerPrefs, and a rewarded ad or a diamond price grants it. RefreshState or
 * RefreshChestState, given a network timestamp, turn the count, the daily reset and the cooldown
 * into the mask, countdown text and button visibility. SetGiftData must run before the refresh
 * methods or SetAdsCoolingData, since it creates the persisted values they read.
 */
using Newtonsoft.Json;
using Pathfinding;
using TMPro;
using UnityEngine;

public class WndAdShopMono : BaseMono
{
    public Transform transContent;

    [Header("宝箱")]
    public GameObject goRootChest;
    public TextMeshProUGUI txtTitleChest;
    public GameObject goChest;
    public WndItemAdsGift adsChestFree;
    public WndItemAdsGift adsChestNormal;
    public WndItemAdsGift adsChestEpic;

    [Header("兑换金币")]
    public TextMeshProUGUI txtTitleGold;
    public WndItemDiamond2Gold diamond2Gold1;
    public WndItemDiamond2Gold diamond2Gold2;

    [Header("IAP版礼包")]
    public GameObject rootIAPPack;
    public TextMeshProUGUI txtTitleIAPPack;
    public WndItemPurchasePack packNewbee;
    public WndItemPurchasePack packCurrency;
    public WndItemPurchasePack packChest;
    public WndItemPurchasePack packRole;

    [Header("IAP版订阅")]
    public GameObject rootIAPSubscription;
    public TextMeshProUGUI txtTitleIAPSubscription;
    public WndItemSubscription subscription;
    public WndItemMonthCard MonthCard1;
    public WndItemMonthCard MonthCard2;

    [Header("IAP版宝箱")]
    public TextMeshProUGUI txtTitleIAPChest;
    public WndItemAdsGift IAPChest1;
    public WndItemAdsGift IAPChest2;
    public WndItemAdsGift IAPChest3;
    public WndItemAdsGift IAPChest4;

    [Header("IAP版钻石")]
    public TextMeshProUGUI txtTitleIAPDiamond;
    public WndItemPurchaseDiamond purchaseItem1;
    public WndItemPurchaseDiamond purchaseItem2;
    public WndItemPurchaseDiamond purchaseItem3;
    public WndItemPurchaseDiamond purchaseItem4;
    public WndItemPurchaseDiamond purchaseItem5;
    public WndItemPurchaseDiamond purchaseItem6;

    [Header("IAP版金币")]
    public TextMeshProUGUI txtTitleIAPGold;
    public WndItemDiamond2Gold diamond2Gold3;
    public WndItemDiamond2Gold diamond2Gold4;
    public WndItemDiamond2Gold diamond2Gold5;

    [Header("新版商店")]

    public TextMeshProUGUI txtTitleGift;

    public WndItemAdsGift adsDiamond;

    public TextMeshProUGUI txtTitleGift2;

    public WndItemAdsGift adsSkinCoin;

    public TextMeshProUGUI txtTitleGameChest;

    public TextMeshProUGUI txtGameChestAd;
    public WndItemAdsGift gameChestAd;
    public GameObject gameChestTipAd;

    public TextMeshProUGUI txtGameChestDiamond;
    public WndItemAdsGift gameChestDiamond;
    public GameObject gameChestTipDiamond;

    [Space]
    public WndItemDailyShop dailyShopEquip;
    public WndItemDailyShop dailyShopSkin;

    public override void OpenAsMdiWnd()
    {
        WndAdShop.Instance.OnOpen();

        // Registers this window with ScrollRepeater's drag handling, passing true.
        ScrollRepeater.RegistOnDrag(this, true);
    }

    public override void OnMdiSelected(bool value)
    {
        WndNewMainMono mono = WndNewMain.Instance.mono;

        // While the shop tab is selected, the skin coin display replaces the experience display;
        // deselecting swaps them back.
        mono.goExp.SetActive(!value);
        mono.goSkinCoin.SetActive(value);
    }
}


/// <summary>
/// 获得钻石，跟广告宝箱
/// </summary>
public class WndItemAdsGift : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public TextMeshProUGUI txtResidual;

    [Space]
    public GameObject goBtnAdOpen;
    public TextMeshProUGUI txtAdOpen;
    public GameObject goTipFree;
    public TextMeshProUGUI txtTipFree;

    [Space]
    public GameObject goBtnOpen;
    public UnityEngine.UI.Image imgCost;
    public TextMeshProUGUI txtCost;

    [Space]
    public GameObject goCountDownMask;
    public TextMeshProUGUI txtCountDown;

    /// <summary>
    /// Both are null until SetGiftData creates them. RefreshLocalText checks for that; the other
    /// methods assume it.
    /// </summary>
    public PrefValue<int> Count { get; private set; }
    public PrefValue<long> OpenTime { get; private set; }

    /// <summary>
    /// 领取上限
    /// </summary>
    public int MaxCount { get; private set; }
    /// <summary>
    /// 冷却时长
    /// </summary>
    public long CoolTime { get; private set; }
    /// <summary>
    /// AdCoolTime is the amount one extra ad takes off the cooldown, and 0 disables that skip.
    /// canAdCool becomes true only when AdCoolTime is above 0 and a claim exists, and it is cleared
    /// once the cooldown runs out.
    /// </summary>
    public int AdCoolTime { get; private set; }
    public bool canAdCool { get; private set; }

    public bool ShortTime;

    /// <summary>
    /// Holds the remaining cooldown from the latest RefreshState or RefreshChestState; it is 0 once
    /// the cooldown has passed.
    /// </summary>
    private int countDown;

    /// <summary>
    /// 刷新文本
    /// </summary>
    /// <param name="title"></param>
    /// <param name="desc"></param>
    public void RefreshLocalText(int title, int desc = 0)
    {
        CommonFunction.SetTxt(txtTitle, title);

        if (desc > 0)
            CommonFunction.SetTxt(txtDesc, desc);

        // Count is null before SetGiftData, and in that case only the title and description are
        // set.
        if (Count != null)
        {
            CommonFunction.SetTxt(txtAdOpen, canAdCool ? 2149 : 2010);
            // Shows the claims remaining. For example, MaxCount 3 with Count 1 shows 2 of 3.
            CommonFunction.SetTxt(txtResidual, 2009, MaxCount - Count.Value, MaxCount);

            if (MaxCount == Count.Value)
                CommonFunction.SetTxt(txtCountDown, 2017);
            else
                CommonFunction.SetTxt(txtCountDown, 2011, CommonFunction.ParseSecondsToString(countDown));
        }
    }

    /// <summary>
    /// 设置领取方式为广告
    /// </summary>
    /// <param name="prefKey"></param>
    /// <param name="maxCount"></param>
    /// <param name="coolTime"></param>
    /// <param name="adType"></param>
    /// <param name="openEvent"></param>
    public void SetGiftData(string prefKey, int maxCount, int coolTime, ADType adType, System.Action openEvent)
    {
        // Both keys derive from prefKey, so each slot needs a distinct prefKey to keep its own
        // count and time.
        Count = new PrefValue<int>(prefKey + "_openCount");
        OpenTime = new PrefValue<long>(prefKey + "_openTime");

        // Daily reset: once CommonFunction.GetDays between now and the last claim reaches 1, the
        // claim count returns to 0. This check uses the device clock, while claims store network
        // time.
        if (Count.Value != 0 && CommonFunction.GetDays(CommonFunction.GetLongTime(System.DateTime.Now), OpenTime.Value) >= 1)
            Count.Value = 0;

        MaxCount = maxCount;
        CoolTime = coolTime;

        Extensions.SetClickEvent(goBtnAdOpen, () => {
            // maxCount is captured by the closure here, so later changes to MaxCount do not move
            // this click's limit.
            if (Count.Value >= maxCount) {

                WndHint.Instance.Show(2017);

                return;
            }

            if (!canAdCool)
            {
                AdsManager.instance.ShowRewardVideo(adType, new Callback(() => {

                    // Count is incremented and persisted before the network timestamp callback
                    // sets OpenTime.
                    Count.Value++;

                    // 开箱子的不能是假时间
                    SingletonManager.Ins.OnGetNetWebTimeStamp((dt) => {

                        OpenTime.Value = dt;

                        RefreshState(dt);

                    }, true);

                    openEvent();

                    // Skip-by-ad mode turns on only when ad skipping is configured and at least
                    // one claim exists.
                    canAdCool = AdCoolTime > 0 && Count.Value > 0;

                    // 二次刷新广告倒计时，确保文本显示为冷却
                    if (canAdCool)
                        SingletonManager.Ins.OnGetNetWebTimeStamp((dt) => {

                            RefreshState(dt);
                        }, true);
                }));
            }
            else
            {
                AdsManager.instance.ShowRewardVideo(adType, new Callback(() => {

                    // If the remaining cooldown is shorter than one skip, this ad ends it, so the
                    // offer is withdrawn. Example: with CoolTime 600, 400 left and AdCoolTime 300,
                    // canAdCool stays true and 100 remain. With only 100 left, canAdCool becomes
                    // false and the next refresh shows 0.
                    if (countDown < AdCoolTime)
                        canAdCool = false;

                    // Moving the claim time back makes the elapsed time grow, so the cooldown
                    // shrinks by AdCoolTime without touching Count.
                    OpenTime.Value = OpenTime.Value - AdCoolTime;

                    SingletonManager.Ins.OnGetNetWebTimeStamp((dt) => {

                        RefreshState(dt);
                    }, true);
                }));
            }
        });
    }

    /// <summary>
    /// 刷新组件状态
    /// </summary>
    public void RefreshState(long dt)
    {
        // This is the same daily reset as SetGiftData, here measured against the supplied
        // timestamp.
        if (Count.Value != 0 && CommonFunction.GetDays(dt, OpenTime.Value) >= 1)
            Count.Value = 0;

        if (Count.Value == MaxCount)
        {
            // At the limit, the mask and texts are set only on entering that state, not on every
            // refresh.
            if (!goCountDownMask.activeSelf)
            {
                goCountDownMask.SetVisible(true);
                CommonFunction.SetTxt(txtCountDown, 2017);
                CommonFunction.SetTxt(txtResidual, 2009, 0, MaxCount);
            }
        }
        else
        {
            // Cooldown left is CoolTime - (dt - OpenTime), floored at 0. Example: CoolTime 3600,
            // OpenTime 1000 and dt 2000 give 2600; dt 5000 gives 0.
            long ss = dt - OpenTime.Value;

            if (ss >= CoolTime)
                countDown = 0;
            else
                countDown = (int)(CoolTime - ss);

            goCountDownMask.SetVisible(countDown > 0);

            if (countDown > 0)
            {
                // ShortTime selects the compact FormatSeconds text instead of the localized
                // countdown string.
                if (ShortTime)
                    CommonFunction.SetTxt(txtCountDown, CommonFunction.FormatSeconds(countDown));
                else
                    CommonFunction.SetTxt(txtCountDown, 2011, CommonFunction.ParseSecondsToString(countDown));
            }
            else
            {
                // A finished cooldown leaves nothing to skip.
                if (canAdCool)
                    canAdCool = false;
            }

            CommonFunction.SetTxt(txtAdOpen, canAdCool ? 2149 : 2010);
            CommonFunction.SetTxt(txtResidual, 2009, MaxCount - Count.Value, MaxCount);
        }

        // The free tip shows only while claims remain and no cooldown skip is on offer.
        goTipFree.SetVisible(Count.Value < MaxCount && !canAdCool);
        CommonFunction.SetTxt(txtTipFree, (MaxCount - Count.Value).ToString());

        // At the limit, the paid open button shows, and the ad button stays only when ad skipping
        // is configured. Below the limit, the ad button always shows, and the paid button shows
        // only when ad skipping is configured.
        if (goBtnOpen != null && MaxCount == Count.Value)
        {
            if (AdCoolTime > 0)
                goBtnAdOpen.SetVisible(true);
            else
                goBtnAdOpen.SetVisible(false);
            goBtnOpen.SetVisible(true);
        }
        else
        {
            goBtnAdOpen.SetVisible(true);
            if (AdCoolTime > 0)
                goBtnOpen.SetVisible(true);
            else
                goBtnOpen.SetVisible(false);
        }
    }

    public void RefreshChestState(long dt)
    {
        // Chest variant: besides the daily reset, a finished cooldown also sets Count to 0, so a
        // chest becomes claimable again after CoolTime rather than the next day.
        if (Count.Value != 0 && CommonFunction.GetDays(dt, OpenTime.Value) >= 1)
            Count.Value = 0;

        {
            long ss = dt - OpenTime.Value;

            if (ss >= CoolTime)
            { 
                countDown = 0;
                Count.Value = 0;
            }
                
            else
                countDown = (int)(CoolTime - ss);

            goCountDownMask.SetVisible(countDown > 0);

            if (countDown > 0)
            {
                if (ShortTime)
                    CommonFunction.SetTxt(txtCountDown, CommonFunction.FormatSeconds(countDown));
                else
                    CommonFunction.SetTxt(txtCountDown, 2011, CommonFunction.ParseSecondsToString(countDown));
            }
        }

        // Here the limit swaps the ad button for the paid open button outright. Below the limit
        // only the ad button shows, whatever AdCoolTime is.
        if (goBtnOpen != null && MaxCount == Count.Value)
        {
            goBtnAdOpen.SetVisible(false);
            goBtnOpen.SetVisible(true);
        }
        else
        {
            goBtnAdOpen.SetVisible(true);
            goBtnOpen.SetVisible(false);
        }
    }

    /// <summary>
    /// 设置领取方式为直接付钱宝石
    /// </summary>
    /// <param name="diamond">消耗钻石数量</param>
    /// <param name="openEvent">领取时的事件</param>
    public void SetPurchaseData(int diamond, System.Action openEvent)
    {
        // This is the diamond price path. The click goes through ProcessingPlayerCT with this
        // amount and false, and openEvent runs only from its completion callback.
        CommonFunction.SetTxt(txtCost, diamond.ToString());

        Extensions.SetClickEvent(goBtnOpen, () => {

            CommonFunction.ProcessingPlayerCT(diamond, false, () => {

                openEvent();
            });
        });
    }

    public void SetAdsCoolingData(int sec)
    {
        AdCoolTime = sec;

        // This reads Count, so call it after SetGiftData. For example, AdCoolTime 300 with one
        // claim already made starts the slot in skip mode.
        canAdCool = AdCoolTime > 0 && Count.Value > 0;
    }

    public void RefreshData(string prefKey) 
    {
    }
}

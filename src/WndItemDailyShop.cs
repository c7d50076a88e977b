/*
 * Presents one daily shop whose type is set in the inspector. It loads the saved DailyShopGoods
 * once, seeds it on first use and binds a goods view to each slot. It also shows the time until
 * the stock rolls over and the paid refreshes left. A network timestamp drives the countdown,
 * which refills the shop when its deadline passes. The refresh button spends one refresh after a
 * rewarded ad.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemDailyShop : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtCountdown;
    public Transform tranGrid;

    public GameObject btnRefresh;
    public TextMeshProUGUI txtRefresh;
    public TextMeshProUGUI txtRefreshCount;

    public DailyShopGoods.ShopType type;

    private DailyShopGoods data;
    private List<WndItemDailyGoods> goods = new List<WndItemDailyGoods>();

    public void Awake()
    {
        Messenger.AddListener("RefreshLocalText", RefreshLocalText);

        btnRefresh.SetButtonClick(RefreshOnClick);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener("RefreshLocalText", RefreshLocalText);
    }

    public void SetData()
    {
        // With the shop locked, the panel hides and nothing loads.
        if (BasePrefData<PlayerData>.Instance.IsShopUnLock == false)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (data == null)
        {
            data = DailyShopGoods.Load(type);

            // An empty save means first use: five refreshes and a deadline 10800 after now, the
            // same values as RefreshCount and Timeout. Fill then saves them together with the
            // goods.
            if (data.Data.Count == 0)
            {
                data.Count = 5;
                data.Timespan = CommonFunction.GetLongTime(System.DateTime.Now) + 10800;

                data.Fill(type);
            }
        }

        RefreshData();
    }

    public void SetLocalText()
    {
        SingletonManager.Ins.OnGetNetWebTimeStamp(Countdown, false);

        if (type == DailyShopGoods.ShopType.Noraml)
        {
            CommonFunction.SetTxt(txtTitle, 2187);
        }
        else if (type == DailyShopGoods.ShopType.Equip)
        {
            CommonFunction.SetTxt(txtTitle, 2201);
        }
        else if (type == DailyShopGoods.ShopType.Skin)
        {
            CommonFunction.SetTxt(txtTitle, 1007);
        }

        CommonFunction.SetTxt(txtRefresh, 2189);
        CommonFunction.SetTxt(txtRefreshCount, 2101, data.Count);
    }

    public void RefreshLocalText()
    {
        foreach (var item in goods)
            item.RefreshLocalText();

        if (data == null)
            return;

        SetLocalText();
    }

    public void Countdown(long dt)
    {
        if (data == null) return;

        // IsTimeOut has already moved Timespan forward, so a nested Countdown reached through
        // RefreshData with the same timestamp does not refill again.
        if (data.IsTimeOut(dt))
        {
            data.Fill(type);

            RefreshData();
        }

        long span = data.Timespan - dt;

        // Shows Timespan minus now; for example, Timespan 5000 at dt 4000 shows 1000.
        CommonFunction.SetTxt(txtCountdown, 2188, CommonFunction.ParseSecondsToString((int)span));
    }

    public void RefreshData()
    {
        if (data == null)
            return;

        for (int i = 0; i < data.Data.Count; i++)
        {
            var item = CommonFunction.GetNewItem(ref goods, i, tranGrid);

            item.SetData(data.Data[i]);
            // Purchases go to DailyShopGoods.Purchased, which flags and saves the good.
            item.OnPurchased = data.Purchased;
        }

        SetLocalText();
    }

    void RefreshOnClick(object obj)
    {
        // With no refreshes left, only a hint is shown and no ad plays.
        if (data.Count == 0)
        {
            WndHint.Instance.Show(2190);
            return;
        }

        AdsManager.instance.ShowRewardVideo(ADType.Ads_DaliyShop_Refresh, new Callback(() => {

            // The decrement and the new deadline persist because Fill saves right after.
            data.Count--;
            data.Timespan = CommonFunction.GetLongTime(System.DateTime.Now) + 10800;

            data.Fill(type);
            RefreshData();
        }));
    }
}

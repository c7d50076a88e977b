/*
 * Runs the seven-day login bonus window. CanRecv decides from LoginNum and LoginDate whether
 * today's cell is claimable. OnOpen binds each grid cell to its day index, and RefreshData sets
 * the claim and received markers. A claim, plain or ad-backed, pays the current day's reward,
 * advances LoginNum, stamps LoginDate and saves. It then has the main window refresh its daily
 * bonus state and closes.
 */
using BeldeVia;
using UnityEngine;

public class WndDailyBonus : BaseWndSingleton<WndDailyBonus, WndDailyBonusMono>
{
    private WndItemDailyBonus[] wndItems;
    private readonly bool OnlyOnce = true;//充能 每日翻牌奖励只发放一次 后面只有广告继续翻牌
    /// <summary>
    /// With OnlyOnce set, claiming stops for good once LoginNum passes 6, that is after seven
    /// claims. Before that a claim opens when GetDays reports at least one day between now and
    /// LoginDate.
    /// </summary>
    public bool CanRecv => (OnlyOnce && BasePrefData<PlayerData>.Instance.LoginNum > 6) ? false : CommonFunction.GetDays(CommonFunction.GetLongTime(System.DateTime.Now),BasePrefData<PlayerData>.Instance.LoginDate) > 0;

    public override void OnInit(WndDailyBonusMono _T2)
    {
        base.OnInit(_T2);
        wndItems = null;
        
        mono.btnRecv.SetClickEvent(RecvOnClick, 1);
        mono.btnAdsRecv.SetClickEvent(() =>
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_DailyBonus, new Callback(() => { RecvOnClick(2); }));
        });
        
        mono.btnClose.SetClickEvent(OnClose);
    }

    private void RecvOnClick(object obj)
    {
        // obj is the value handed to AddNewReward: 1 from the plain button, 2 from the ad
        // callback. wndItems must already be filled by OnOpen. Example: LoginNum 3 pays cell 3 and
        // becomes 4; with 2, day 3 also goes into DoubleRecv, so that cell's double-up shows as
        // used.
        int day = BasePrefData<PlayerData>.Instance.LoginNum % 7;
        int watchAds = (int) obj;
        CommonFunction.AddNewReward(wndItems[day].Data, watchAds);
        BasePrefData<PlayerData>.Instance.LoginNum ++;
        BasePrefData<PlayerData>.Instance.LoginDate = CommonFunction.GetIntTime(System.DateTime.Now);
        if(watchAds > 1) BasePrefData<PlayerData>.Instance.DoubleRecv.Add(day);
        BasePrefData<PlayerData>.Instance.Save();
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetDailyBonusState();
        RefreshData();
        OnClose();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.txtTitle, 1017);
        CommonFunction.SetTxt(mono.txtClose, 2023);
        
        CommonFunction.SetTxt(mono.txtRecv, 1014);
        CommonFunction.SetTxt(mono.txtAdsRecv, 1019);
        
        if (wndItems == null)
        {
            wndItems = mono.goGrid.GetComponentsInChildren<WndItemDailyBonus>();
        }

        for (int i = 0; i < wndItems.Length; i++)
        {
            wndItems[i].SetData(i);
        }

        RefreshData();
    }

    void RefreshData()
    {
        var canRecv = CanRecv;

        mono.btnRecv.SetVisible(canRecv);
        mono.btnAdsRecv.SetVisible(canRecv);

        int day = BasePrefData<PlayerData>.Instance.LoginNum % 7;

        for (int i = 0; i < wndItems.Length; i++)
        {
            // All seven claimed: LoginNum 7 gives day 0 and CanRecv is false, so every cell shows
            // received rather than cell 0 looking unclaimed.
            if (!canRecv && day == 0 && BasePrefData<PlayerData>.Instance.LoginNum > 6)
            {
                wndItems[i].goRecv.SetActive(false);
                wndItems[i].goRecved.SetActive(true);
            }
            else
            {
                wndItems[i].goRecv.SetActive(i == day && canRecv);
                wndItems[i].goRecved.SetActive(i < day);
            }

            // Received cells offer the ad double-up unless their index is already in DoubleRecv.
            if (wndItems[i].goRecved.activeSelf)
            {
                bool hasClaimed = BasePrefData<PlayerData>.Instance.DoubleRecv.Contains(i);
                wndItems[i].goWatchAds.SetActive(!hasClaimed);
                wndItems[i].goClaimed.SetActive(hasClaimed);
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}

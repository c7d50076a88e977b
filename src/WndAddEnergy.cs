/*
 * Runs the energy window, which offers energy either for diamonds after a confirmation dialog or
 * for a rewarded video with a daily cap. OnInit wires both buttons and writes the static reward
 * texts once. OnOpen and the video path fetch a network timestamp and pass it to RefreshUI(long).
 * That method refills the cap to 10 once at least a day has passed since the stored ad time. The
 * remaining ad count and the last ad time live in BasePrefData<PlayerData> and are shared by both
 * paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class WndAddEnergy : BaseWndSingleton<WndAddEnergy, WndAddEnergyMono>
{
    /// <summary>
    /// Amounts used below: 5 energy per video, 20 energy per diamond purchase, and 200 diamonds
    /// charged for that purchase.
    /// </summary>
    const int ByVideo = 5;
    const int ByDiamond = 20;
    const int DiamondCast = 200;
    public override void OnInit(WndAddEnergyMono _T2)
    {
        base.OnInit(_T2);
        CommonFunction.SetButtonClick(mono.goClose, (obj) => { OnClose(); });
        CommonFunction.SetButtonClick(mono.btnDiamond, (obj) =>
        {
            BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2099, DiamondCast, ByDiamond), () =>
            {
                // Energy is granted only inside the callback passed to ProcessingPlayerCT, so the
                // grant depends on that call invoking it.
                CommonFunction.ProcessingPlayerCT(DiamondCast, false, () =>
                {
                    BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(mono.btnDiamond.transform.position);
                    CommonFunction.ProcessingPlayerEnergy(ByDiamond);
                });
            });
        });
        CommonFunction.SetButtonClick(mono.btnVideo, (obj) =>
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_Energy, () =>
            {
                // The timestamp is fetched before granting, so the stored ad time comes from the
                // same network source that RefreshUI compares against.
                SingletonManager.Ins.OnGetNetWebTimeStamp(dt =>
                {
                    BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(mono.btnVideo.transform.position);
                    CommonFunction.ProcessingPlayerEnergy(ByVideo);
                    // 扣除广告次数，记录当前广告时间
                    BasePrefData<PlayerData>.Instance.Energy_AdCount--;
                    BasePrefData<PlayerData>.Instance.EnergyAdCounter = dt;
                    // Redraws the counter and the video button's gray state with the count that
                    // was just decremented.
                    RefreshUI(dt);
                }, true);
            });
        });
        CommonFunction.SetTxt(mono.txtVideoGet, "X" + ByVideo);
        CommonFunction.SetTxt(mono.txtDiamondGet, "X" + ByDiamond);
        CommonFunction.SetTxt(mono.txtDiamondCast, DiamondCast.ToString());

    }
    public override void OnOpen()
    {
        base.OnOpen();
        RefreshUI();
    }
    IEnumerator EnergyAdCounter()
    {
        while (mono != null)
        {
            RefreshUI();
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }
    void RefreshUI()
    {
        // Fetches the network timestamp and hands it to the overload below as the callback.
        SingletonManager.Ins.OnGetNetWebTimeStamp(RefreshUI, true);
    }
    void RefreshUI(long dt)
    {
        // When GetDays between the current timestamp and the last ad time is 1 or more, the count
        // is reset to 10 before display; otherwise the stored, possibly decremented, value is
        // shown.
        if (CommonFunction.GetDays(dt, BasePrefData<PlayerData>.Instance.EnergyAdCounter) >= 1)
        {
            BasePrefData<PlayerData>.Instance.Energy_AdCount = 10;
        }
        int residueCount = BasePrefData<PlayerData>.Instance.Energy_AdCount;
        CommonFunction.SetTxt(mono.txtVideoCount, 2009, residueCount, 10);
        CommonFunction.SetTxt(mono.txtTitle, 2097);
        CommonFunction.SetTxt(mono.txtVideoTimes, 2098);
        // The video button turns gray once the remaining count reaches 0 or goes below it.
        CommonFunction.SetGray(mono.btnVideo, residueCount <= 0);
    }


}

/*
 * Offline reward popup: Open shows the time spent away and the gold earned for it, and the player
 * claims that gold either directly or tripled after a rewarded ad.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 离线奖励
/// </summary>
public class WndOfflineReward : BaseWndSingleton<WndOfflineReward, WndOfflineRewardMono>
{
    public override void OnInit(WndOfflineRewardMono _T2)
    {
        base.OnInit(_T2);
        mono.btnRecv.SetClickEvent(this.RecvOnClick);
        mono.btnAdsRecv.SetClickEvent(this.AdsRecvOnClick);
        mono.btnClose.SetClickEvent(this.OnClose);
    }

    private InfiniteNumber rewardGold;

    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt(1044); // 离线奖励
		mono.txtRecv.SetTxt(1014);//领取
        mono.txtRecv.transform.parent.SetVisible(false);
        // The plain receive button appears only after a TimerSystem delay of 1500, leaving the ad
        // option visible first.
        TimerSystem.Inst.AddTimer(1500, () =>
        {
            mono.txtRecv.transform.parent.SetVisible(true);
        });
        mono.txtAdsRecv.SetTxt(2305);//领取3倍
        mono.txtDesc.SetTxt(string.Empty);
        mono.txtResidual.SetTxt(string.Empty);
        mono.txtIncome.transform.parent.SetVisible(false);
    }

    /// <summary>
    /// 显示每离线时长奖励的获得金币数量
    /// </summary>
    public void Open(int OfflineSec)
	{
        this.OnOpen();
		mono.txtCountdown.SetTxt(2217, CommonFunction.ParseSecondsToString(OfflineSec));
        mono.txtCountdown.transform.localPosition = Vector3.up * 150;
        // Gold scales with the hours away; for example, 7200 seconds passes 2.0 to GetRewardGold.
        rewardGold = SingletonManager.Ins.GetRewardGold(OfflineSec / 3600.0f);
		mono.txtReward.SetTxt(rewardGold.ToKMG());
    }

    private void RecvOnClick()
    {
        CommonFunction.ProcessingPlayerGold(rewardGold);
        this.OnClose();
    }
    private void AdsRecvOnClick()
    {
        // The tripled gold is granted, and the window closed, only inside the ad callback.
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_OfflineReward, () =>
        {
            CommonFunction.ProcessingPlayerGold(this.rewardGold * 3);
            this.OnClose();
        });
    }

}

/*
 * Online reward window that reuses the offline reward layout. While it is open, it recomputes
 * every second the gold earned since the stored online time, at an hourly rate capped at eight
 * hours. Receiving grants that gold and restarts timing from now. Ad claims grant a fixed 1.5
 * times the hourly rate, up to three per day, with the claim count and the time of the last claim
 * kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndOnlineReward : BaseWndSingleton<WndOnlineReward, WndOfflineRewardMono>
{
    /// <summary>
    /// Prefix for the PlayerPrefs keys that hold the ad-claim count and time.
    /// </summary>
    private string prefKey = "OfflineReward";
    public int Count { get; private set; }
    public long OpenTime { get; private set; }
    public int MaxCount { get; private set; }

    public bool CanRecv => Count < MaxCount;

    public override void OnInit(WndOfflineRewardMono _T2)
    {
        base.OnInit(_T2);
        mono.btnRecv.SetClickEvent(this.RecvOnClick);
        mono.btnAdsRecv.SetClickEvent(this.AdsRecvOnClick);
        mono.btnClose.SetClickEvent(this.OnClose);
        this.MaxCount = 3;
        this.Count = PlayerPrefs.GetInt(this.prefKey + "_openCount");
        // GetInt returns 0 for missing keys, so a first run starts with no claims; the time is
        // stored as an int.
        this.OpenTime = PlayerPrefs.GetInt(this.prefKey + "_openTime");
        // The claim count resets once at least a day has passed since the last ad claim.
        if (this.Count != 0 && CommonFunction.GetDays(CommonFunction.GetLongTime(DateTime.Now), this.OpenTime) >= 1)
        {
            this.Count = 0;
        }
    }

    private InfiniteNumber rewardGold;
    private InfiniteNumber _curGold;
    private Coroutine counterRoutine;

    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt(2233);
        mono.txtDesc.SetTxt(2300);
		mono.txtRecv.SetTxt(1014);//领取
        mono.txtAdsRecv.SetTxt(2235);

		// Hourly rate, from the same function that WndOfflineReward feeds with elapsed hours, here
		// given 2.96.
		rewardGold = SingletonManager.Ins.GetRewardGold(2.96f);
		mono.txtIncome.SetTxt(rewardGold.ToKMG(2) + "/h");
        mono.txtResidual.SetTxt(2009, (MaxCount - Count), MaxCount); // (剩余次数x/y)
        // Stops any running counter so that reopening never leaves two loops running.
        if (counterRoutine != null)
            mono.StopCoroutine(counterRoutine);
        counterRoutine = mono.StartCoroutine(Counter());
    }

    public override void OnClose()
    {
        base.OnClose();
        if (counterRoutine != null)
            mono.StopCoroutine(counterRoutine);
        counterRoutine = null;
    }

    private void RecvOnClick()
    {
        if (_curGold > 0)
        {
            CommonFunction.ProcessingPlayerGold(_curGold);
            if (counterRoutine != null)
                mono.StopCoroutine(counterRoutine);
            // Stores the current time through SetOnLineTime before the counter restarts.
            BasePrefData<PlayerData>.Instance.SetOnLineTime(CommonFunction.GetLongTime(DateTime.Now));
            counterRoutine = mono.StartCoroutine(Counter());
            this.OnClose();
        }
    }
    private void AdsRecvOnClick()
    {
        if (Count >= MaxCount)
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(2017); // 今日次数已达上限
            return;
        }
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_OfflineReward, () =>
        {
            // The count is raised and saved only inside the ad callback.
            this.Count++;
            PlayerPrefs.SetInt(this.prefKey + "_openCount", this.Count);
            mono.txtResidual.SetTxt(2009, (MaxCount - Count), MaxCount);
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetTimeBonusState();
            SingletonManager.Ins.OnGetNetWebTimeStamp((dt) =>
            {
                this.OpenTime = dt;
                // OpenTime comes from the web timestamp and is narrowed to int to fit PlayerPrefs.
                PlayerPrefs.SetInt(this.prefKey + "_openTime", (int)this.OpenTime);
            });
            // The ad reward is 1.5 times the hourly rate, whatever the time elapsed.
            CommonFunction.ProcessingPlayerGold(this.rewardGold * 1.5f);
        });
    }

    private IEnumerator Counter()
    {
        while (mono != null)
        {
            TimeRewardCounter();
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    private void TimeRewardCounter()
    {
        var timeStamp = CommonFunction.GetLongTime(DateTime.Now);
        var offlineSec = (int)(timeStamp - BasePrefData<PlayerData>.Instance.LastOnlineTime);
        if (offlineSec > 0)
            offlineSec = Mathf.Clamp(offlineSec, 0, 28800);

        TimeSpan ts = new TimeSpan(0, 0, offlineSec);
        mono.txtCountdown.SetTxt(2234, ts.ToString());

        // Bounds the seconds used for gold to 0 through 28800, which is eight hours.
        offlineSec = Mathf.Clamp(offlineSec, 0, 28800);
        // Example: 10800 seconds elapsed gives rewardGold times 3.0; anything past eight hours
        // pays eight times the rate.
        _curGold = rewardGold * (offlineSec / 3600.0f); //每小时奖励
        mono.txtReward.SetTxt(_curGold.ToKMG(2));

        //每天更新刷新次数（每日刷新）
        if (Count != 0 && CommonFunction.GetDays(CommonFunction.GetLongTime(DateTime.Now), OpenTime) >= 1)
        {
            Count = 0;
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetTimeBonusState();
            mono.txtResidual.SetTxt(2009, (MaxCount - Count), MaxCount);
        }
    }
}

/*
 * Shows the four daily tasks and the bonus for finishing them all. OnOpen creates the four rows
 * once. RefreshTaskUI rebinds the rows to DailyTaskData, sets progress out of 4 and picks which
 * bonus button shows; it runs on open, on the RefreshDailyTask message and after each payout.
 * Watching the ad once per calendar day raises the bonus from 20 to 200.
 */
using System;
using System.Collections.Generic;
using BeldeVia;
using TMPro;
using UnityEngine.SceneManagement;

public class WndDailyTask : BaseWndSingleton<WndDailyTask, WndDailyTaskMono>
{
    private List<WndItemDailyTask> itemTasks = new List<WndItemDailyTask>();
    /// <summary>
    /// Stores the local date, as yyMMdd, of the last ad view. Matching today's string is what
    /// enables the 200 bonus, so the raise lapses at local midnight.
    /// </summary>
    private PrefValue<string> HasAdWatched = new PrefValue<string>("AdWatched");
    private PrefValue<bool> StoreReview = new PrefValue<bool>("StoreReview");
    private bool RewardMult;
    private const int RewardDiamond = 20;
    
    public override void OnInit(WndDailyTaskMono _T2)
    {
        base.OnInit(_T2);
        itemTasks.Clear();

        mono.btnClose.SetClickEvent(OnClose);
        mono.btnReward.SetClickEvent(RewardOnClick);

        mono.btnAdReward.SetClickEvent(() =>
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_DailyTask, new Callback(() =>
            {
                HasAdWatched.Value = DateTime.Now.ToString("yyMMdd");

                // If the bonus was already paid at 20, the ad pays the remaining 180 at once, so
                // the total is 200 either way. If it is still unpaid, the refresh only raises the
                // pending amount.
                if (BasePrefData<DailyTaskData>.Instance.Recved)
                {
                    CommonFunction.ProcessingPlayerCT(180, true, RefreshTaskUI);
                }
                else
                {
                    RefreshTaskUI();
                }
            }));
        });

        // Matches the four tasks counted in DailyTaskData.Count.
        mono.slider.maxValue = 4;
    }

    protected override void AddListener()
    {
        base.AddListener();
        Messenger.AddListener("RefreshDailyTask", RefreshTaskUI);
    }

    protected override void RemoveListener()
    {
        base.RemoveListener();
        Messenger.RemoveListener("RefreshDailyTask", RefreshTaskUI);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.txtTitle, 2266);

        if (itemTasks.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                CommonFunction.GetNewItem<WndItemDailyTask>(ref itemTasks, i, mono.scrollRect.content);
            }
        }

        RefreshTaskUI();
    }

    private void RefreshTaskUI()
    {
        // Assumes DailyTaskData.Data has at least four entries; rows are taken from itemTasks by
        // index through GetNewItem.
        for (int i = 0; i < 4; i++)
        {
            //更新数据
            WndItemDailyTask wndTask = CommonFunction.GetNewItem<WndItemDailyTask>(ref itemTasks, i, mono.scrollRect.content);
            wndTask.SetData(BasePrefData<DailyTaskData>.Instance.Data[i]);
        }
        
        CommonFunction.SetTxt(mono.txtTaskStatus, 2267);
        mono.slider.value = BasePrefData<DailyTaskData>.Instance.Count;
        mono.txtProgress.text = $"{mono.slider.value}/{mono.slider.maxValue}";

        RewardMult = HasAdWatched.Value == DateTime.Now.ToString("yyMMdd");
        mono.btnAdReward.SetVisible(!RewardMult);
        CommonFunction.SetTxt(mono.txtAdReward, 2308);
        CommonFunction.SetTxt(mono.txtDailyReward, "x" + (RewardMult ? 200 : RewardDiamond));

        // Three exclusive states follow. Fewer than 4 tasks done hides both buttons. All done but
        // unclaimed shows the claim button. Claimed shows the received label.
        mono.btnMask.SetVisible(false);
        //dailytask is not completed
        if (BasePrefData<DailyTaskData>.Instance.Count < 4)
        {
            mono.btnReward.SetVisible(false);
            mono.btnRecved.SetVisible(false);             
            return;
        }
        //can recv
        if (!BasePrefData<DailyTaskData>.Instance.Recved)
        {
            mono.btnReward.SetVisible(true);
            CommonFunction.SetTxt(mono.txtReward, 1014);
            mono.btnRecved.SetVisible(false);
            return;
        }

        //recved
        mono.btnReward.SetVisible(false);
        mono.btnRecved.SetVisible(true);
        CommonFunction.SetTxt(mono.txtRecved, 1021);
        
    }

    void RewardOnClick()
    {
        // Pays only when GetReward returns true; the amount uses RewardMult as last set by
        // RefreshTaskUI.
        if (BasePrefData<DailyTaskData>.Instance.GetReward())
        {
            CommonFunction.ProcessingPlayerCT(RewardMult ? 200 : RewardDiamond, true, RefreshTaskUI);
        }
    }

    public WndItemDailyTask GetWndItem(int taskId)
    {
        // Linear search over the rows; returns null when no row has that task id, including before
        // OnOpen has built them.
        foreach (var item in itemTasks)
        {
            if (item.taskId == taskId)
            {
                return item;
            }
        }

        return null;
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}

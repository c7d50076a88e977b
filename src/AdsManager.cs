/*
 * Wraps MelravanManager's rewarded ads so game code can ask for a rewarded video with a callback
 * and have that callback run from Update on the main thread. ShowRewardVideo stores the callback,
 * then either shows a ready ad or opens a loading screen that shows it later. The result handlers
 * (OnRewardCompleted, OnRewardVideoClose, OnLoadFailed, OnPlayFailed) only change flags or
 * schedule reloads. Update pays the reward once both completion and close are flagged, and
 * otherwise re-requests an ad every two real-time seconds after MelravanManager.InitDown, through
 * one restartable coroutine.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 广告逻辑
/// </summary>
public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake; later instances neither replace it nor repeat the
    /// MelravanManager init.
    /// </summary>
    public static AdsManager instance;

    /// <summary>
    /// 正在播放广告
    /// </summary>
    public static bool InADS;
    /// <summary>
    /// Pending reward, replaced by each public ShowRewardVideo call outside the Windows editor and
    /// cleared after Update invokes it.
    /// </summary>
    private Callback RewardCallback;

    public ADType nowADType { get; private set; }

    /// <summary>
    /// 是否需要检查回调
    /// </summary>
    [HideInInspector]
    public bool needCheckCB;

    /// <summary>
    /// Set in OnRewardVideoClose on Android and iOS only; the payout needs both this and
    /// needCheckCB, so an ad closed without completion pays nothing.
    /// </summary>
    [HideInInspector]
    public bool needUseCB;

    /// <summary>
    /// Stops a second show, for example when the loading-screen callback fires after a direct show;
    /// the result handlers clear it.
    /// </summary>
    bool isShowing;

    /// <summary>
    /// The same string is passed to StartCoroutine and StopCoroutine, and the string form is what
    /// lets StopCoroutine find and cancel the running IE_LoadAD.
    /// </summary>
    public const string Method_LoadAD = nameof(IE_LoadAD);


    #region Unity Method
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            BaseSingleton<MelravanManager>.Ins.Init();
        }
    }

    protected float lastCheck;
    private void Update()
    {
        //先检查是否需要调取回调
        if (needCheckCB && needUseCB && RewardCallback != null)
        {
            // Completion and close can arrive in either order, and the callback runs in the first
            // Update after both are set; clearing it and both flags here makes it fire once.
            RewardCallback();
            RewardCallback = null;
            needCheckCB = false;
            needUseCB = false;

            EventReportManager.Ins.Report(ReportType.Ads_Finish, 1);

            //任务埋点 看视频
            MgrTask.Record(MgrTask.TaskType.WatchAd, null, 1);
        }
        //初始化完成后 每2秒检查一次广告
        else if(MelravanManager.InitDown && Time.realtimeSinceStartup - lastCheck >=2 )
        {
            lastCheck = Time.realtimeSinceStartup;
            // Because this is an else branch, the periodic reload check is skipped on the frame a
            // reward pays out.
            LoadAdAndCheck(0.1f);
        }
    }

    #endregion

    /// <summary>
    /// 是否有已加载且未展示的激励视频
    /// </summary>
    /// <returns></returns>
    public bool IsRewardVideoReady()
    {
        return BaseSingleton<MelravanManager>.Ins.IsRewardAdReady;
    }

    /// <summary>
    /// 显示奖励视频
    /// </summary>
    /// <param name="cb"></param>
    public void ShowRewardVideo(ADType aDType, Callback cb)
    {
        nowADType = aDType;
        if (aDType == ADType.None)
        {
            Debug.Log("调用了没有配置的广告！");
            return;
        }
        else
        {
            // The click event is sent for every configured type, including the editor path below,
            // before any ad is shown.
            EventReportManager.Ins.ReportMelravan("melravan_game_button_click",
                new KeyValuePair<string, object>("ad_type", "激励视频"),
                new KeyValuePair<string, object>("ad_position",MelravanManager.GetAdPosition(aDType)),
                new KeyValuePair<string, object>("ad_position_type", MelravanManager.GetAdPositionType(aDType)),
                new KeyValuePair<string, object>("rit_id", MelravanManager.rit_id)
                );
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the Windows editor no ad is shown: the callback runs at once, while the flags and
            // isShowing stay unchanged.
            if (cb != null) cb();

            //任务埋点 看视频
            MgrTask.Record(MgrTask.TaskType.WatchAd, null, 1);
            return;
        }

        // Flags left over from an earlier ad are cleared before the new callback is stored, so
        // they cannot pay it out.
        needCheckCB = false;
        needUseCB = false;

        RewardCallback = cb;

        if (IsRewardVideoReady())
        {
            if (isShowing) return;
            isShowing = true;
            ShowRewardVideo(this.nowADType);
        }
        else
        {
            // No ad is ready, so 8 goes to the loading canvas, whose callback shows the ad unless
            // one is already showing.
            LoadingCanvas.Instance.OpenAdLoad(8, () =>
            {
                if (isShowing) return;
                isShowing = true;
                ShowRewardVideo(this.nowADType);
            });
        }
    }

    void ShowRewardVideo(ADType type)
    {
        ReportADEvent();
        EventReportManager.Ins.ReportMelravan("melravan_game_button_show",
               new KeyValuePair<string, object>("ad_type", "激励视频"),
               new KeyValuePair<string, object>("ad_position",MelravanManager.GetAdPosition(type)),
               new KeyValuePair<string, object>("ad_position_type", MelravanManager.GetAdPositionType(type)),
               new KeyValuePair<string, object>("rit_id", MelravanManager.rit_id)
               );
        BaseSingleton<MelravanManager>.Ins.ShowRewardAd();
    }


    #region 广告开关函数

    /// <summary>
    /// On any platform other than Android or iOS this does nothing, so needUseCB never becomes true
    /// there.
    /// </summary>
    public void OnRewardVideoClose()
    {
        if (Application.platform == RuntimePlatform.Android||
            Application.platform == RuntimePlatform.IPhonePlayer
            )
        {
            needUseCB = true;
            isShowing = false;
            
            DebugGame.Log("播放结束后重新请求广告", DebugColor.Null);
            BaseSingleton<MelravanManager>.Ins.LoadRewardAd();
        }
    }

    public void OnLoadFailed()
    {
        // Clears the show guard and retries the load after 3 real-time seconds.
        isShowing = false;
        //重新获取下视频
        LoadAdAndCheck(3);
    }

    public void LoadAdAndCheck(float delay = 0)
    {
        // Stopping first keeps at most one pending load, and the newest delay replaces any older
        // one.
        StopCoroutine(Method_LoadAD);
        StartCoroutine(Method_LoadAD, delay);
    }

    public void OnPlayFailed()
    {
        InADS = false;
        isShowing = false;
        //弹窗提示广告未加载
        BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(2092);

    }


    /// <summary>
    /// This is only half of the payout condition; Update also waits for OnRewardVideoClose.
    /// </summary>
    public void OnRewardCompleted()
    {
        isShowing = false;
        needCheckCB = true;
    }
    #endregion

    System.Collections.IEnumerator IE_LoadAD(float f)
    {
        DebugGame.Log(f+"秒后重新check广告", DebugColor.Null);
        // A real-time wait, so a zero timeScale does not stall the retry.
        yield return new WaitForSecondsRealtime(f);

        if (Application.platform == RuntimePlatform.Android||
            Application.platform == RuntimePlatform.IPhonePlayer
            )
        {
            // A load is requested only when no ad is ready, so the two-second checks do not reload
            // an ad that is waiting.
            if (!IsRewardVideoReady())
            {
                DebugGame.Log("尝试加载广告。。", DebugColor.Null);
                BaseSingleton<MelravanManager>.Ins.LoadRewardAd();
            }
        }
    }

    void ReportADEvent()
    {
        EventReportManager.Ins.Report(ReportType.Ads_Play, 1);
        EventReportManager.Ins.ReportAdsCountByType(nowADType);

        // LoginDays is the whole-day count since registration written by EventReportManager.Start,
        // so adding 1 makes the registration day Day1; a stored 6 reports AdsPlay_Day7, and a
        // stored 7 or more reports nothing.
        int day = PlayerPrefs.GetInt("LoginDays", 0)+1;
        if(day <= 7)
        {//统计天数也要加1 保证结果准确
            EventReportManager.Ins.ReportTapDB("AdsPlay_Day" + day, new KeyValuePair<string, object>("param", 1));
        }
    }
}

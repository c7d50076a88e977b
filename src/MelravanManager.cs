/*
 * Wraps the light-game SDK for a Unity game so it can show rewarded video ads. Init configures and
 * starts the SDK, and the init callback calls OnInitSuccess, which sets InitDown and starts
 * loading a rewarded video. LoadRewardAd installs static mediation handlers: one queues each
 * loaded ad (up to three) and one wires the playback listeners once the ad is cached. ShowRewardAd
 * moves the next queued ad into adCurrent and plays it. The playback callbacks clear adCurrent
 * through DisposeAds, notify AdsManager and report analytics events, using labels from
 * GetAdPosition and GetAdPositionType.
 */
using System;
using System.Collections.Generic;
using FenvaDex.Union;
using UnityEngine;

/// <summary>
/// Nested callback classes reach this manager through Ins, so every SDK result ends up in the same
/// singleton.
/// </summary>
public class MelravanManager : BaseSingleton<MelravanManager>
{
    /// <summary>
    /// Set to true only in OnInitSuccess and never reset here, so it stays true once either
    /// platform's init success has fired.
    /// </summary>
    public static bool InitDown = false;
    public const string appID = "YOUR_APP_ID";
    /// <summary>
    /// Always yields the Android code, even on iOS, and every analytics report below sends it as
    /// rit_id.
    /// </summary>
    public static string rit_id => REWARD_VIDEO_CODE;
    /// <summary>
    /// Only used as the iOS id in the load request's DTO. The Android id comes from
    /// REWARD_VIDEO_CODE.
    /// </summary>
    public const string REWARD_VIDEO_CODE_IOS = "YOUR_IOS_REWARD_VIDEO_CODE";
    public const string REWARD_VIDEO_CODE = "YOUR_REWARD_VIDEO_CODE";
    public const string EXPRESS_FULL_SCREEN_VIDEO_IOS = "";
    public const string EXPRESS_FULL_SCREEN_VIDEO = "";

    /// <summary>
    /// Becomes true once the IDFA callback runs, whatever authorization result that callback
    /// received.
    /// </summary>
    public static bool HasAuthorized = false;

    private LightGameSDK _sdk = null;

    /// <summary>
    /// Created lazily on first access. Init calls the static LightGameSDK.Init first, and only then
    /// touches this property to register the init callback.
    /// </summary>
    public LightGameSDK SDK => _sdk ?? (_sdk = new LightGameSDK());

    public void Init()
    {
        // The configuration is built and handed to the SDK before any callback is registered. It
        // sets login mode, the one-key login carrier settings, the float ball and nickname
        // request, and leaves debug off.
        LightGameSDK.Init(
            new LightGameConfig.Builder()
                .AppID(appID)
                .AppName("怼人我最强_android")
                .AppCompanyName("brirabexgames")
                .AppPrivacyTime(new PrivacyTime(2008, 1, 1),
                    new PrivacyTime(2008, 1, 2))
                .AppCompanyRegisterAddress("示例省示例市")
                .Channel(GlobalSetting.Instance.Channel)
                .Debug(false)
                .LoginMode(LightGameConfig.LoginMode.NORMAL)
                .OneKeyLogin(new LGOneKeyLoginConfig()
                    .setCMSetting("YOUR_CM_APP_ID", "YOUR_CM_APP_KEY")
                    .setCUSetting("YOUR_CU_APP_ID", "YOUR_CU_APP_KEY")
                    .setCTSetting("YOUR_CT_APP_ID", "YOUR_CT_APP_KEY")
                )
                .EnableFloatBall(true)
                .ShowDefaultLogo(false)
                .RequestNickSystem(true)
                .Build()
        );

        // Registered after the SDK has been initialised. Its success methods are what start ad
        // loading, so ads never load before this runs.
        SDK.AddSdkInitCallback(new SdkInitCallback());
        ApmAgent.Init();
    }

    /// <summary>
    /// Both the generic and the iOS success path call OnInitSuccess. If both fire, loading is
    /// requested twice, and the three-ad cap in LoadRewardAd limits the effect.
    /// </summary>
    private class SdkInitCallback : ILGSdkInitCallback
    {
        public void OnInitSuccess()
        {
            Log.D("LightGameSdk init success");
            Ins.OnInitSuccess();
        }

        public void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID)
        {
            Log.D("iOS LightGameSdk init success");
            Log.D("deviceID : " + deviceID + " installID : " + installID + " ssID : " + ssID + " userUniqueID : " + userUniqueID);
            Ins.OnInitSuccess();
        }
    }

    /// <summary>
    /// When the user agrees to the privacy policy, it returns a fixed list of Android permission
    /// names for the SDK to request.
    /// </summary>
    private class LGPrivacyPolicyCallback : ILGPrivacyPolicyCallback
    {
        public string[] onUserAgree()
        {
            Debug.Log("onUserAgree");
            return new[]
            {
                "android.permission.READ_PHONE_STATE", "android.permission.WRITE_EXTERNAL_STORAGE",
                "android.permission.READ_EXTERNAL_STORAGE", "android.permission.ACCESS_COARSE_LOCATION",
                "android.permission.ACCESS_FINE_LOCATION"
            };
        }
    }

    /// <summary>
    /// OnIdLoaded and OnRemoteIdGet both forward to OnDidReady, so every id event ends in a single
    /// log line. Remote updates log the new values even when changed is false.
    /// </summary>
    private class LGChangeCallback : ILGLogDataChangeCallback
    {
        public void OnDidReady(string did, string iid, string ssid)
        {
            Log.D("did获取成功：did=" + did + ",iid=" + iid + ",ssid=" + ssid);
        }

        public void OnIdLoaded(string did, string iid, string ssid)
        {
            OnDidReady(did, iid, ssid);
        }

        public void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid,
            string oldSsid, string newSsid)
        {
            OnDidReady(newDid, newIid, newSsid);
        }

        public void OnRemoteConfigGet(bool changed, string config)
        {
            Log.D("OnRemoteConfigGet：changed=" + changed + ",config:" + config);
        }

        public void OnRemoteAbConfigGet(bool changed, string abConfig)
        {
            Log.D("OnRemoteAbConfigGet：changed=" + changed + ",abConfig=" + abConfig);
        }

        public void OnAbVidsChange(string s, string s1)
        {
            Log.D("OnAbVidsChange：s=" + s + ",s1:" + s1);
        }
    }

    /// <summary>
    /// Every trigger logs whether the app should exit, plus the error details. Only the
    /// pre-reminder code also logs the remaining play minutes.
    /// </summary>
    private class LGAntiAddiGlobalCallback : ILGAntiAddictionGlobalCallback
    {
        public void onTriggerAntiAddiction(LGAntiAddictionGlobalResult result)
        {
            Log.D("TriggerAntiAddiction 是否关闭应用：" + result.ExitApp + "-- errno : " + result.Errno + "-- errorMsg : " +
                  result.ErrMsg);
            if (LGAntiAddictionGlobalResult.CODE_ANTI_PRE_REMINDER == result.Errno)
            {
                Log.D("TriggerAntiAddiction 前置提醒：游戏时常还剩" + result.CanPlayTime + "min");
            }
        }
    }


    /// <summary>
    /// Logs the notification fields, then asks the push service to start the Android launch
    /// activity, bringing the game to the front.
    /// </summary>
    void NotificationClickCallback(NotifyClickCallbackEntity obj)
    {
        Log.D("LG_Push-onNotificationClick : from = " + obj.from + "--title = " + obj.title +
              "--text = " + obj.text + "--imgUrl = " + obj.imgUrl + "--uri = " + obj.openUrl +
              " --msgId = " + obj.msgId);
        SDK.GetPushService().Android_StartLaunchActivity();
    }

    void PushMessageArriveCallback(PushArriveCallbackEntity obj)
    {
        Log.D("LG_Push-PushMessageArriveCallback : from = " + obj.from + "--title = " + obj.title +
              "--text = " + obj.text + "--imgUrl = " + obj.imgUrl + "--openUrl = " + obj.openUrl +
              "--msgId = " + obj.msgId);
    }


    private void LoginSuccessCallback(LGUser user, LGApiLoginType apiLoginType)
    {
        Log.D("demo_login onSuc:" + user.NickName + "," + user.Token + "," + user.OpenID + "," + user.Avatar + "," + user.Mobile + "," + user.LoginType + "," + user.IsLogin + "," + user.isRealNameVerified + "," + user.isAdult + ",apiLoginType = " + apiLoginType);
    }

    private void LoginFailCallback(LGSDKBaseResult baseResult, LGApiLoginType apiLoginType)
    {
        Log.D("demo_login OnFail:" + "{" + baseResult.Errno + "} | " + "errorMsg:" + "{" + baseResult.ErrMsg + "-- apiLoginType = " + apiLoginType + "}");
    }

    private class GlobalRealNameAuthCallback
    {
        public static void successCallback(bool isRealNameValid, bool isAdult)
        {
            Log.D("RealNameAuthResult -- isRealNameValid = " + isRealNameValid + "--isAdult = " + isAdult);
        }

        public static void failCallback(int code, string message)
        {
            Log.E("RealNameAuthResult -- onFail code : " + code + "--message = " + message);
        }
    }

    /// <summary>
    /// The order matters: the init flag is set first, then the IDFA check runs, then the first
    /// rewarded video load is requested.
    /// </summary>
    public void OnInitSuccess()
    {
        InitDown = true;
        IDFACheckAuthorize();
        LoadRewardAd();
    }

    /// <summary>
    /// Clears any current ad, then requests a rewarded video with orientation 1 and the Android
    /// code as codeID.
    /// </summary>
    public void LoadRewardAd()
    {
        DisposeAds();
        LoadRewardAd(1, REWARD_VIDEO_CODE);
    }

    /// <summary>
    /// Returns early without touching the handlers once three ads are queued. Otherwise it replaces
    /// the static handler fields on every call, so only the latest handlers receive results.
    /// </summary>
    private void LoadRewardAd(int orientation, string codeID, bool isExpressAd = false)
    {
        if (adQueue.Count >= adCacheMaxCount)
        {
            Debug.LogError("广告已经加载");
            return;
        }

        // On load failure it clears the loading flag, drops the current ad and tells AdsManager
        // the load failed. It then reports a send event with the SDK error code and a failure
        // result.
        AbsMediationAdService.Mediation_RewardVideoAd_OnError = (int code, string message) =>
        {
            IsRewardAdLoading = false;
            Log.E("OnRewardError-- code : " + code + "--message : " + message);
            DisposeAds();
            AdsManager.instance.OnLoadFailed();
            EventReportManager.Ins.ReportMelravan("melravan_game_send",
                new KeyValuePair<string, object>("ad_type", "激励视频"),
                new KeyValuePair<string, object>("rit_id", rit_id),
                new KeyValuePair<string, object>("ad_code", code.ToString()),
                new KeyValuePair<string, object>("result", "失败"));
        };

        // The cap is checked again inside the lock because more ads may have arrived since the
        // guard at the top. For example, with three queued the new ad is not enqueued and the
        // count stays at 3.
        AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdLoad = (AbsMediationRewardVideoAd rewardVideoAd) =>
        {
            IsRewardAdLoading = false;
            Log.D("OnRewardVideoAdLoad");
            lock (adQueue)
            {
                if (adQueue.Count < adCacheMaxCount)
                {
                    adQueue.Enqueue(rewardVideoAd);
                }
                else
                {
                    rewardVideoAd = null;
                }
                Log.D("adQueue.Count=" + adQueue.Count);
            }

            // After any successful load, whether queued or not, it closes the loading overlay and
            // reports success with the fixed ad_code "2000".
            LoadingCanvas.Instance.CloseAdLoad();
            EventReportManager.Ins.ReportMelravan("melravan_game_send",
                new KeyValuePair<string, object>("ad_type", "激励视频"),
                new KeyValuePair<string, object>("rit_id", rit_id),
                new KeyValuePair<string, object>("ad_code", "2000"),
                new KeyValuePair<string, object>("result", "成功"));
        };

        // Playback listeners are wired only once an ad reports itself cached. Until then, show,
        // close and reward events would reach whatever listeners were set before.
        AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdCached = (AbsMediationRewardVideoAd rewardVideoAd) =>
        {
            IsRewardAdLoading = false;
            Log.D("OnRewardVideoAdCached");
            if (!adQueue.Contains(rewardVideoAd))
            {
                rewardVideoAd = null;
            }
            RegisterRewardVideoAdInteractionListener();
        };

        // The DTO carries both platform ids, so one request serves Android and iOS. It also holds
        // the orientation, the express flag and fixed reward metadata (5 of the named reward).
        LGMediationRewardVideoAdDTO rewardVideoAdDto = new LGMediationRewardVideoAdDTO();
        rewardVideoAdDto.android_AdId = REWARD_VIDEO_CODE;
        rewardVideoAdDto.ios_AdId = REWARD_VIDEO_CODE_IOS;
        rewardVideoAdDto.videoPlayOrientation = orientation;
        rewardVideoAdDto.isExpressAd = isExpressAd;
        rewardVideoAdDto.userID = "user123";
        rewardVideoAdDto.rewardName = "金币";
        rewardVideoAdDto.rewardAmount = 5;
        rewardVideoAdDto.mediaExtra = "media_extra";

        SDK.GetMediationAdService().LoadRewardVideoAd(rewardVideoAdDto);
        EventReportManager.Ins.ReportMelravan("melravan_game_request",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("rit_id", rit_id),
            new KeyValuePair<string, object>("result", "成功"));
        // Set only after the request and its report. Any of the three load handlers sets it back
        // to false.
        IsRewardAdLoading = true;
    }

    /// <summary>
    /// These are static fields shared by all ads, so the latest wiring handles events for whichever
    /// ad is playing.
    /// </summary>
    void RegisterRewardVideoAdInteractionListener()
    {
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdShow_Interaction = onRewardedAdShow;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdClosed_Interaction = onRewardedAdClosed;
        AbsMediationRewardVideoAd.MediationRewardAd_OnVideoError_Interaction = onVideoError;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardVerify_Interaction = onRewardVerify;

        // Android端的新回调api
        AbsMediationRewardVideoAd.Android_MediationRewardAd_onSkippedVideo_Interaction = Android_onSkippedVideo;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardClick_Interaction = Android_onRewardClick;
        AbsMediationRewardVideoAd.Android_MediationRewardAd_OnVideoComplete_Interaction = Android_onVideoComplete;
    }

    /// <summary>
    /// Position labels come from AdsManager.instance.nowADType, which must already name the ad's
    /// purpose when the ad appears. rit_scene_describe sends that enum's numeric value.
    /// </summary>
    void onRewardedAdShow()
    {
        Log.D("onRewardedAdShow");
        EventReportManager.Ins.ReportMelravan("melravan_game_show",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("ad_position", GetAdPosition(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("ad_position_type", GetAdPositionType(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("rit_id", rit_id),
            new KeyValuePair<string, object>("rit_scene", "0"),
            new KeyValuePair<string, object>("rit_scene_describe", ((int) AdsManager.instance.nowADType).ToString()));
    }

    void Android_onRewardClick()
    {
        Log.D("onRewardClick");
    }

    /// <summary>
    /// The close event is what tells AdsManager the video window is gone, whatever happened during
    /// playback.
    /// </summary>
    void onRewardedAdClosed()
    {
        Log.D("onRewardedAdClosed");
        DisposeAds();
        AdsManager.instance.OnRewardVideoClose();
    }

    /// <summary>
    /// Reports a successful show end but does not notify AdsManager. The reward itself is handled
    /// in onRewardVerify.
    /// </summary>
    void Android_onVideoComplete()
    {
        Log.D("onVideoComplete");
        DisposeAds();
        EventReportManager.Ins.ReportMelravan("melravan_game_show_end",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("ad_position", GetAdPosition(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("ad_position_type", GetAdPositionType(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("rit_id", rit_id),
            new KeyValuePair<string, object>("result", "成功"));
    }

    /// <summary>
    /// Treats a playback error like a load failure for AdsManager, and reports the show end as
    /// failed.
    /// </summary>
    void onVideoError()
    {
        Log.D("onVideoError");
        DisposeAds();
        AdsManager.instance.OnLoadFailed();
        EventReportManager.Ins.ReportMelravan("melravan_game_show_end",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("ad_position", GetAdPosition(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("ad_position_type", GetAdPositionType(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("rit_id", rit_id),
            new KeyValuePair<string, object>("result", "失败"));
    }

    /// <summary>
    /// The verify flag, amount and name are only logged. AdsManager.OnRewardCompleted is called in
    /// every case.
    /// </summary>
    void onRewardVerify(bool rewardVerify, float rewardAmount, string rewardName)
    {
        Log.D("onFullVideoAdShow : rewardVerify = " + rewardVerify + "--rewardAmount = " + rewardAmount + "--rewardName = " + rewardName);
        DisposeAds();
        AdsManager.instance.OnRewardCompleted();
    }

    /// <summary>
    /// Reports the show end with the skipped result. AdsManager hears about it only through the
    /// later close event.
    /// </summary>
    void Android_onSkippedVideo()
    {
        Log.D("onSkippedVideo");
        DisposeAds();
        EventReportManager.Ins.ReportMelravan("melravan_game_show_end",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("ad_position", GetAdPosition(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("ad_position_type", GetAdPositionType(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("rit_id", rit_id),
            new KeyValuePair<string, object>("result", "跳过"));
    }

    /// <summary>
    /// With an empty queue it logs an error and returns, so callers should check IsRewardAdReady
    /// first. The ad is dequeued before playing, so each ad plays at most once.
    /// </summary>
    public void ShowRewardAd()
    {
        if (adQueue.Count == 0)
        {
            Debug.LogError("请先加载广告");
            return;
        }

        adCurrent = adQueue.Dequeue();
        adCurrent.showRewardVideoAd();
        Log.D("播放广告");
        IsRewardAdShown = true;
        EventReportManager.Ins.ReportMelravan("melravan_game_button_show",
            new KeyValuePair<string, object>("ad_type", "激励视频"),
            new KeyValuePair<string, object>("ad_position", GetAdPosition(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("ad_position_type", GetAdPositionType(AdsManager.instance.nowADType)),
            new KeyValuePair<string, object>("rit_id", rit_id));
    }

    /// <summary>
    /// Maps the ad's purpose to the position label used in reports. Role and training level-up
    /// share a label, and any unlisted type yields an empty string.
    /// </summary>
    public static string GetAdPosition(ADType type)
    {
        switch (type)
        {
            case ADType.Ads_Shop_FreeChestSilver:
                return "绿色拳击机";
            case ADType.Ads_Shop_FreeChestGold:
                return "紫色拳击机";
            case ADType.Ads_Shop_FreeChestGlory:
                return "橙色拳击机";
            case ADType.Ads_Shop_FreeDiamond:
                return "随机钻石";
            case ADType.Ads_Shop_FreeItem:
                return "随机角色碎片";
            case ADType.Ads_Shop_FreeGold:
                return "随机菠菜";
            case ADType.Ads_Role_LevelUp:
                return "升级突破";
            case ADType.Ads_Train_LevelUp:
                return "升级突破";
            case ADType.Ads_Common_DailyBonus:
                return "双倍领取";
            case ADType.Ads_Common_OfflineReward:
                return "1.5小时收益";
            case ADType.Ads_RankReward:
                return "额外奖励";
            case ADType.Ads_Combat_Trial:
                return "选择武器";
            case ADType.Ads_RefreshWeapon:
                return "换一批";
            case ADType.Ads_Combat_DoubleReward:
                return "立即打开";
            case ADType.Ads_Combat_Revive:
                return "复活";
            default:
                return "";
        }
    }

    /// <summary>
    /// Groups purposes into coarser categories. For example, Ads_Shop_FreeGold gives the daily-gift
    /// category here, while GetAdPosition gives its own item label. Unlisted types yield an empty
    /// string.
    /// </summary>
    public static string GetAdPositionType(ADType type)
    {
        switch (type)
        {
            case ADType.Ads_Shop_FreeChestSilver:
            case ADType.Ads_Shop_FreeChestGold:
            case ADType.Ads_Shop_FreeChestGlory:
                return "商店";
            case ADType.Ads_Shop_FreeDiamond:
            case ADType.Ads_Shop_FreeItem:
            case ADType.Ads_Shop_FreeGold:
                return "每日献礼";
            case ADType.Ads_Role_LevelUp:
                return "角色";
            case ADType.Ads_Train_LevelUp:
                return "训练";
            case ADType.Ads_Common_DailyBonus:
                return "每日签到";
            case ADType.Ads_Common_OfflineReward:
                return "挂机奖励";
            case ADType.Ads_RankReward:
                return "段位奖励";
            case ADType.Ads_Combat_Trial:
            case ADType.Ads_RefreshWeapon:
                return "武器";
            case ADType.Ads_Combat_DoubleReward:
                return "战斗宝箱";
            case ADType.Ads_Combat_Revive:
                return "战斗";
            default:
                return "";
        }
    }

    /// <summary>
    /// Calls IDFARequireCallback for any result, so a denied request still triggers a reward ad
    /// load.
    /// </summary>
    private class LGIDFARequireCallback : ILGIDFARequireCallback
    {
        public void OnResult(bool hasAuthorized)
        {
            UnityEngine.Debug.Log("LGIDFARequireCallback:" + hasAuthorized);
            Ins.IDFARequireCallback();
        }
    }

    /// <summary>
    /// True when at least one loaded ad is waiting in the queue. It does not depend on the loading
    /// or shown flags.
    /// </summary>
    public bool IsRewardAdReady
    {
        get { return adQueue.Count > 0; }
    }

    /// <summary>
    /// Becomes true in ShowRewardAd and returns to false only when DisposeAds finds a current ad.
    /// </summary>
    public bool IsRewardAdShown { get; private set; }

    public bool IsRewardAdLoading { get; private set; }

    /// <summary>
    /// Filled by the load handler and drained by ShowRewardAd. Both LoadRewardAd's guard and the
    /// load handler keep its size at three or fewer.
    /// </summary>
    protected Queue<AbsMediationRewardVideoAd> adQueue = new Queue<AbsMediationRewardVideoAd>();
    protected const int adCacheCount = 1;
    protected const int adCacheMaxCount = 3;

    /// <summary>
    /// Holds the ad most recently dequeued for playing, until a playback callback or a new load
    /// clears it.
    /// </summary>
    protected AbsMediationRewardVideoAd adCurrent;

    // 清空广告
    public void DisposeAds()
    {
        // Only the playing ad is cleared, and queued ads are kept. When nothing is playing, the
        // shown flag is left as it is.
        if (adCurrent != null)
        {
            IsRewardAdShown = false;
            adCurrent = null;
        }
    }

    #region IDFA授权

    void IDFACheckAuthorize()
    {
    }

    /// <summary>
    /// Marks authorization and requests another load. Because LoadRewardAd stops at three queued
    /// ads, repeated calls cannot overfill the queue.
    /// </summary>
    public void IDFARequireCallback()
    {
        HasAuthorized = true;
        LoadRewardAd();
    }

    #endregion
}

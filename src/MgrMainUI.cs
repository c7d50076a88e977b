/*
 * Acts as the main-scene UI root: a scene singleton that holds Inspector references to each
 * window's Mono and hands them to the matching BaseWndSingleton window objects. Start plays the
 * main BGM, initialises the scroll panel, binds the windows and idle UI, and then finishes setup
 * through OnRefDataLoaded. OnRefDataLoaded activates the scroll panel, hides the loading wait,
 * collects UI text, checks offline rewards and the tutorial, and reports a resource-loaded init
 * event. If ref data is not loaded when Start runs, that second step waits until OnRefDataLoaded
 * is called. Pausing saves the online time, and OnDestroy tears window singletons down.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MgrMainUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake with no duplicate check, so the most recent instance wins.
    /// </summary>
    public static MgrMainUI Ins { get; private set; }
    AudioListener _uiListener;
    /// <summary>
    /// Initialised in Start before the windows are bound, but activated only in OnRefDataLoaded.
    /// </summary>
    public ScrollPanel scrollPanel;
    /// <summary>
    /// Faded together with the main window's root in SetTopPanelEnable.
    /// </summary>
    public CanvasGroup topPanelCg;
    /// <summary>
    /// On first access this searches the scene for any AudioListener and caches it; it returns null
    /// when none exists, and searches again on the next access.
    /// </summary>
    public AudioListener UIListener
    {
        get
        {
            if (_uiListener == null)
            {
                _uiListener = FindObjectOfType<AudioListener>();
            }
            return _uiListener;
        }
    }


    public IdleUI idle;

    [Space]
    public WndNewMainMono wndNewMainMono;
    public WndNewSettingMono wndNewSettingMono;

    [Space]
    public WndNewConfirmationMono wndNewConfirmationMono;
    public WndHintMono wndNewHintMono;
    public WndWaittingMono wndWaittingMono;
    [Space]
    public WndAdShopMono wndAdShopMono;
    public WndChestRewardMono wndChestRewardMono;
    public WndAddEnergyMono wndAddEnergyMono;
    public WndToutorialMono wndToutorialMono;
    public WndReturnGameMono wndReturnGameMono;
    public WndCurrencyExchangeMono wndCurrencyExchangeMono;
    public WndDailyBonusMono wndDailyBonusMono;

    [Space]
    public WndInputEditMono wndInputEditMono;

    public WndTrainMono wndTrainMono;
    public WndRoleMono wndRoleMono;
    public WndBagMono wndBagMono;
    public WndEquipListMono wndEquipListMono;
    public WndEquipDetailMono wndEquipDetailMono;
    public WndRankRewardMono wndRankRewardMono;
    public WndUpgradeResultMono wndUpgradeResultMono;
    public WndOfflineRewardMono wndOfflineRewardMono;
    /// <summary>
    /// Typed as WndOfflineRewardMono and bound to WndOnlineReward in OnInit, so the online and
    /// offline reward windows use the same Mono class.
    /// </summary>
    public WndOfflineRewardMono wndOnlineRewardMono;
    public WndDailyGiftMono wndDailyGiftMono;
    public WndAdConfirmationMono wndAdConfirmationMono;
    public WndUnLockPromptMono wndUnLockPromptMono;
    public WndRoleDeatilMono wndRoleDeatilMono;
    public WndMonthCardRewardMono wndMonthCardRewardMono;
    public WndDailyTaskMono wndDailyTaskMono;
    public WndRankingMono WndRankingMono;
    public WndGameChestMono WndGameChestMono;
    public WndEquipMono WndEquipMono;



    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// The windows are bound in Start rather than Awake, so objects loaded with the scene have
    /// already run their Awake by then.
    /// </summary>
    private void Start()
    {
        PlayBGM();
        scrollPanel.Init();
        OnInit();

        // When ref data is still loading this is skipped, and OnRefDataLoaded must be called once
        // loading finishes, or the scroll panel stays inactive and the loading wait stays up.
        if (BaseSingleton<MgrRefData>.Ins.HadLoad)
        {
            OnRefDataLoaded();
        }
    }

    public void OnRefDataLoaded()
    {
        scrollPanel.SetActive();
        // The null-conditional call is skipped when LoadingCanvas.Instance is null.
        LoadingCanvas.Instance?.SetWait(false);
        MgrUIText.Instance.Collecter(gameObject);
        // The offline reward check runs before the tutorial step check and before the init event
        // is sent.
        CheckOfflineReward();
        WndToutorial.CheckStep();
        EventReportManager.Ins.ReportMelravan("melravan_game_init", 
            new KeyValuePair<string, object>("initid", 1),
            new KeyValuePair<string, object>("initname", "资源加载"),
            new KeyValuePair<string, object>("initresult", 1)
            );
    }
    void PlayBGM()
    {
        // The clip name and 1 are passed straight to MgrMusic's BGMPlay.
        MgrMusic.Instance.BGMPlay("BGM_Main", 1);
    }
    /// <summary>
    /// 设置界面
    /// </summary>
    void OnInit()
    {
        // Each window object receives its scene Mono here, and idle.OnInit runs last, after the
        // windows above are bound.
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.OnInit(wndNewMainMono);
        BaseWndSingleton<WndNewSetting, WndNewSettingMono>.Instance.OnInit(wndNewSettingMono);

        BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.OnInit(wndNewConfirmationMono);
        BaseWndSingleton<WndHint, WndHintMono>.Instance.OnInit(wndNewHintMono);
        BaseWndSingleton<WndWaitting, WndWaittingMono>.Instance.OnInit(wndWaittingMono);

        BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.OnInit(wndAdShopMono);
        BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OnInit(wndChestRewardMono);
        BaseWndSingleton<WndAddEnergy, WndAddEnergyMono>.Instance.OnInit(wndAddEnergyMono);

        BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.OnInit(wndToutorialMono);
        BaseWndSingleton<WndReturnGame, WndReturnGameMono>.Instance.OnInit(wndReturnGameMono);

        BaseWndSingleton<WndCurrencyExchange, WndCurrencyExchangeMono>.Instance.OnInit(wndCurrencyExchangeMono);
        BaseWndSingleton<WndDailyBonus, WndDailyBonusMono>.Instance.OnInit(wndDailyBonusMono);


        BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.OnInit(wndInputEditMono);

        BaseWndSingleton<WndRole, WndRoleMono>.Instance.OnInit(wndRoleMono);
        BaseWndSingleton<WndBag, WndBagMono>.Instance.OnInit(wndBagMono);

        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.OnInit(wndTrainMono);
        BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.OnInit(wndEquipListMono);
        BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.OnInit(wndEquipDetailMono);

        BaseWndSingleton<WndRankReward, WndRankRewardMono>.Instance.OnInit(wndRankRewardMono);
        BaseWndSingleton<WndUpgradeResult, WndUpgradeResultMono>.Instance.OnInit(wndUpgradeResultMono);

        BaseWndSingleton<WndOfflineReward, WndOfflineRewardMono>.Instance.OnInit(wndOfflineRewardMono);
        BaseWndSingleton<WndOnlineReward, WndOfflineRewardMono>.Instance.OnInit(wndOnlineRewardMono);
        BaseWndSingleton<WndDailyGift, WndDailyGiftMono>.Instance.OnInit(wndDailyGiftMono);

        BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>.Instance.OnInit(wndAdConfirmationMono);
        BaseWndSingleton<WndUnLockPrompt, WndUnLockPromptMono>.Instance.OnInit(wndUnLockPromptMono);
        BaseWndSingleton<WndRoleDeatil, WndRoleDeatilMono>.Instance.OnInit(wndRoleDeatilMono);
        BaseWndSingleton<WndMonthCardReward, WndMonthCardRewardMono>.Instance.OnInit(wndMonthCardRewardMono);
        BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.OnInit(wndDailyTaskMono);
        BaseWndSingleton<WndRanking, WndRankingMono>.Instance.OnInit(WndRankingMono);
        BaseWndSingleton<WndGameChest, WndGameChestMono>.Instance.OnInit(WndGameChestMono);
        BaseWndSingleton<WndEquip, WndEquipMono>.Instance.OnInit(WndEquipMono);
        idle.OnInit();
    }
    private void OnDestroy()
    {
        // Runs when this object is destroyed and calls OnDestroy on the window singletons listed
        // below.
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.OnDestroy();
        BaseWndSingleton<WndNewSetting, WndNewSettingMono>.Instance.OnDestroy();
        BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.OnDestroy();
        BaseWndSingleton<WndHint, WndHintMono>.Instance.OnDestroy();
        BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.OnDestroy();
        BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OnDestroy();
        BaseWndSingleton<WndAddEnergy, WndAddEnergyMono>.Instance.OnDestroy();
        BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.OnDestroy();
        BaseWndSingleton<WndReturnGame, WndReturnGameMono>.Instance.OnDestroy();
        BaseWndSingleton<WndCurrencyExchange, WndCurrencyExchangeMono>.Instance.OnDestroy();
        BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.OnDestroy();

        BaseWndSingleton<WndRole, WndRoleMono>.Instance.OnDestroy();
        BaseWndSingleton<WndBag, WndBagMono>.Instance.OnDestroy();
        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.OnDestroy();
        BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.OnDestroy();
        BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.OnDestroy();
        BaseWndSingleton<WndRankReward, WndRankRewardMono>.Instance.OnDestroy();
        BaseWndSingleton<WndUpgradeResult, WndUpgradeResultMono>.Instance.OnDestroy();

        BaseWndSingleton<WndDailyGift, WndDailyGiftMono>.Instance.OnDestroy();
        BaseWndSingleton<WndUnLockPrompt, WndUnLockPromptMono>.Instance.OnDestroy();
        BaseWndSingleton<WndEquip, WndEquipMono>.Instance.OnDestroy();
    }

    /// <summary>
    /// 上顶部UI显示&隐藏
    /// </summary>
    /// <param name="value"></param>
    public void SetTopPanelEnable(bool value)
    {
        // DOTween fades both the top panel and the main window root to alpha 1 or 0 over 0.3
        // seconds.
        topPanelCg.DOFade(value ? 1 : 0, 0.3f);
        wndNewMainMono.root.DOFade(value ? 1 : 0, 0.3f);
    }

    public void GetCurTimeStamp(Action<long> _ac)
    {

        // Local DateTime.Now is converted by CommonFunction.GetLongTime; the callback runs
        // synchronously before this method returns, and a null callback is skipped.
        long nowTime = CommonFunction.GetLongTime(System.DateTime.Now);

        _ac?.Invoke(nowTime);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // On pause only the online time is saved, as CommonFunction.GetIntTime of local time,
            // and the method returns; on resume nothing is saved and CheckOfflineReward runs
            // instead.
            BasePrefData<PlayerData>.Instance.SetOnLineTime(CommonFunction.GetIntTime(DateTime.Now));

            return;
        }

        CheckOfflineReward();
    }

    /// <summary>
    /// Called from OnRefDataLoaded and again each time the app resumes from pause.
    /// </summary>
    private void CheckOfflineReward()
    {
    }
}

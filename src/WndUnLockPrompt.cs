/*
 * Shows a rank-gated unlock and its reward. OnOpen takes the list's current entry, while Open
 * takes the caller's entry. SetData compares the required rank with the player's and shows either
 * claim buttons or a locked hint. Confirming re-checks the rank; Unlock then records the unlock,
 * grants the reward, refreshes the main and rank reward windows, and closes.
 */
using UnityEngine;

public class WndUnLockPrompt : BaseWndSingleton<WndUnLockPrompt, WndUnLockPromptMono>
{
    public RankToUnLockData Data { get; private set; }
    public RewardData Reward { get; private set; }

    public override void OnInit(WndUnLockPromptMono _wnd)
    {
        base.OnInit(_wnd);
        mono.btnConfirm.SetClickEvent(RecvOnClick);
        mono.btnAds.SetClickEvent(AdsRecvOnClick);
        mono.btnClose.SetClickEvent(OnClose);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Data = BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>.Instance.GetCurrent();
        SetData();


        CommonFunction.SetTxt(mono.txtReward, 2031);
        CommonFunction.SetTxt(mono.txtConfirm, 2219);
        CommonFunction.SetTxt(mono.txtAds, 2232);
        CommonFunction.SetTxt(mono.txtTitle, 2150, "");
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    private void SetData()
    {
        // With no entry there is nothing to show, so the window closes at once.
        if (Data == null)
        {
            OnClose();
            return;
        }

        // Compares rank indexes: if the needed rank and level map to index 12 and the player's
        // RankIndex is 15, the entry counts as unlocked.
        var isUnLock = PlayerRank.GetRankIndex(Data.Rank, Data.Level) <= BasePrefData<PlayerRank>.Instance.RankIndex;
        
        if (isUnLock)
        {
            mono.goNew.SetActive(true);
            CommonFunction.SetTxt(mono.txtNew, 2175);
        }
        else
        {
            mono.goNew.SetActive(false);
            CommonFunction.SetTxt(mono.txtLockStatus, 2173, BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(Data.Rank) + Data.Level);
        }

        mono.btnConfirm.SetActive(isUnLock);
        mono.btnAds.SetActive(isUnLock);
        mono.goLockStatus.SetActive(!isUnLock);

        mono.imgUnLock.SetSprite("Dynamic", Data.Image);
        CommonFunction.SetTxt(mono.txtUnLock, Data.UnLockStr);

        // The reward is stored so that Unlock grants the same RewardData that is displayed.
        Reward = new RewardData(Data.Reward);
        mono.rewardMono.SetData(Reward);
    }

    private void RecvOnClick()
    {
        // The rank is checked again at click time. If the player is still short, a hint with the
        // required rank name and level is shown and nothing is granted.
        if (PlayerRank.GetRankIndex(Data.Rank,Data.Level) > BasePrefData<PlayerRank>.Instance.RankIndex)
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2173,BaseRefDataSingleton<RefRankList,RankData>.Instance.GetRankName(Data.Rank) + Data.Level));

            return;
        }

        // A multiplier of 1 grants the reward once.
        Unlock(1);
    }

    /// <summary>
    /// 广告领取
    /// </summary>
    private void AdsRecvOnClick()
    {
        if (PlayerRank.GetRankIndex(Data.Rank, Data.Level) > BasePrefData<PlayerRank>.Instance.RankIndex)
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2173, BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(Data.Rank) + Data.Level));

            return;
        }
    }

    private void Unlock(float multiple)
    {
        BasePrefData<PlayerRank>.Instance.RankUnLock(Data.ID);
        CommonFunction.AddNewReward(Reward, multiple);

        WndNewMain.Instance.SetRankRewardState();
        OnClose();

        // The rank reward list is refreshed only while that window is open.
        if(WndRankReward.Instance.isOpen)
        {
            WndRankReward.Instance.RefreshItem(Data.ID);
        }
    }

    public void Open(RankToUnLockData data)
    {
        // Calls the base open rather than this class's OnOpen, so the given entry is not replaced
        // by the current one.
        base.OnOpen();
        Data = data;
        SetData();


        CommonFunction.SetTxt(mono.txtReward, 2031);
        CommonFunction.SetTxt(mono.txtConfirm, 2219);
        CommonFunction.SetTxt(mono.txtAds, 2232);
        CommonFunction.SetTxt(mono.txtTitle, 2150, "");
    }
}

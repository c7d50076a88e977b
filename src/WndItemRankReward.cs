/*
 * Drives one row of the rank reward list for a RankToUnLockData entry. SetData first checks
 * whether the player's rank has reached the entry. It then sets up two separately claimed rewards:
 * the normal reward, tracked in PlayerRank.UnLock, and an ad reward, tracked in PlayerRank.Reward.
 * Entries that carry a map or weapon show a feature panel until they are reached. Each click
 * handler checks the cached state, records the claim, grants the reward and asks WndRankReward to
 * refresh the row by ID.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class WndItemRankReward : MonoBehaviour
{
    public GameObject goDeactive;
    public TextMeshProUGUI txtDeactive;
    public GameObject goActive;
    public TextMeshProUGUI txtActive;
    public Image imgRank;

    [Space]
    public GameObject goFunc;
    public TextMeshProUGUI txtFunc;
    public Image imgFunc;
    public GameObject goFuncLock;
    public TextMeshProUGUI txtFuncLock;
    public GameObject goFuncUnlock;
    public TextMeshProUGUI txtFuncUnlock;

    [Space]
    public WndItemRewardMono rewardMono;
    public TextMeshProUGUI txtReward;
    public GameObject goCanRecv;
    public GameObject fxCanRecv;
    public GameObject goRecved;

    [Space]
    public WndItemRewardMono adsRewardMono;
    public TextMeshProUGUI txtAdsReward;
    public GameObject goAdsCountdown;
    public TextMeshProUGUI txtAdsCountdown;
    public GameObject goAdsCanRecv;
    public GameObject fxAdsCanRecv;

    /// <summary>
    /// Entry shown by this row, kept so the click handlers know which ID and which rewards to
    /// grant.
    /// </summary>
    private RankToUnLockData Data;
    /// <summary>
    /// Cached by SetData and read by the click handlers, so they reflect the state at the row's
    /// last refresh.
    /// </summary>
    private bool isUnlock;
    private bool recved;
    private bool recvedAd;

    /// <summary>
    /// Click handlers are bound once here, while SetData can run repeatedly for the same row.
    /// </summary>
    private void Awake()
    {
        rewardMono.SetClickEvent(ItemOnClick);
        adsRewardMono.SetClickEvent(ItemOnClickAds);
        goAdsCountdown.SetActive(false);
    }

    public void SetData(RankToUnLockData data)
    {
        Data = data;
        // Both title texts share one string: the rank name with the level appended (a name X at
        // level 3 gives X3), inserted into the Rank_LevelUp text.
        txtDeactive.text = txtActive.text =
            BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get((int)LanguageId.Rank_LevelUp, 
            BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(data.Rank) + data.Level);
        imgRank.SetSprite("Rank_" + data.Rank);

        // The entry counts as reached when the player's RankIndex is at or past the index for this
        // entry's rank and level.
        isUnlock = BasePrefData<PlayerRank>.Instance.RankIndex >= PlayerRank.GetRankIndex(data.Rank, data.Level);
        // An entry is a feature unlock if its Map is not empty or its Weapon value is positive.
        bool hasUnLock = Data.Map != string.Empty || Data.Weapon > 0;

        adsRewardMono.SetData(new RewardData(data.AdReward));
        txtAdsReward.SetTxt((int)LanguageId.Main_RankRwd7);
        // The ad claim is looked up in the Reward list, separate from the UnLock list used for the
        // normal reward.
        recvedAd = BasePrefData<PlayerRank>.Instance.Reward.Contains(data.ID);
        goAdsCanRecv.SetActive(isUnlock && !recvedAd);
        adsRewardMono.goRecved.SetActive(recvedAd);
        fxAdsCanRecv.SetVisible(isUnlock && !recvedAd);

        // Once reached, a feature entry hides its panel again and shows the normal reward, the
        // same as a plain reward entry.
        if (hasUnLock)
        {
            // 解鎖功能
            goFunc.SetActive(true);
            rewardMono.SetVisible(false);
            txtFunc.SetTxt(Data.UnLockStr);
            imgFunc.SetSprite("Dynamic", data.Image);
            goFuncLock.SetActive(!isUnlock);
            goFuncUnlock.SetActive(isUnlock);
            if (isUnlock)
            {
                // 解鎖
                txtFuncUnlock.SetTxt((int)LanguageId.Main_RankFace10);
                goFunc.SetActive(false);
                rewardMono.SetVisible(true);
                rewardMono.SetData(new RewardData(data.Reward));
                txtReward.SetTxt((int)LanguageId.Main_RankRwd6);
            }
            else
            {
                // 等級未達成
                rewardMono.SetVisible(false);
                txtFuncLock.SetTxt((int)LanguageId.Main_RankFace11,
                    BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(data.Rank) + data.Level
                );
            }
        }
        else
        {
            // 純獎勵
            goFunc.SetActive(false);
            rewardMono.SetVisible(true);
            rewardMono.SetData(new RewardData(data.Reward));
            txtReward.SetTxt((int)LanguageId.Main_RankRwd6);
        }

        recved = BasePrefData<PlayerRank>.Instance.UnLock.Contains(data.ID);
        goRecved.SetVisible(recved);
        goCanRecv.SetVisible(isUnlock && !recved);
        fxCanRecv.SetVisible(isUnlock && !recved);

        // The row is dimmed when it is not reached or when both rewards are claimed, and goActive
        // is always the opposite of goDeactive.
        if (!isUnlock)
            goDeactive.SetActive(true);
        else if (recved && recvedAd)
            goDeactive.SetActive(true);
        else
            goDeactive.SetActive(false);
        goActive.SetActive(!goDeactive.activeSelf);
    }

    private void ItemOnClick()
    {
        if (!isUnlock)
        {
            // 等級未達成
            return;
        }
        if (recved)
        {
            // 已領取
            return;
        }
        // The claim is recorded before the row refresh at the end, so the refreshed row shows it
        // as received.
        BasePrefData<PlayerRank>.Instance.RankUnLock(Data.ID);
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(rewardMono.transform.position);
        CommonFunction.AddNewReward(new RewardData(Data.Reward));
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetRankRewardState();
        BaseWndSingleton<WndRankReward, WndRankRewardMono>.Instance.RefreshItem(Data.ID);
    }

    private void ItemOnClickAds()
    {
        if (!isUnlock)
        {
            // 等級未達成
            return;
        }
        if (recvedAd)
        {
            // 已領取
            return;
        }
        // The reward is granted only inside the callback passed to ShowRewardVideo, not when the
        // ad is requested.
        AdsManager.instance.ShowRewardVideo(ADType.Ads_RankReward, delegate
        {
            BasePrefData<PlayerRank>.Instance.GetReward(Data.ID);
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(adsRewardMono.transform.position);
            CommonFunction.AddNewReward(new RewardData(Data.AdReward));
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetRankRewardState();
            BaseWndSingleton<WndRankReward, WndRankRewardMono>.Instance.RefreshItem(Data.ID);
        });
    }
}

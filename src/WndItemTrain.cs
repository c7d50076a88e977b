/*
 * Shows one relic row in the training list and runs its level-up and improve actions. SetData
 * stores the static relic entry. SetBaseTxt then reads the player's saved progress for it and
 * draws either a locked view or the full view with attribute text, improve state and upgrade
 * state. Clicks pay with gold, diamonds or a rewarded video. Then OnLevelUp or the improve
 * callback saves progress, redraws this row, recomputes the training window's red dot and score,
 * and may open the upgrade result window.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemTrain : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtAttr;
    public TextMeshProUGUI txtDesc;

    public Image imgIcon;
    public Image imgQuality;

    [Space]
    public GameObject btnUpgrade;
    public GameObject goUpgradeRedPoint;
    public TextMeshProUGUI txtUpgrade;
    public TextMeshProUGUI txtUpgradeCost;

    public GameObject goAdsUpgrade;
    public TextMeshProUGUI txtAdsUpgrade;

    public GameObject goDiamondUpgrade;
    public TextMeshProUGUI txtDiamondUpgrade;
    public TextMeshProUGUI txtDiamondUpgradeCost;


    [Space]
    public GameObject btnImprove;
    public GameObject goImprove;
    public TextMeshProUGUI txtImprove;
    public TextMeshProUGUI txtImproveCost;
    public GameObject goImproveDisable;
    public TextMeshProUGUI txtNextImprove;
    public GameObject goImproveRedPoint;

    [Space]
    public GameObject goLock;
    public TextMeshProUGUI txtLock;

    /// <summary>
    /// Static relic entry passed to SetData; its Id keys the saved progress that is read again on
    /// every refresh.
    /// </summary>
    public RelicData Data { get; private set; }

    private void Awake()
    {
        // The integer given here reaches UpgradeOnClick as its argument: 0 pays gold, -1 plays a
        // rewarded video, 1 pays diamonds.
        btnUpgrade.SetClickEvent(UpgradeOnClick, 0);
        goAdsUpgrade.SetClickEvent(UpgradeOnClick, -1);
        goDiamondUpgrade.SetClickEvent(UpgradeOnClick, 1);
        btnImprove.SetClickEvent(ImproveOnClick);
    }

    public void SetData(RelicData data)
    {
        Data = data;
        SetBaseTxt();

        // Reads the lock state that SetBaseTxt has just set, so the icon choice must come after
        // that call.
        if (goLock.activeSelf == false)
        {
            // The sprite name is the id padded to two digits, so id 7 gives "Attr_07".
            CommonFunction.SetSprite(imgIcon, "Attr_" + data.Id.ToString("D2"));
        }
        else
        {
            CommonFunction.SetSprite(imgIcon, "Train_Lock");
        }
    }

    private void SetBaseTxt()
    {
        var runtimeData = BasePrefData<PlayerRelic>.Instance.Get(Data.Id);
        // No saved progress means the relic is still locked: title and level are cleared, the
        // unlock hint is shown and every action button is hidden.
        if (runtimeData is null)
        {
            CommonFunction.SetTxt(txtTitle, string.Empty);
            CommonFunction.SetTxt(txtLevel, string.Empty);

            CommonFunction.SetTxt(txtLock, 2173, Data.UnlockStr);
            goLock.SetVisible(true);

            btnUpgrade.SetVisible(false);
            goAdsUpgrade.SetVisible(false);
            goDiamondUpgrade.SetVisible(false);
            btnImprove.SetVisible(false);

            imgQuality.enabled = false;
        }
        else
        {
            CommonFunction.SetTxt(txtTitle, Data.Name_Local);
            CommonFunction.SetTxt(txtLevel, $"Lv.{runtimeData.Level}");
            imgQuality.enabled = true;
            imgQuality.SetColor(CommonFunction.GetQualityColor(runtimeData.Quality));

            SetAttrTxt(runtimeData);

            goLock.SetVisible(false);
            CommonFunction.SetTxt(txtDesc, Data.Desc_Local);

            //突破状态
            SetImproveState(runtimeData);

            //升级状态
            SetUpgradeState(runtimeData);

        }
    }

    private void SetAttrTxt(PlayerRelic.Info info)
    {
        // Text key 1300 plus the relic type picks the attribute label; without progress info the
        // static base value is shown instead.
        CommonFunction.SetTxt(txtAttr, 1300 + Data.TypeInt, $"+{info?.GetValue(Data) ?? Data.Base}");
    }

    /// <summary>
    /// 设置突破状态
    /// </summary>
    /// <param name="info"></param>
    private void SetImproveState(PlayerRelic.Info info)
    {
        // Quality 5 is the top, so no improve button is shown.
        if (info.Quality == 5)
        {
            btnImprove.SetVisible(false);
        }
        else
        {
            btnImprove.SetVisible(true);

            // Improve opens once the level, divided by 40 and floored, reaches the quality. Level
            // 80 at Quality 2 gives 2 ≥ 2, so improve is offered; Level 79 gives 1, so it is not.
            if (Mathf.FloorToInt(info.Level / 40f) >= info.Quality)
            {
                goImprove.SetVisible(true);
                var cost = info.GetImproveCost(Data);

                // The red dot shows only when diamonds cover the improve cost.
                // WndTrain.CheckRedPoint applies the same rule to the window's red dot.
                goImproveRedPoint.SetVisible(BasePrefData<PlayerData>.Instance.Diamond >= cost);
                CommonFunction.SetTxt(txtImprove, 2066);
                CommonFunction.SetTxt(txtImproveCost, cost.ToString());

                CommonFunction.SetTxt(txtNextImprove, string.Empty);

                goImproveDisable.SetVisible(false);
            }
            else
            {
                goImprove.SetVisible(false);

                goImproveRedPoint.SetVisible(false);

                goImproveDisable.SetVisible(true);
                // The hint shows the level needed for the next improve, Quality * 40, e.g. 120 at
                // Quality 3.
                CommonFunction.SetTxt(txtNextImprove, 2067, info.Quality * 40);
            }
        }
    }

    /// <summary>
    /// 设置升级文字
    /// </summary>
    /// <param name="info"></param>
    private void SetUpgradeState(PlayerRelic.Info info)
    {
        // At levels divisible by ten (including 0) the gold button gives way to a video option and
        // a diamond option priced at 50, matching the 50 charged in UpgradeOnClick.
        if (info.Level % 10 == 0) //观看视频或消费升级
        {
            btnUpgrade.SetVisible(false);

            goAdsUpgrade.SetVisible(true);
            CommonFunction.SetTxt(txtAdsUpgrade, 2068);

            goDiamondUpgrade.SetVisible(true);
            CommonFunction.SetTxt(txtDiamondUpgrade, 2068);
            CommonFunction.SetTxt(txtDiamondUpgradeCost, "50");
            txtDiamondUpgradeCost.ForceRebuildLayout();
        }
        else
        {
            goAdsUpgrade.SetVisible(false);
            goDiamondUpgrade.SetVisible(false);

            btnUpgrade.SetActive(true);

            var cost = info.GetUpgradeCost(Data);

            // The gold red dot appears when InfiniteGold covers the upgrade cost; the cost text
            // uses the ToKMG short form.
            goUpgradeRedPoint.SetVisible(BasePrefData<PlayerData>.Instance.InfiniteGold >= cost);
            CommonFunction.SetTxt(txtUpgrade, 2205);
            CommonFunction.SetTxt(txtUpgradeCost, cost.ToKMG());

            txtUpgradeCost.ForceRebuildLayout();
        }
    }

    private void UpgradeOnClick(object obj)
    {
        // Negative means video, positive means diamonds, zero means gold. The video and diamond
        // paths call OnLevelUp(true), while gold calls OnLevelUp(false).
        var isAds = (int)obj;
        if (isAds < 0)
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Train_LevelUp, () =>
            {
                OnLevelUp(true);
            });
            return;
        }
        else if (isAds > 0)
        {
            CommonFunction.ProcessingPlayerCT(50, false, () => OnLevelUp(true));
            return;

        }

        // The gold cost is recomputed from saved progress at click time rather than taken from the
        // displayed text.
        var runtimeData = BasePrefData<PlayerRelic>.Instance.Get(Data.Id);
        CommonFunction.ProcessingPlayerGold(runtimeData.GetUpgradeCost(Data), false, () =>
        {
            OnLevelUp(false);
        });
    }

    /// <summary>
    /// 免费每次升级
    /// </summary>
    private void UpgradeOnClickForFree()
    {
        // Passes 0, so UpgradeOnClick takes the same gold path as the plain upgrade button.
        UpgradeOnClick(0);
    }

    /// <summary>
    /// 天赋升级
    /// </summary>
    /// <param name="isBreak"></param>
    private void OnLevelUp(bool isBreak)
    {
        // The score is refreshed without animation before the saved level changes, and with
        // animation at the end, after red dots and rewards are recomputed.
        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.SetScore(false);

        // Saving progress must come before RefreshLocalText, which reads it back to redraw the
        // row.
        BasePrefData<PlayerRelic>.Instance.Upgrade(Data.Id);

        RefreshLocalText();
        SingletonManager.Ins.CalcBaseRewardGold();
        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.CheckRedPoint();

        //玩家升级音效
        MgrMusic.Instance.SoundPlayShot("Clip_LevelUp", MgrMusic.PlayType.Normal, 1f);

        if (isBreak)
        {
            // isBreak is true only for the video and diamond paths, whose buttons appear only at
            // levels divisible by ten; only these open the result window.
            BaseWndSingleton<WndUpgradeResult, WndUpgradeResultMono>.Instance.Open_Normal(Data);
        }


        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.SetScore(true);
    }

    private void ImproveOnClick()
    {
        var runtimeData = BasePrefData<PlayerRelic>.Instance.Get(Data.Id);

        // The improve cost is read from progress at click time. The save, redraw, red dot check
        // and result window all sit in the callback, so none of them happen unless the payment
        // step invokes it.
        CommonFunction.ProcessingPlayerCT(runtimeData.GetImproveCost(Data), false, () =>
        {
            BasePrefData<PlayerRelic>.Instance.Improve(Data.Id);
            RefreshLocalText();
            BaseWndSingleton<WndTrain, WndTrainMono>.Instance.CheckRedPoint();

            BaseWndSingleton<WndUpgradeResult, WndUpgradeResultMono>.Instance.Open_Improve(Data);

            //玩家升级音效
            MgrMusic.Instance.SoundPlayShot("Clip_LevelUp", MgrMusic.PlayType.Normal, 1f);
        });
    }

    /// <summary>
    /// WndTrain calls this to redraw the row; it rebuilds every part from saved progress.
    /// </summary>
    public void RefreshLocalText()
    {
        SetBaseTxt();
    }

    private void ButtonSetActive(GameObject go, bool value)
    {
        // Toggles whether the graphic on go receives raycasts, leaving it visible.
        go.GetComponent<MaskableGraphic>().raycastTarget = value;
    }
}

/*
 * Ends a match in two stages. Open records the guide step, game count and win or loss, then shows
 * the placing text with a scale tween that freezes time. After two unscaled seconds it calls
 * ShowResult, which picks a chest reward, lays out reward items, applies the star change to
 * PlayerRank, and animates the stars, the rank badge and the leaderboard shift through SetRanking.
 * The index field is shared with StarOnTweenStart, so each queued star tween lights the next star
 * in order. CloseOnClick grants the rewards, exits and restores time, and RewardUpgrade raises
 * chest ids after a rewarded ad.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Result : MonoBehaviour
{
    //============== 暂停后的结果，显示排名数字  === ===
    public GameObject goSimple;
    public TextMeshProUGUI txtSimpleResult;

    //============== 显示结果（最终结算）界面 ===============
    [Space]
    public GameObject goResult;
    public TextMeshProUGUI txtTitle;
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;
    public GameObject btnAdsClose;
    public TextMeshProUGUI txtAdsClose;

    [Space]
    public TextMeshProUGUI txtResult;
    public Image imgRank;
    public Transform tranStars;
    public TextMeshProUGUI txtRank;

    [Space]
    public TextMeshProUGUI txtReward;
    public Transform tranRewards;

    [Space]
    public GameObject goRanking;
    public TextMeshProUGUI txtRanking1;
    public TextMeshProUGUI txtRanking2;
    public Image imgRanking;

    //========== 私有 =============
    private bool isPlaying = false;
    /// <summary>
    /// Child position of the next star StarOnTweenStart lights. It is reset to 0 before promotion
    /// stars queue, or to lastStar before newly earned stars queue.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Leaderboard position read before the rank change. SetRanking tweens it toward the new
    /// position, so after the tween it holds the new value.
    /// </summary>
    protected int lastRanking = 0;

    private List<WndItemRewardMono> wndItems = new List<WndItemRewardMono>();
    private List<RewardData> rewards = new List<RewardData>();

    /// <summary>
    /// colorUp tints an improved or unchanged leaderboard position and colorDown a drop. Both are
    /// also turned into hex for the rich-text change label.
    /// </summary>
    protected Color colorUp = new Color(93f / 255f, 1f, 211f / 255f);
    protected Color colorDown = new Color(1f, 106f / 255f, 160f / 255f);


    private void Awake()
    {
        // The close button grants rewards and leaves. The ad button runs RewardUpgrade.
        btnClose.SetClickEvent(CloseOnClick);
        btnAdsClose.SetClickEvent(RewardUpgrade);
    }

    /// <summary>
    /// 游戏战斗结束，弹窗显示排名数字（rank为排名）
    /// </summary>
    public void Open(int rank)
    {
        // Returns early if the panel is already showing, so a repeated call cannot count the same
        // match twice in the game count or the win and loss record.
        if (gameObject.activeSelf) return;

        //----------------------------
        if (WndToutorial.FristLogin)
            BasePrefData<PlayerData>.Instance.SetGuideStep(6, "初战结算");

        // 第二战
        else if (BasePrefData<PlayerData>.Instance.GameCount == 1)
            BasePrefData<PlayerData>.Instance.SetGuideStep(8, "皮肤试用结束");

        // The guide checks above run before this increment, so GameCount == 1 there means the
        // match that just ended is the second one.
        BasePrefData<PlayerData>.Instance.AddGameCount();

        //----------------------------
        if (rank <= 3)
        {
            // Placings 1 to 3 count as a win and anything lower as a loss; the same threshold
            // picks state 3 or 4 for ReportGameState.
            BasePrefData<GameRecord>.Instance.AddWin();
        }
        else
        {
            BasePrefData<GameRecord>.Instance.AddLose();
        }

        MgrMusic.Instance.SoundAllPause();
        // Only first place plays the win clip; second and third count as wins but play the lose
        // clip.
        MgrMusic.Instance.SoundPlayShot(rank == 1 ? "Clip_GameWin" : "Clip_GameLose", MgrMusic.PlayType.Normal);

        //--------------------
        // show

        gameObject.SetActive(true);
        GameModeManager.Instance.ReportGameState(rank <= 3 ? 3 : 4);

        // Both detail panels are hidden so that only the large placing text is visible during the
        // first stage.
        goRanking.SetActive(false);
        goResult.SetActive(false);

        // English uses ordinal suffixes for 1 to 3 and appends "th" to every other rank, e.g. 4
        // becomes "4th".
        if (GameSettings.SystemLanguage == "English")
        {
            if (rank == 1) CommonFunction.SetTxt(txtSimpleResult, "1st");
            else if (rank == 2) CommonFunction.SetTxt(txtSimpleResult, "2nd");
            else if (rank == 3) CommonFunction.SetTxt(txtSimpleResult, "3rd");
            else CommonFunction.SetTxt(txtSimpleResult, rank.ToString() + "th");
        }
        else
        {
            // Other languages use a fixed string for first place and localized text 1041 formatted
            // with the rank for the rest.
            if (rank == 1) CommonFunction.SetTxt(txtSimpleResult, "牛");
            else CommonFunction.SetTxt(txtSimpleResult, 1041, rank.ToString());// 第几名
        }
        // The text starts at five times its size so the following tween can shrink it into place.
        txtSimpleResult.SetLocalScale(Vector3.one * 5);

        // Shrinks to scale 1 over 0.3s on unscaled time, then sets timeScale to 0, pausing
        // gameplay behind the panel.
        txtSimpleResult.DOScale(1, .3f).SetUpdate(true).OnComplete(() => Time.timeScale = 0);

        //---------------
        int temp = 0;
        // Tweening a throwaway int from 0 to 3 over 2s with SetUpdate(true) acts as a timer that
        // keeps running while timeScale is 0. When it finishes, the full result is built and
        // shown.
        DOTween.To(() => temp, x => temp = x, 3, 2f).SetUpdate(true).OnComplete(() =>
        {
            ShowResult(rank);
            goResult.SetActive(true);
        });
    }

    /// <summary>
    /// 暂停游戏，显示奖励和胜利星星动画
    /// </summary>
    private void ShowResult(int rank)
    {
        // The title and button labels are set from localized ids each time the result opens.
        isPlaying = true;
        CommonFunction.SetTxt(txtTitle, 2218);
        CommonFunction.SetTxt(txtClose, 1107);
        CommonFunction.SetTxt(txtAdsClose, 2309);

        if (GameSettings.SystemLanguage == "English")
        {
            if (rank == 1) CommonFunction.SetTxt(txtResult, "1st");
            else if (rank == 2) CommonFunction.SetTxt(txtResult, "2nd");
            else if (rank == 3) CommonFunction.SetTxt(txtResult, "3rd");
            else CommonFunction.SetTxt(txtResult,  rank.ToString() + "th");
        }
        else
            CommonFunction.SetTxt(txtResult, 1041, rank.ToString());

        //----------------------------------
        rewards.Clear();

        // GameCount was already incremented in Open, so the check below covers the first three
        // matches.
        int dropItemId = 0;
        // Those first three matches get a fixed chest chosen by game count. Later matches get a
        // random chest keyed by the placing, capped at 4, e.g. rank 7 uses 4.
        if (BasePrefData<PlayerData>.Instance.GameCount <= 3)
        {
            // 固定条件
            dropItemId = BaseRefDataSingleton<RefItemList, ItemData>.Instance.GetNewBeeChest(BasePrefData<PlayerData>.Instance.GameCount);
        }
        else
        {
            // 随机
            dropItemId = BasePrefData<PlayerBag>.Instance.RandomChest(Mathf.Min(rank, 4));
        }

        // An id of 0 or below means no drop, which leaves rewards empty.
        if (dropItemId > 0)
        {
            rewards.Add(new RewardData() { RewardType = RewardType.Chest, Num = 1, Id = dropItemId });
        }

        //----------------------------------
        // 新手期间，不开启广告宝箱
        if (BasePrefData<PlayerData>.Instance.GameCount <= 3)
        {
            // During the first three matches the ad upgrade is never offered. Afterwards it is
            // offered only when a chest dropped.
            btnAdsClose.SetActive(false);
        }
        else
        {
            btnAdsClose.SetActive(rewards.Count > 0);
        }

        // While the ad button shows, the close button's image is fully transparent; otherwise it
        // is opaque.
        if (btnAdsClose != null)
        {
            var image = btnClose.GetComponent<Image>();
            var c = image.color;
            c.a = btnAdsClose.activeSelf ? 0 : 1;
            image.color = c;
        }

        //-------------
        if (rewards.Count <= 0)
        {
            // Localized text 2318 is shown when nothing dropped, and the label is blanked when
            // there is a reward.
            CommonFunction.SetTxt(txtReward, 2318);
        }
        else
        {
            CommonFunction.SetTxt(txtReward, string.Empty);
        }

        // Slot 0 is hidden first so it stays hidden when rewards is empty; the loop makes it
        // visible again when there is at least one reward.
        CommonFunction.GetNewItem<WndItemRewardMono>(ref wndItems, 0, tranRewards).SetVisible(false);
        for (int i = 0; i < rewards.Count; i++)
        {
            // add item
            var item = CommonFunction.GetNewItem<WndItemRewardMono>(ref wndItems, i, tranRewards);
            item.SetData(rewards[i]);
            item.SetVisible(true);
        }

        // Rank index and star count are captured before CalcRankStar so they can be compared with
        // the values after it.
        int lastRankIndex = BasePrefData<PlayerRank>.Instance.RankIndex;
        int lastStar = BasePrefData<PlayerRank>.Instance.Star;

        //------- rank -------------
        CommonFunction.SetSprite(imgRank, "Rank_" + BasePrefData<PlayerRank>.Instance.Rank.ToString());

        // add star 点亮星星--------------
        for (int i = 0; i < tranStars.childCount; i++)
        {
            // Lights the stars below the old count, e.g. lastStar 2 lights children 0 and 1.
            tranStars.GetChild(i).GetChild(0).gameObject.SetActive(i < lastStar);
        }

        CommonFunction.SetTxt(txtRank, BasePrefData<PlayerRank>.Instance.RankName);
        CommonFunction.SetTxt(txtRanking1, 2276);//第X次胜利后会更新排名

        // The position is stored before the rank change so SetRanking can compute the difference.
        lastRanking = BasePrefData<PlayerRank>.Instance.GetRankingIndex();
        CommonFunction.SetTxt(txtRanking2, lastRanking.ToString());

        //========= 胜利准备 ===========================
        int addValue = 0;

        // Star change by placing: first +3, second +2, third +1, anything else -1.
        if (rank == 1) addValue = 3;
        else if (rank == 2) addValue = 2;
        else if (rank == 3) addValue = 1;
        else addValue = -1;

        // Rank 1 at level 2 or below always gains 3 stars whatever the placing, so it never takes
        // the loss branch.
        if (BasePrefData<PlayerRank>.Instance.Rank == 1 && BasePrefData<PlayerRank>.Instance.Level <= 2)
        {
            addValue = 3;
        }

        //--任务记录现在使用的不是MgrMission，所以要添加新的记录方法
        MgrTask.Record(MgrTask.TaskType.PlayGame, null, 1);
        MgrTask.Record(MgrTask.TaskType.GameRank, rank.ToString(), 1);

        if (SingletonManager.Ins.EnableIdleMode)
            BasePrefData<IdleData>.Instance.MissionRecord(IdleTutorialMissionData.ActionConditionType.Fight, "");

        // Applies the change to PlayerRank. The rank index read next is compared with
        // lastRankIndex to detect a promotion.
        BasePrefData<PlayerRank>.Instance.CalcRankStar(addValue);
        int nextRankIndex = BasePrefData<PlayerRank>.Instance.RankIndex;

        //-----------------
        if (addValue < 0)
        {
            // On a loss the leaderboard change is shown at once.
            SetRanking(BasePrefData<PlayerRank>.Instance.GetRankingIndex());

            //--- 失败 ------
            int setStar = BasePrefData<PlayerRank>.Instance.Star;
            // After a loss Star holds the new count, so the child at that position is the star
            // just lost, e.g. dropping from 3 to 2 fades child 2.
            var imgStar = tranStars.GetChild(setStar).GetChild(0).GetComponent<Image>();
            // Fades over 0.5s after a 0.3s delay, then hides the star and restores full alpha so
            // it appears opaque the next time it is lit.
            imgStar.DOFade(0, .5f).SetDelay(.3f).SetUpdate(true).OnComplete(() =>
            {
                imgStar.gameObject.SetActive(false);
                var cStar = imgStar.color;
                cStar.a = 1;
                imgStar.color = cStar;
                isPlaying = false;
            });

            // The lose-star clip plays immediately rather than waiting for the fade.
            PlayStarClip(false);
        }
        else
        {
            //============ DOING ========================================================
            Sequence sequence = DOTween.Sequence();
            // upgrade -------
            if (lastRankIndex < nextRankIndex)
            {
                // 重置连胜状态
                BasePrefData<GameRecord>.Instance.ResetStreak();

                // Promotion path: the new badge shows at 0.9 scale and every star is lit to show
                // the finished old rank before the elastic pop to scale 1.
                CommonFunction.SetSprite(imgRank, "Rank_" + BasePrefData<PlayerRank>.Instance.Rank);
                imgRank.transform.localScale = Vector3.one * .9f;

                for (int i = 0; i < tranStars.childCount; i++)
                {
                    tranStars.GetChild(i).GetChild(0).gameObject.SetActive(true);
                }

                // When the pop finishes, the rank name and leaderboard update, all stars clear,
                // and the new rank's stars light one by one.
                sequence.Append(imgRank.transform.DOScale(1, .3f).SetEase(Ease.OutElastic).OnComplete(() =>
                {
                    CommonFunction.SetTxt(txtRank, BasePrefData<PlayerRank>.Instance.RankName);
                    SetRanking(BasePrefData<PlayerRank>.Instance.GetRankingIndex());

                    Sequence seqRank = DOTween.Sequence();

                    for (int i = 0; i < tranStars.childCount; i++)
                    {
                        tranStars.GetChild(i).GetChild(0).gameObject.SetActive(false);
                    }

                    seqRank.AppendInterval(.3f);

                    // Resetting index to 0 makes StarOnTweenStart light children from the first.
                    index = 0;

                    for (int i = 0; i < BasePrefData<PlayerRank>.Instance.Star; i++)
                    {
                        var star = tranStars.GetChild(i).GetChild(0);
                        // Each star starts at five times its size and shrinks to 1. Its OnStart
                        // lights it through StarOnTweenStart, so the append order must match the
                        // order index advances.
                        star.localScale = Vector3.one * 5;

                        // SetUpdate is applied to the sequence that Append returns, so the whole
                        // star sequence runs while timeScale is 0.
                        seqRank.Append(star.DOScale(1, .3f).OnStart(StarOnTweenStart)).SetUpdate(true);
                        seqRank.AppendInterval(.3f);
                    }
                    seqRank.OnComplete(() => isPlaying = false).Play();
                })).SetUpdate(true);

                sequence.Play();
            }
            else
            {
                // No promotion: the leaderboard change shows immediately.
                SetRanking(BasePrefData<PlayerRank>.Instance.GetRankingIndex());

                // If the star count did not change, the method returns here and the event report
                // at the end is not sent.
                if (lastStar == BasePrefData<PlayerRank>.Instance.Star)
                {
                    isPlaying = false;
                    return;
                }

                // Starting index at lastStar makes the first tween light the first newly earned
                // star, e.g. going from 1 to 3 lights children 1 and 2.
                index = lastStar;

                //------ star add ----
                for (int i = lastStar; i < BasePrefData<PlayerRank>.Instance.Star; i++)
                {
                    var obj = tranStars.GetChild(i).GetChild(0);
                    obj.localScale = Vector3.one * 5;
                    sequence.Append(obj.DOScale(1, .3f).OnStart(StarOnTweenStart)).SetUpdate(true);
                    sequence.AppendInterval(.3f);
                }
                sequence.OnComplete(() => isPlaying = false).Play();
            }
        }

        // Reports the rank index from before the match together with the placing.
        EventReportManager.Ins.ReportTapDB(ReportType.Data_CombatCompleted.ToString(),
            new KeyValuePair<string, object>("Rank", lastRankIndex),
            new KeyValuePair<string, object>("Index", rank)
        );
    }

    private void StarOnTweenStart()
    {
        // Post-increment lights the star at the current index, then advances to the next for the
        // following tween.
        tranStars.GetChild(index++).GetChild(0).gameObject.SetActive(true);
        PlayStarClip();
    }

    /// <summary>
    /// 星星点亮的动画音效
    /// </summary>
    private void PlayStarClip(bool add = true)
    {
        // Uses a null-conditional on the music instance, so the call is skipped when it is
        // missing.
        MgrMusic.Instance?.SoundPlayShot(add ? "Clip_AddStar" : "Clip_LoseStar", MgrMusic.PlayType.Normal);
    }

    /// <summary>
    /// 根据排名获得相应的金币奖励，区分 SS,S,A,B
    /// 胜利获得金币数，STA等
    /// </summary>
    InfiniteNumber GetRankGold(int rank)
    {
        // Each placing passes its own factor to GetRewardGold, and the 100 assigned here is
        // overwritten in every branch.
        InfiniteNumber gold = 100;
        if (rank == 1)
            gold = SingletonManager.Ins.GetRewardGold(2.6f);
        else if (rank == 2)
            gold = SingletonManager.Ins.GetRewardGold(2.5f);
        else if (rank == 3)
            gold = SingletonManager.Ins.GetRewardGold(2.3f);
        else
            gold = SingletonManager.Ins.GetRewardGold(2.2f);

        // Both multiples are percentages and are summed, e.g. 20 + 30 gives gold × 1.5.
        if (GameModeManager.Instance.GoldMultiple > 0 || BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.GoldMultiple > 0)
        {
            int multiple = GameModeManager.Instance.GoldMultiple + BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.GoldMultiple;
            gold += gold * (multiple * 0.01f);
        }

        return gold;
    }

    /// <summary>
    /// 根据排名获得相应的经验奖励，区分 SS,S,A,B
    /// </summary>
    InfiniteNumber GetRankExp(int rank)
    {
        // Same scheme as GetRankGold with smaller factors and no multiplier bonus.
        InfiniteNumber exp = 100;
        if (rank == 1)
            exp = SingletonManager.Ins.GetRewardExp(1.32f);
        else if (rank == 2)
            exp = SingletonManager.Ins.GetRewardExp(1.24f);
        else if (rank == 3)
            exp = SingletonManager.Ins.GetRewardExp(1.16f);
        else
            exp = SingletonManager.Ins.GetRewardExp(1.11f);
        return exp;
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    private void CloseOnClick()
    {
        // Rewards are granted only here on close, so any chest ids raised by RewardUpgrade are
        // what get added.
        for (int i = 0; i < rewards.Count; i++)
        {
            CommonFunction.AddNewReward(rewards[i]);
        }
        SingletonManager.Ins.ExitGame();
        // Restores normal time, which was set to 0 in Open.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// 随机掉落物品的数量
    /// </summary>
    private int GetDropCount()
    {
        // Values above 90 give two drops; all others give one.
        if (RandomTool.Range(0, 100) > 90)
            return 2;

        return 1;
    }

    /// <summary>
    /// 按钮透明度
    /// </summary>
    private void SetBtnImage(GameObject btn, bool visible)
    {
        var target = btn.GetComponent<Image>();
        var c = target.color;
        c.a = visible ? 1 : 0;
        target.color = c;
    }

    /// <summary>
    /// 根据排名，显示不同排名结果
    /// </summary>
    public void SetRanking(int index)
    {
        // Caches the old and new positions on the main window before the tween below changes
        // lastRanking.
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetRankingCache(lastRanking, index);

        // A positive difference means the position number fell, i.e. moved up, e.g. 50 to 45 gives
        // 5 and shows "+5" in colorUp with the arrow unrotated; a drop turns the arrow 180
        // degrees.
        int diff = (lastRanking - index);
        if (diff > 0)
        {
            imgRanking.color = colorUp;
            imgRanking.SetLocalEulerAngles(Vector3.zero);
        }
        else
        {
            imgRanking.color = colorDown;
            imgRanking.SetLocalEulerAngles(Vector3.forward * 180);
        }

        goRanking.SetActive(true);

        // No change hides the arrow and shows "(0)" in colorUp.
        if (diff == 0)
        {
            imgRanking.enabled = false;
            CommonFunction.SetTxt(txtRanking2, string.Format("{0}<color=#{2}>({1})</color>", lastRanking.ToString(), "0" , CommonFunction.ColorToHex(colorUp)));
        }
        else
        {
            imgRanking.enabled = true;
            // lastRanking counts toward the new position over 0.5 unscaled seconds. Each update
            // rewrites the label with the current value and the fixed difference.
            DOTween.To(() => lastRanking, x => lastRanking = x, index, .5f).SetUpdate(true).OnUpdate(() =>
            {
                CommonFunction.SetTxt(txtRanking2, 
                    string.Format("{0}<color=#{2}>({1})</color>", lastRanking.ToString(), (diff > 0 ? "+" + diff : diff.ToString()), CommonFunction.ColorToHex(diff > 0 ? colorUp : colorDown)));
            });
        }

    }

    private void RewardUpgrade()
    {
        // After the rewarded video completes, each chest reward's Id is raised by one and its item
        // redrawn.
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Combat_UpgradeChest, new Callback(() =>
        {
            // up item id
            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = rewards[i];
                if (reward.RewardType == RewardType.Chest)
                {
                    reward.Id += 1;
                }
                var item = CommonFunction.GetNewItem<WndItemRewardMono>(ref wndItems, i, tranRewards);
                item.SetData(reward);
            }

            // Hiding the ad button prevents a second upgrade, and the close button is made opaque
            // again, the reverse of ShowResult's alpha rule.
            btnAdsClose.SetActive(false);
            var img = btnClose.GetComponent<Image>();
            var color = img.color;
            color.a = 1;
            img.color = color;
        }));
    }
}

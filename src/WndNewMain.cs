/*
 * Runs the main lobby screen. OnInit wires buttons to other windows and starts an energy refresh
 * once per second, and OnOpen refreshes currencies, rank, the daily task, game chests and the
 * character model. While listeners are active, Messenger events re-run parts of that refresh.
 * Energy caps at 30 and regains one point per 360 seconds, measured from a stored counter against
 * a fetched timestamp. A rank change queued by SetRankingCache is built as a paused, delayed tween
 * that only plays on the next OnOpen.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 主界面
/// </summary>
public class WndNewMain : BaseWndSingleton<WndNewMain, WndNewMainMono>
{
    protected List<WndItemGameChest> gameChests = new List<WndItemGameChest>();
    /// <summary>
    /// Persisted flag that is set once the chest tip is dismissed through SetGameChestTip(false);
    /// while it stays false, the tip can reappear.
    /// </summary>
    protected PrefValue<bool> gameChestTip = new PrefValue<bool>("gameChestTip");

    public override void OnInit(WndNewMainMono _wnd)
    {
        base.OnInit(_wnd);
        mono.btnBattle.SetClickEvent(OnClickBattle);
        mono.btnSetting.SetClickEvent(BaseWndSingleton<WndNewSetting, WndNewSettingMono>.Instance.OnOpen);//弹出设置界面
        mono.btnDailyBonus.SetClickEvent(BaseWndSingleton<WndDailyBonus, WndDailyBonusMono>.Instance.OnOpen);//弹出签到界面
        mono.goPlayerName.SetClickEvent(BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.OnOpen);
        mono.goEnergy.SetClickEvent(BaseWndSingleton<WndAddEnergy, WndAddEnergyMono>.Instance.OnOpen);//弹出商店
        mono.goRankReward.transform.parent.SetClickEvent(() => { BaseWndSingleton<WndRankReward, WndRankRewardMono>.Instance.OnOpen(); });//弹出评级奖励界面
        mono.btnDailyGift.SetClickEvent(BaseWndSingleton<WndDailyGift, WndDailyGiftMono>.Instance.OnOpen);
        mono.btnTimeBonus.SetClickEvent(BaseWndSingleton<WndOfflineReward, WndOfflineRewardMono>.Instance.OnOpen);
        mono.btnDailyTask.SetClickEvent(BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.OnOpen);
        mono.btnRanking.SetClickEvent(BaseWndSingleton<WndRanking, WndRankingMono>.Instance.OnOpen);
        // The coroutine runs on the mono, and CheckCounter also exits once mono becomes null.
        mono.StartCoroutine(CheckCounter());
        modelRenderer = UIModelRenderer.Create(mono.goModelRoot, 640, 640);
    }

    IEnumerator CheckCounter()
    {
        while (mono != null)
        {
            this.CheckEnergyCounter();
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    void CheckEnergyCounter()
    {
        mono.txtEnergy.SetTxt(BasePrefData<PlayerData>.Instance.Energy + "/" + 30);
        if (BasePrefData<PlayerData>.Instance.Energy < 30)
        {
            MgrMainUI.Ins.GetCurTimeStamp((dt) =>
            {
                long diff = dt - BasePrefData<PlayerData>.Instance.EnergyCounter;
                // Example: Energy 27, EnergyCounter T and dt T+800 give diff 800 and addEnergy 2,
                // so Energy becomes 29 and the counter moves to T+720, keeping the 80 leftover
                // seconds toward the next point.
                var addEnergy = Mathf.FloorToInt(diff / 360f);
                if (addEnergy > 0)
                {
                    BasePrefData<PlayerData>.Instance.Energy = Mathf.Min(BasePrefData<PlayerData>.Instance.Energy + addEnergy, 30);
                    // The counter advances by whole 360-second steps even when the cap of 30 cuts
                    // the amount added.
                    BasePrefData<PlayerData>.Instance.EnergyCounter += 360 * addEnergy;
                    // Re-checks with the new values; continuing the example, diff 80 now adds no
                    // energy and the else branch shows the countdown.
                    this.CheckEnergyCounter();
                }
                else
                {
                    // Seconds until the next point: diff 80 gives cd 280, shown as 04:40, with
                    // minutes and seconds at two digits each.
                    long cd = 360L - diff % 360L;
                    if (cd > 0)
                        mono.txtEnergyTime.SetTxt(string.Format("{0}:{1}", Mathf.FloorToInt(cd / 60.0f).ToString("D2"), (cd % 60).ToString("D2")));
                    else
                        mono.txtEnergyTime.SetTxt(string.Empty);
                }
            });
        }
        else
        {
            mono.txtEnergyTime.SetTxt(string.Empty);
        }
    }

    /// <summary>
    /// Each listener added here is removed in RemoveListener with the same delegate, so the two
    /// lists must stay in step.
    /// </summary>
    protected override void AddListener()
    {
        Messenger.AddListener("RefreshCurrency", SetCurrencyCT);
        Messenger.AddListener("RefreshLocalText", this.RefreshLocalText);
        Messenger.AddListener("RefreshDailyTask", this.SetDailyTaskState);
        Messenger<int>.AddListener("RefreshPlayerScore", this.RefreshPlayerScore);
    }

    protected override void RemoveListener()
    {
        Messenger.RemoveListener("RefreshCurrency", SetCurrencyCT);
        Messenger.RemoveListener("RefreshLocalText", this.RefreshLocalText);
        Messenger.RemoveListener("RefreshDailyTask", this.SetDailyTaskState);
        Messenger<int>.RemoveListener("RefreshPlayerScore", this.RefreshPlayerScore);
    }

    /// <summary>
    /// Re-applies texts that depend on language and player state; runs on OnOpen and on the
    /// RefreshLocalText message.
    /// </summary>
    private void RefreshLocalText()
    {
        SetLevelInfo(); //显示游戏LV的界面
        SetRankInfo();
		this.SetGameChest();
		this.SetGameChestTip();
        this.RefreshPlayerScore(PlayerBagExt.GetScore(BasePrefData<PlayerRole>.Instance.GetPlayerAttr()));
	}

    public override void OnOpen()
    {
        base.OnOpen();
        SetDailyBonusState();
        SetDailyGiftState();
        SetTimeBonusState();
        SetDailyTaskState();
        SetPlayerInfo();
        RefreshLocalText();
        this.SetModel();
        // Hides the ranking panel first; if a rank tween is queued, its OnStart shows the panel
        // again.
        mono.goRankingAni.SetActive(false);
        this.rankTweener?.Play();
    }

    /// <summary>
    /// 更改货币计数
    /// </summary>
    public void SetCurrencyCT()
    {
        mono.txtDiamond.SetTxt(BasePrefData<PlayerData>.Instance.Diamond.ToString());
        mono.txtGold.SetTxt(BasePrefData<PlayerData>.Instance.InfiniteGold.ToKMG());
        mono.txtEnergy.SetTxt(BasePrefData<PlayerData>.Instance.Energy + "/" + 30);
        mono.txtExp.SetTxt(BasePrefData<PlayerData>.Instance.InfiniteExp.ToKMG());
        mono.txtSkinCoin.SetTxt(BasePrefData<PlayerData>.Instance.SkinCoin.ToString());
    }

    /// <summary>
    /// 点击开始游戏
    /// </summary>
    private void OnClickBattle(object obj)
    {
        MgrMusic.Instance.SoundPlayShot("Clip_Click");
        SingletonManager.Ins.EnterGame(true);
    }

    /// <summary>
    /// 更改关卡UI标签
    /// </summary>
    private void SetLevelInfo()
    {
        mono.txtBattleName_Language.SetTxt(Language.GetString(1023));//当前挑战：
    }

    /// <summary>
    /// 更改玩家UI
    /// </summary>
    private void SetPlayerInfo()
    {
        SetCurrencyCT();//显示资产
        CheckEnergyCounter();
        SetPlayerName();//显示玩家名称
    }

    /// <summary>
    /// 获取显示飘字起始点
    /// </summary>
    public void SetUIFXPos(Vector3 v3)
    {
        CommonFunction.CurrencyAnimStart = v3;
    }

    #region 签到
    /// <summary>
    /// The daily bonus, daily gift and time bonus buttons are always hidden by these three setters.
    /// </summary>
    public void SetDailyBonusState()
    {
        mono.btnDailyBonus.SetVisible(false);
    }
    #endregion
    #region 购物车计数
    public void SetDailyGiftState()
    {
        mono.btnDailyGift.SetVisible(false);
    }
    #endregion
    #region 离线奖励
    public void SetTimeBonusState()
    {
        mono.btnTimeBonus.SetVisible(false);
    }
    #endregion

    #region 每日任务
    /// <summary>
    /// The button is hidden while daily tasks are locked; once unlocked, its red point follows
    /// whether a task reward can be received.
    /// </summary>
    public void SetDailyTaskState()
    {
        if (!BasePrefData<DailyTaskData>.Instance.IsUnLock)
            mono.btnDailyTask.SetVisible(false);
        else
        {
            mono.btnDailyTask.SetVisible(true);
            mono.goDailyTaskRedPoint.SetVisible(BasePrefData<DailyTaskData>.Instance.CanRecv);
        }
    }
    #endregion

    #region 角色
    UIModelRenderer modelRenderer;
    public void SetModel()
    {
        // No model is loaded while the first-login flag is set.
        if (WndToutorial.FristLogin) return;

        var roleData = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(BasePrefData<PlayerRole>.Instance.Current);
        if (roleData == null) return;
        // Loads the dance variant of the current role, named by appending _Dance to the role's
        // model name, and instantiates a copy for the renderer.
        AddressableLoader.Load<GameObject>(roleData.Model + "_Dance", (model) =>
        {
            if (model == null || modelRenderer == null) return;
            model = UnityEngine.Object.Instantiate(model, Vector3.zero, Quaternion.identity);
            modelRenderer.SetModel(model, 5, 1f, -0.3f, 5);
        });
    }
    #endregion

    #region 评级与评级奖励
    public void SetRankInfo()
    {
        mono.imgRank.SetSprite("Rank_" + BasePrefData<PlayerRank>.Instance.Rank);
        // A positive TopRankStar switches to the name-only layout with stars hidden; otherwise the
        // name goes in txtRankName and the stars are drawn.
        if (BasePrefData<PlayerRank>.Instance.TopRankStar > 0)
        {
            mono.txtRankLv.SetTxt(BasePrefData<PlayerRank>.Instance.RankName);
            mono.txtRankName.SetTxt(string.Empty);
            mono.goRankStar.SetVisible(false);
        }
        else
        {
            mono.txtRankLv.SetTxt(string.Empty);
            mono.txtRankName.SetTxt(BasePrefData<PlayerRank>.Instance.RankName);
            mono.goRankStar.SetVisible(true);
            // Every Image under goRankStar, itself included, counts as one star: with Star 2 and
            // three images, the first two get Star_Front and the last gets Star_Bg.
            var imgs = mono.goRankStar.GetComponentsInChildren<Image>();
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].SetSprite(i < BasePrefData<PlayerRank>.Instance.Star ? "Star_Front" : "Star_Bg");
            }
        }
        this.SetRankRewardState();
    }

    public void SetPlayerName()
    {
        mono.txtPlayerName.SetTxt(BasePrefData<PlayerRank>.Instance.Name);
    }

    public void SetRankRewardState()
    {
        // Null means no further rank reward exists, so the max-level placeholder replaces the
        // reward panel.
        var data = BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>.Instance.GetCurrent();
        if (data == null)
        {
            mono.goRankReward.SetActive(false);
            mono.goRankRewardRedPoint.SetActive(false);
            mono.goRankEmpty.SetActive(true); // MaxLV
            mono.txtRankEmpty.SetTxt(2151);
            return;
        }
        mono.goRankEmpty.SetVisible(false);
        mono.goRankReward.SetVisible(true);
        mono.txtRankReward.SetTxt(2173, BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(data.Rank) + data.Level);
        mono.imgReward.SetSprite("Dynamic", data.Image);
        // The red point turns on when the reward's rank index is at or below the player's
        // RankIndex; the branch below reads that same state back through activeSelf.
        mono.goRankRewardRedPoint.SetActive(PlayerRank.GetRankIndex(data.Rank, data.Level) <= BasePrefData<PlayerRank>.Instance.RankIndex);
        if (mono.goRankRewardRedPoint.activeSelf)
        {
            mono.goLockToolTip.SetActive(false);
            mono.txtRankRewardRedPoint.SetTxt(1016);
            mono.goRankRedPoint.SetActive(true);
        }
        else
        {
            mono.goLockToolTip.SetActive(true);
            foreach (var item in mono.imgRewardType)
            {
                item.SetColor(data.TypeColor);
            }
            mono.goRankRedPoint.SetActive(BasePrefData<PlayerRank>.Instance.CanRecvReward());
        }
    }
    #endregion

    #region 大厅道具宝箱相关

    public void SetGameChest()
	{
        this.gameChests.RemoveAll((i) => i == null);
        var chestDatas = BasePrefData<PlayerBag>.Instance.ChestData;
        // Exactly four slots are filled each time; with two chests, slots 2 and 3 get null data.
        for (int i = 0; i < 4; i++)
        {
			var item = CommonFunction.GetNewItem(ref this.gameChests, i, mono.gridGameChest);
			if (i < chestDatas.Count)
				item.SetData(chestDatas[i]);
			else
                item.SetData(null);
        }
    }

	public void SetGameChestTip(bool active = true)
	{
		if (active)
		{
			// The tip shows only if it was never dismissed and at least one chest exists.
			if (!this.gameChestTip.Value && BasePrefData<PlayerBag>.Instance.ChestData.Count > 0)
			{
				mono.goGameChestTip.SetActive(true);
				mono.txtGameChestTip.SetTxt(2306);
            }
            else
				mono.goGameChestTip.SetActive(false);
        }
		else
		{
			// The dismissal persists through the PrefValue, so later calls with the default
			// argument keep the tip hidden.
			this.gameChestTip.Value = true;
			mono.goGameChestTip.SetActive(false);
		}
	}

	private Tweener rankTweener;
    private int rankCache; // 缓存排名
	private int rankChanged;      // 排名变化
	public void SetRankingCache(int from, int to)
    {
		this.rankCache = from;
		// Positive when the rank number falls: for example, going from 50 to 42 gives 8, shown as
		// (+8) in colorUp while the number counts down from 50 to 42.
		this.rankChanged = from - to;
        // The tween is built paused, with a 0.5-second delay, and updates independently of
        // timeScale; OnOpen is what plays it.
        this.rankTweener = DOTween.To(() => rankCache, x => rankCache = x, to, 0.5f).SetUpdate(true).OnUpdate(() => 
        {
			if (rankChanged == 0)
				mono.txtRanking.SetTxt($"{rankCache.ToString()}<color=#{((Color32)this.colorUp).ColorToHex()}>({"0"})</color>");
			else
				mono.txtRanking.SetTxt($"{rankCache.ToString()}<color=#{((Color32)(rankChanged > 0 ? colorUp : colorDown)).ColorToHex()}>({(rankChanged > 0 ? "+" + rankChanged : rankChanged.ToString())})</color>");
		}).OnStart(() => 
        {
            // 受引导影响下直接显示结果
            if (BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.isOpen) 
            {
                // While the tutorial window is open, the tween is paused and its reference
                // cleared, so the panel is not shown and later OnOpen calls will not play it.
                this.rankTweener.Pause();
                this.rankTweener = null;
                return;
            }
			// For a gain the arrow points up in colorUp; otherwise it is rotated 180 degrees in
			// colorDown.
			if (rankChanged > 0)
			{
				mono.imgRanking.color = colorUp;
				mono.imgRanking.SetLocalEulerAngles(Vector3.zero);
			}
			else
			{
				mono.imgRanking.color = colorDown;
				mono.imgRanking.SetLocalEulerAngles(Vector3.forward * 180);
			}
            if (rankChanged == 0) mono.imgRanking.enabled = false;
            mono.txtRankingTitle.SetTxt(2276);
            mono.goRankingAni.SetActive(true);
		}).OnComplete(()=> 
        {
			// The panel stays visible for a TimerSystem delay of 500 after the count ends, then
			// hides; the reference is cleared so a later OnOpen does not replay the finished
			// tween.
			TimerSystem.Inst.AddTimer(500, () => 
            {
                mono.goRankingAni.SetActive(false);
            }); 
            this.rankTweener.Kill();
            this.rankTweener = null;
        }).SetDelay(0.5f).Pause();
    }

    /// <summary>
    /// Colours for rank gains and losses, used by the arrow image and the bracketed change text.
    /// </summary>
    protected Color colorUp = new Color(137f / 255f * 1, 191f / 255f, 53f / 255f);
	protected Color colorDown = new Color(1f, 106f / 255f, 160f / 255f);

	private void RefreshPlayerScore(int score) => mono.txtScore.SetTxt(2240, score);

	#endregion
}

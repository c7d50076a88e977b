/*
 * Holds the inspector references that WndNewMain reads and writes for the main lobby: currency and
 * energy texts, feature buttons with their red points, rank and rank-reward widgets, chest slots,
 * the character model root and the ranking animation panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 主界面
/// </summary>
public class WndNewMainMono : BaseMono
{
    #region 经验值&签到相关
    public TextMeshProUGUI txtLv;
    public GameObject goExp;
	public TextMeshProUGUI txtExp;
    public Image imgExp;

	public GameObject goEnergy;
	public TextMeshProUGUI txtEnergy;
    public TextMeshProUGUI txtEnergyTime;
	public GameObject goGold;
    public TextMeshProUGUI txtGold;

	public GameObject goDiamond;
    public TextMeshProUGUI txtDiamond;

	public GameObject goSkinCoin;
	public TextMeshProUGUI txtSkinCoin;

	#endregion

	[Space]
	public CanvasGroup root;

	public GameObject btnSetting;
	public GameObject btnBattle;
    public TextMeshProUGUI txtBattleName_Language;

	public GameObject btnDailyBonus;
    public GameObject goDailyBonusRedPoint;
	public GameObject btnDailyGift;
	public GameObject goDailyGiftRedPoint;
	public GameObject btnTimeBonus;
	public GameObject goTimeBonusRedPoint;
    public GameObject btnDailyTask;
    public GameObject goDailyTaskRedPoint;

    public GameObject btnRanking;

	#region 评级相关
	[Space]
	public Image imgRank;
	public TextMeshProUGUI txtRankLv;
	public TextMeshProUGUI txtRankName;
    /// <summary>
    /// WndNewMain.SetRankInfo uses each Image under this transform as one rank star.
    /// </summary>
    public Transform goRankStar;
    public GameObject goPlayerName;
    public TextMeshProUGUI txtPlayerName;

    public GameObject goRankReward;
	public TextMeshProUGUI txtRankReward;
	public Image imgReward;
	public GameObject goLockToolTip;
    /// <summary>
    /// Tinted with the pending reward's type colour while that reward is not yet reached.
    /// </summary>
    public Image[] imgRewardType;
	public TextMeshProUGUI txtNewReward;
	public GameObject goRankRewardRedPoint;
	public TextMeshProUGUI txtRankRewardRedPoint;
	public GameObject goRankRedPoint;
	public GameObject goRankEmpty;
	public TextMeshProUGUI txtRankEmpty;
	#endregion

	#region 大厅道具宝箱相关
	[Space]
	public Transform gridGameChest;
	public WndItemGameChest itemGameChest;
	public GameObject goGameChestTip;
	public TextMeshProUGUI txtGameChestTip;
	#endregion

	[Space]
	public GameObject goModelRoot;

	#region 魔法宝石相关
	[Space] 
	public GameObject objParentFly;
	#endregion

	#region 排行榜相关
	[Space]
	public GameObject goRankingAni;
    public TextMeshProUGUI txtRankingTitle;
	public TextMeshProUGUI txtRanking;
    public Image imgRanking;
	[Space] 
	public TextMeshProUGUI txtScore;
	#endregion

	/// <summary>
	/// Opening this view as an MDI window also runs WndNewMain.OnOpen, so the full lobby refresh
	/// happens each time it is shown this way.
	/// </summary>
	public override void OpenAsMdiWnd()
	{
		base.OpenAsMdiWnd();
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.OnOpen();
    }
}

/*
 * Inspector references shared by the offline and online reward windows: title, description,
 * countdown, income and reward texts, plus the plain and ad receive buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 离线奖励 和 在线奖励 均通用
/// </summary>
public class WndOfflineRewardMono : BaseMono
{
	public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public GameObject btnClose;

	public TextMeshProUGUI txtCountdown;

	[Space]
    public Image imgReward;
	public TextMeshProUGUI txtIncome;
	public TextMeshProUGUI txtReward; // 获得奖励

	[Space]
	public GameObject btnRecv;
	public TextMeshProUGUI txtRecv;
	public GameObject btnAdsRecv;       // 三倍领取
	public TextMeshProUGUI txtAdsRecv;
	public TextMeshProUGUI txtResidual; // 剩余次数
}

/*
 * Inspector references for the month-card reward popup: the title, close and confirm buttons, and
 * two reward slots.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每日奖励
/// </summary>
public class WndMonthCardRewardMono : BaseMono
{
    public TextMeshProUGUI txtTitle;

	public GameObject btnClose;

	public WndItemRewardMono rewardMono1;
    public WndItemRewardMono rewardMono2;

	[Space]
	public GameObject btnConfirm;
	public TextMeshProUGUI txtConfirm;
}

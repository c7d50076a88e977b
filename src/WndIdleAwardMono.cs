/*
 * Scene references for the idle award popup. WndIdleAward binds btnRecv and btnAdRecv and fills
 * the tip texts and txtNum with the current accumulated award.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndIdleAwardMono : BaseMono
{
	public GameObject btnClose;
	public TextMeshProUGUI txtTitle;

	[Space]
	public TextMeshProUGUI txtAwardTip1;
	public TextMeshProUGUI txtAwardTip2;
	public TextMeshProUGUI txtAwardTip3;
	public TextMeshProUGUI txtNum;
	public TextMeshProUGUI txtAwardTip4;

	[Space]
	public GameObject btnRecv;
	public TextMeshProUGUI txtRecv;
	public GameObject btnAdRecv;

	public TextMeshProUGUI txtAdRecv;
}

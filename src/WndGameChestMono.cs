/*
 * Scene references for the chest popup. WndGameChest turns these button groups on and off
 * according to the chest's state: unlock, ad open, countdown, lock, open, and two shop buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndGameChestMono : BaseMono
{
	public GameObject btnClose;

	[Space]
	public Image imgIcon;
	public TextMeshProUGUI txtChest;
	public TextMeshProUGUI txtReward;

	[Space]
	public TextMeshProUGUI txtExp;
	public TextMeshProUGUI txtGold;
	public TextMeshProUGUI txtSkinCoin;
	public TextMeshProUGUI txtEquip;

	[Space]
	public GameObject btnCountdown;
	public TextMeshProUGUI txtCountdown;
	public TextMeshProUGUI txtCountdown2;

	public GameObject btnAdOpen;
	public TextMeshProUGUI txtAdOpen;

	[Space]
	public GameObject goCountdowning;
	public TextMeshProUGUI txtCountdowning;

	[Space]
	public GameObject btnLock;
	public TextMeshProUGUI txtLock;

	[Space]
	public GameObject btnOpen;
	public TextMeshProUGUI txtOpen;

	[Space]
	public GameObject btnShopOpen1;
	public TextMeshProUGUI txtShopOpen1;

	[Space]
	public GameObject btnShopOpen2;
	public TextMeshProUGUI txtShopOpen2;
}

/*
 * References for the upgrade result window: title and close button, old and new item panels with
 * an arrow between them, and the reward row's tip, icon and amount.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndUpgradeResultMono : BaseMono
{
    public TextMeshProUGUI txtTilte;
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;


    [Space]
    public WndItemUpgradeMono wndItemOld;
    public WndItemUpgradeMono wndItemNew;
    public Transform tranArrow;

    [Space]
    public GameObject goReward;
    public TextMeshProUGUI txtRewardTip;
    public Image imgReward;
    public TextMeshProUGUI txtRewardNum;


}

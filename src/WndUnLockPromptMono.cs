/*
 * References for the unlock prompt: title, close button, unlock image and text, new-unlock badge,
 * reward display, claim and video buttons, and the locked-status text shown instead of the
 * buttons.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndUnLockPromptMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public GameObject btnClose;
    public Image imgUnLock;
    public TextMeshProUGUI txtUnLock;
    public GameObject goNew;
    public TextMeshProUGUI txtNew;
    public TextMeshProUGUI txtReward;

    public WndItemRewardMono rewardMono;

    [Space]
    public GameObject btnConfirm;
    public TextMeshProUGUI txtConfirm;
    public GameObject btnAds;
    public TextMeshProUGUI txtAds;
    public GameObject goLockStatus;
    public TextMeshProUGUI txtLockStatus;
}

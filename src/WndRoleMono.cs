/*
 * Holds the inspector references for the role screen: equipment grid, model root, role info texts,
 * attribute labels, the improve, upgrade, unlock, switch and bag buttons with their cost texts and
 * red dots, and the role grid. WndRole reads all of these through its mono reference.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndRoleMono : BaseMono
{
    [Header("装备")]
    public Transform gridEquips;

    [Header("模型节点")]
    public GameObject goModelRoot;

    [Header("角色信息")]
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtRole;
    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtMainAttr;
    public Image imgRole;
    public GameObject btnDetail;
    public TextMeshProUGUI[] txtAttr;

    [Header("功能按钮")]

    public GameObject btnImprove;
    public TextMeshProUGUI txtImprove;
    public Image imgImprove;
    public TextMeshProUGUI txtImproveCost;
    public GameObject goRedPointImprove;


    [Space]
    public GameObject btnUpgrade;
    public TextMeshProUGUI txtUpgrade;
    public TextMeshProUGUI txtUpgradeCost;
    public GameObject goRedPointUpgrade;
    public GameObject goAdsUpgrade;
    public TextMeshProUGUI txtAdsUpgrade;
    public GameObject goDiamondUpgrade;
    public TextMeshProUGUI txtDiamondUpgrade;
    public TextMeshProUGUI txtDiamondUpgradeCost;

    [Space]
    public GameObject btnUnlock;
    public TextMeshProUGUI txtUnlock;
    public Image imgUnlock;
    public TextMeshProUGUI txtUnlockCost;
    public GameObject goRedPointUnlock;

    public GameObject btnSwitch;
    public TextMeshProUGUI txtSwitch;
    public GameObject btnBag;
    public TextMeshProUGUI txtBag;
    public GameObject goRedPointBag;

    [Header("角色滚动区")]
    public TextMeshProUGUI txtRoleView;
    public SuperScrollView.LoopGridView LoopListView;

    /// <summary>
    /// Opening as a sub-window registers this view with ScrollRepeater for dragging, then calls
    /// WndRole.OnOpen, which rebuilds the grid and selects the current role.
    /// </summary>
    public override void OpenAsMdiWnd()
    {
        base.OpenAsMdiWnd();
        ScrollRepeater.RegistOnDrag(this, true);
        WndRole.Instance.OnOpen();
    }
}

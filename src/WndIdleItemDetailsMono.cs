/*
 * Holds the scene references for the item detail panel, assigned in the Inspector and driven by
 * WndIdleItemDetails. Fields are grouped by action block: use, buy with price and shortfall, in
 * use, delivering, and purchased. The controller hides all blocks and then turns on the one that
 * fits the item's state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndIdleItemDetailsMono : BaseMono
{
    public GameObject   btnClose;

    [Space]
    public Image        imgIcon;
    public TextMeshProUGUI       txtName;
    public TextMeshProUGUI       txtDesc;
    [Space]
    public Transform    gridCondition;
    public WndItemInformationMono itemInformation;
    
    [Space] 
    public GameObject       btnUse;
    public TextMeshProUGUI txtUse;
    
    [Space]
    public GameObject   goBuy;
    public GameObject   btnBuy;
    public TextMeshProUGUI       txtBuy;
    public TextMeshProUGUI       txtConsume;
    public TextMeshProUGUI      txtDeficit;
    public GameObject   btnFixDeficit;
    public TextMeshProUGUI       txtFixDeficit;
    
    [Space]
    public GameObject   goUsed;
    public TextMeshProUGUI       txtUsed;
    
    [Space] 
    public GameObject   goDeliver;
    public TextMeshProUGUI       txtDeliver;
    /// <summary>
    /// Updated once per second by the countdown as minutes:seconds.
    /// </summary>
    public TextMeshProUGUI       txtDeliverCountdown;
    public GameObject   btnAdDeliver;
    public TextMeshProUGUI       txtAdDeliver;
    
    [Space]
    public GameObject goPurchased;
    public TextMeshProUGUI       txtPurchased;
}

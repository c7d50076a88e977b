/*
 * Holds the scene references for the daily gift window, one WndItemAdsGift per ad reward slot.
 */
using TMPro;
using UnityEngine;

public class WndDailyGiftMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;

    [Space] public WndItemAdsGift adsDiamond;
    public WndItemAdsGift adsRole;
    public WndItemAdsGift adsGold;
    public WndItemAdsGift adsExp;
}

/*
 * Holds the scene references for the daily bonus window; its per-day cells are found at runtime
 * under goGrid instead of being listed here.
 */
using BeldeVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndDailyBonusMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;

    public GameObject goGrid;

    public GameObject btnRecv;
    public TextMeshProUGUI txtRecv;
    public GameObject btnAdsRecv;
    public TextMeshProUGUI txtAdsRecv;
}

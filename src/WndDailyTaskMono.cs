/*
 * Holds the scene references for the daily task window: the scroll view whose content receives the
 * task rows, the bonus amount label, the progress slider and text, and the claim, received, mask
 * and ad buttons with their labels.
 */
using BeldeVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndDailyTaskMono : BaseMono
{
    public GameObject btnClose;
    public TextMeshProUGUI txtTitle;

    [Space] public ScrollRect scrollRect;
    public WndItemDailyTask wndItem;
    public TextMeshProUGUI txtDailyReward;
    
    [Space]
    public TextMeshProUGUI txtTaskStatus;
    public Slider slider;
    public TextMeshProUGUI txtProgress;
    public GameObject btnReward;
    public TextMeshProUGUI txtReward;
    public GameObject btnRecved;
    public TextMeshProUGUI txtRecved;
    public GameObject btnMask;
    public TextMeshProUGUI txtMask;

    public GameObject btnAdReward;
    public TextMeshProUGUI txtAdReward;
}

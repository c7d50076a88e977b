/*
 * Holds Inspector references for the idle system window: the title, the close button, both tab
 * toggles with their labels, and the shared grid.
 */
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndIdleSystemMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public GameObject   btnClose;

    [Space] 
    public Toggle   toggleDecorate;
    public TextMeshProUGUI   txtDecorate;      //tab
    public TextMeshProUGUI   txtDecorate2;     //标题
    public Toggle   toggleTrain;
    public TextMeshProUGUI   txtTrain;
    public TextMeshProUGUI   txtTrain2;
    
    [Space]
    public LoopGridView loopView;
}

/*
 * Holds Inspector references for the tutorial mission window: the close button, title,
 * description, progress, reward image and count, and the action button with its label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndIdleTutorialMono : BaseMono
{
    public GameObject   btnClose;
    
    public TextMeshProUGUI      txtTitle;
    [Space]
    public TextMeshProUGUI      txtDesc;
    public TextMeshProUGUI      txtProgress;
    public TextMeshProUGUI      txtReward;
    public Image imgReward;
    public TextMeshProUGUI      txtNum;
    
    [Space] 
    public GameObject btnRecv;
    public TextMeshProUGUI      txtRecv;
}

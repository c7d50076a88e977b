/*
 * Inspector references for the attribute detail window's title, text and close button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndRoleDeatilMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtAttr;
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;
}

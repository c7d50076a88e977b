/*
 * Holds the scene references for the confirmation dialog: the title and message texts, the yes and
 * cancel buttons, and their label texts.
 */
using BeldeVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndNewConfirmationMono : BaseMono
{
	public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtMessage;
    public GameObject btnYes;
    public GameObject btnCancel;
    
    public TextMeshProUGUI txtYes_Language;
    public TextMeshProUGUI txtCancel_Language;
}

/*
 * Holds the rename dialog's scene references: two kinds of input field, the random, confirm and
 * cancel buttons, and their labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndInputEditMono : BaseMono
{
    public TextMeshProUGUI txtTitle;
    public TMP_InputField inputField;
    public InputField inputFieldNormal;
    public GameObject btnRandom;
    public GameObject btnConfirm;
    public TextMeshProUGUI txtConfirm;
    public GameObject btnCancel;
    public TextMeshProUGUI txtCancel;

}

/*
 * Scene references for the return dialog: description text, two buttons and their labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndReturnGameMono : BaseMono
{
    public TextMeshProUGUI DescTxt;
    public TextMeshProUGUI BtnOKTxt;
    public TextMeshProUGUI BtnCancelTxt;
    public GameObject BtnOk;
    public GameObject BtnCancel;
}

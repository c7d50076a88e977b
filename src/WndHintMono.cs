/*
 * Scene references for the hint message: a background object and the message text.
 */
using TMPro;
using UnityEngine;

public class WndHintMono : BaseMono
{
    public GameObject objCloseBg;
    public TextMeshProUGUI txtMessage;
}

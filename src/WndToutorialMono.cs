/*
 * Holds the tutorial window's pointer rect, step rect and step text.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndToutorialMono : BaseMono
{
    public RectTransform rectPoint;
    public RectTransform rectStep;
    public TextMeshProUGUI txtStep;
}

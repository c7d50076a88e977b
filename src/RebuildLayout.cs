/*
 * On each enable, forces an immediate layout rebuild of the assigned RectTransform, or of its own,
 * then repeats the rebuild at the end of every frame for as long as the rect's width stays above
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 修复layout
/// </summary>
public class RebuildLayout : MonoBehaviour
{
    public RectTransform rectTransform;
    private void OnEnable()
    {
        if(rectTransform == null)
        {
            rectTransform = transform as RectTransform;
        }
        StartCoroutine(UpdateLayout(rectTransform));
    }
    IEnumerator UpdateLayout(RectTransform rect)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
        // The loop ends only once the width drops to zero or below.
        while (rect.rect.width > 0)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();
        }
    }
}

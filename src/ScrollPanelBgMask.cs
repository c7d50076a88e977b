/*
 * Keeps the mask square using bg's width or height, then sets the image's UV width to UV height
 * times the mask's width/height, resetting the UV origin to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPanelBgMask : MonoBehaviour
{
    public RectTransform bg;
    public RectTransform mask;
    public RawImage img;
    public bool MatchWidth = true;

    protected void OnRectTransformDimensionsChange()
    {
        if (mask && bg)
        {
            mask.sizeDelta = Vector2.one * (MatchWidth ? bg.rect.width : bg.rect.height);
        }

        if (img && mask)
        {
            var rect = img.uvRect;
            rect = new Rect(0, 0, rect.height * (mask.rect.width / mask.rect.height), rect.height);
            img.uvRect = rect;
        }
    }
}

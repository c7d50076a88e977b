/*
 * Grows a top panel and a bottom panel to cover the screen area outside Screen.safeArea, in edit
 * mode as well, and recomputes only when the safe area differs from the last one seen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置安全区
/// 按安全区之外的高度扩展顶部和底部区域
/// </summary>
[ExecuteInEditMode]//在编辑器模式下也调用这个脚本
public class SetSafeAreaOutRect : MonoBehaviour
{
    public RectTransform rectTop;
    public RectTransform rectBottom;
    private Rect lastSafeArea = new Rect(0, 0, 0, 0);
    private float heightTop;
    private float heightBottom;

    protected void OnRectTransformDimensionsChange()
    {
        Rect safeArea = Screen.safeArea;

        if (safeArea != lastSafeArea)
        {
            if (rectTop)
            {
                // The first nonzero height is kept as the base size, so later safe-area changes
                // add to it instead of compounding.
                if (heightTop == 0)
                    heightTop = rectTop.rect.height;
                // The top inset is the screen height minus the safe area's top edge: a 2400-pixel
                // screen with safeArea y 80 and height 2200 grows the panel by 120.
                rectTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heightTop + (Screen.height - safeArea.size.y - safeArea.y));
            }
            if (rectBottom)
            {
                if (heightBottom == 0)
                    heightBottom = rectBottom.rect.height;
                rectBottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heightBottom + safeArea.y);
            }
            lastSafeArea = safeArea;
        }
    }
}

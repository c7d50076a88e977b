/*
 * Fits a RectTransform to Screen.safeArea by turning the safe area's pixel corners into normalized
 * anchors, in edit mode as well. It runs on OnRectTransformDimensionsChange and only reapplies
 * when the safe area differs from the last one applied. With OnlyTopAnchor only anchorMax moves,
 * so only the top and right insets are honoured.
 */
using UnityEngine;

[ExecuteInEditMode] //非运行状态也会执行
public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform panel;

    public bool OnlyTopAnchor = false;

    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void ApplySafeArea(Rect area)
    {
        panel.anchoredPosition = Vector2.zero;
        panel.sizeDelta = Vector2.zero;

        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        // For example, a safe area spanning y 0..2244 on a 2340-pixel-high screen gives
        // anchorMax.y ≈ 0.959.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        if (!OnlyTopAnchor)
            panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }

    protected void OnRectTransformDimensionsChange()
    {
        if (panel == null)
        {
            panel = transform as RectTransform;
        }

        Rect safeArea = Screen.safeArea;

        if (safeArea != lastSafeArea)
            ApplySafeArea(safeArea);
    }
}

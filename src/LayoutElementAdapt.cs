/*
 * Whenever the RectTransform changes size, sets the LayoutElement's preferred height to
 * UIAdapt.GetOffsetHeight, fetching the component first if it is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自动调整layout的占用高度
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class LayoutElementAdapt : MonoBehaviour
{
    public LayoutElement layoutElement;

    protected void OnRectTransformDimensionsChange()
    {
        if (layoutElement == null)
        {
            layoutElement = GetComponent<LayoutElement>();
        }
        layoutElement.preferredHeight = UIAdapt.GetOffsetHeight();
    }
}

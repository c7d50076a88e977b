/*
 * Whenever this RectTransform resizes, the child's width is set to this rect's height, in edit
 * mode as well; nothing happens until child is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

// 设置子层级的宽度跟随父层级的高度
[ExecuteInEditMode] //非运行状态也会执行
[RequireComponent(typeof(ContentSizeFitter))]
public class SetChildHeight : MonoBehaviour
{
	public RectTransform child;

	private RectTransform parent;

	protected void OnRectTransformDimensionsChange()
	{
		if (child == null)
			return;
		if (parent == null)
		{
            parent = transform as RectTransform;
        }

        child.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, parent.rect.height);
	}
}

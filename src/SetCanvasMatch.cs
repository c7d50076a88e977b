/*
 * Keeps the CanvasScaler matching height on pad-shaped screens and width on others, re-evaluated
 * whenever the rect changes, in the editor too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode] //非运行状态也会执行
[RequireComponent(typeof(CanvasScaler))]
public class SetCanvasMatch : MonoBehaviour
{
	CanvasScaler scaler;

	protected void OnRectTransformDimensionsChange()
	{
		if (scaler == null)
		{
            scaler = transform.GetComponent<CanvasScaler>();
        }
        scaler.matchWidthOrHeight = UIAdapt.isPad() ? 1 : 0;
	}
}

/*
 * Attaches click handling to any GameObject. Get reuses the existing component or adds one. A
 * registration stores either a parameterless callback or a callback plus its argument, and
 * OnPointerClick invokes whichever is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
/// <summary>  
/// Image进行对象ճ装这样的话，这些Image就具备了点击事件功能  
/// </summary>  
public class ClickEventListener : MonoBehaviour, IPointerClickHandler
{
    private Action onClick;
    private Action<object> onClickWithParam;
    private object param;

    public static ClickEventListener Get(GameObject go)
    {

        ClickEventListener listener = go.GetComponent<ClickEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<ClickEventListener>();
        }

        return listener;
    }
    /// <summary>  
    /// 注入响应事件  
    /// </summary>  
    public void RegistOnClick(Action<object> cb, object obj = null)
    {
        // Each registration replaces the previous one, so the two callback kinds are never both
        // active.
        this.onClick = null;
        this.onClickWithParam = cb;
        this.param = obj;
    }
    public void RegistOnClick(Action cb)
    {
        this.onClick = cb;
        // param is left as it was, but it goes unused while onClickWithParam is null.
        this.onClickWithParam = null;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // The parameter form is checked first; with no registration at all, a click does nothing.
        if (this.onClickWithParam != null)
        {
            this.onClickWithParam.Invoke(param);

        }
        else if (this.onClick != null)
        {
            this.onClick.Invoke();
        }
    }
}

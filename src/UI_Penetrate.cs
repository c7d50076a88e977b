/*
 * Forwards pointer down, up and click events to the other objects under the pointer, so UI behind
 * this one still reacts. Each handler raycasts through the EventSystem at the event position and
 * runs the given handler on every hit except the object the event was delivered to. A click is
 * also passed on as a submit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


//射线穿透
public class UI_Penetrate : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    public System.Action myAction;
    //开始拖拽的状态
    bool inDrag = false;
    public void OnPointerDown(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.submitHandler);
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }
    /// <summary>
    /// 穿透执行某些方法(ugui射线穿透执行某些事件)
    /// </summary>
    /// <typeparam name="T">事件处理接口类型</typeparam>
    /// <param name="data">指针事件数据</param>
    /// <param name="function">要执行的事件函数</param>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
    where T : IEventSystemHandler
    {
        List<RaycastResult> RaycastResultlist = new List<RaycastResult>();
        // A new list each call, which RaycastAll fills with the hits from all active raycasters.
        EventSystem.current.RaycastAll(data, RaycastResultlist);
        GameObject current = data.pointerCurrentRaycast.gameObject;
        for (int i = 0; i < RaycastResultlist.Count; i++)
        {
            if (current != RaycastResultlist[i].gameObject)
            {
                ExecuteEvents.Execute(RaycastResultlist[i].gameObject, data, function);
            }
        }
    }

    void SetImageColor(float i)
    {
        GetComponent<UnityEngine.UI.Image>().color = new Vector4(255, 255, 255, i);
    }
}

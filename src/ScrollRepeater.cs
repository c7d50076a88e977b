/*
 * Lets a scroll view nested in a panel page share drags with the outer ScrollPanel scroll rect and
 * its listener. The dominant axis is fixed once at the first drag event of each gesture. If it
 * matches the outer rect's axis, the inner rect is disabled and the outer rect and listener are
 * driven; otherwise those two are disabled and the inner rect keeps the drag. OnEndDrag re-enables
 * everything, ending the drag only on the parts that stayed active. RegistOnDrag attaches a
 * repeater to a window's scroll rect, wired to ScrollPanel.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRepeater : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public ScrollRect Emitter;
    public ScrollRect Parent;
    public ScrollListener Listener;

    /// <summary>
    /// True from OnBeginDrag until the first OnDrag, so the axis is decided once per gesture.
    /// </summary>
    bool beginDrag;
    bool isHorizontalMove;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Listener)
        {
            Listener.OnBeginDrag(eventData);
        }

        Parent.OnBeginDrag(eventData);
        beginDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (beginDrag)
        {
            var val1 = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
            var val2 = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
            // Compares the total movement since the press; moving 30 in x and 10 in y counts as
            // horizontal.
            isHorizontalMove = val1 > val2;
            beginDrag = false;
        }

        // Parent.horizontal decides which axis belongs to the outer panel.
        if (Parent.horizontal)
        {
            if (isHorizontalMove)
            {
                Emitter.enabled = false;
                if (Listener)
                {
                    Listener.OnDrag(eventData);
                }

                Parent.OnDrag(eventData);
            }
            else
            {
                // The inner rect sits on this same object, so while it is enabled it already
                // receives the drag directly.
                if (!Emitter.enabled)
                {
                    Emitter.OnDrag(eventData);
                }

                Parent.enabled = false;
                if (Listener)
                {
                    Listener.enabled = false;
                }
            }
        }
        else
        {
            if (!isHorizontalMove)
            {
                Emitter.enabled = false;
                if (Listener)
                {
                    Listener.OnDrag(eventData);
                }

                Parent.OnDrag(eventData);
            }
            else
            {
                if (!Emitter.enabled)
                {
                    Emitter.OnDrag(eventData);
                }

                Parent.enabled = false;
                if (Listener)
                {
                    Listener.enabled = false;
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Emitter.enabled = true;
        Emitter.OnEndDrag(eventData);

        // Parent gets the end event only if it was not sidelined during this gesture.
        if (Parent.enabled)
        {
            Parent.OnEndDrag(eventData);
        }

        Parent.enabled = true;

        if (Listener)
        {
            if (Listener.enabled)
            {
                Listener.OnEndDrag(eventData);
            }
            else
            {
                // A sidelined listener is reset instead of receiving an end-drag.
                Listener.ResetOnEndDrag();
            }

            Listener.enabled = true;
        }
    }

    /// <summary>
    /// Uses the first ScrollRect found among baseMono's children and discards the returned
    /// repeater.
    /// </summary>
    public static void RegistOnDrag(BaseMono baseMono, bool bind)
    {
        if (ScrollPanel.instance == null || baseMono == null) return;
        var scroll = baseMono.GetComponentInChildren<ScrollRect>();
        RegistOnDrag(baseMono, scroll, bind);
    }

    public static ScrollRepeater RegistOnDrag(BaseMono baseMono, ScrollRect scroll, bool bind = false)
    {
        if (ScrollPanel.instance == null || baseMono == null || scroll == null) return null;
        var repeater = scroll.gameObject.AddComponent<ScrollRepeater>();
        repeater.Emitter = scroll;
        repeater.Parent = ScrollPanel.instance.scrollRect;
        repeater.Listener = ScrollPanel.instance.listener;

        // Without bind the repeater is still added, but null is returned; with bind it attaches to
        // the first item whose window is baseMono.
        if (!bind) return null;
        foreach (var data in ScrollPanel.instance.ItemData)
        {
            if (data.WndMono == baseMono)
            {
                //绑定
                data.BindScrollRepeater(repeater);
                break;
            }
        }

        return repeater;
    }
}

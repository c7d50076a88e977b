// Stand-in for uGUI's ScrollRect (engine not available here). No layout engine: a drag moves the content
// by the pointer's travel on the enabled axes; a normalized position is kept as set and, when the content
// is larger than the view on that axis, moves the content (1 = top, 0 = left). When the content moves,
// onValueChanged gets the normalized position in the next LateUpdate, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        Vector2 normalized = new Vector2(0f, 1f);
        Vector2 lastContent, dragStartContent, dragStartPointer;
        bool dragging;

        public float horizontalNormalizedPosition { get => normalized.x; set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => normalized.y; set => SetNormalized(1, value); }

        RectTransform View => viewport != null ? viewport : transform as RectTransform;
        float Hidden(int axis) => axis == 0 ? content.rect.width - View.rect.width : content.rect.height - View.rect.height;

        void SetNormalized(int axis, float value)
        {
            Vector2 before = normalized;
            if (axis == 0) normalized.x = value; else normalized.y = value;
            if (content != null && Hidden(axis) > 0)
            {
                Vector2 p = content.anchoredPosition;
                if (axis == 0) p.x = -value * Hidden(0); else p.y = (1 - value) * Hidden(1);
                content.anchoredPosition = lastContent = p;
            }
            if (normalized != before) onValueChanged.Invoke(normalized);
        }

        void LateUpdate()
        {
            if (content == null || content.anchoredPosition == lastContent) return;
            Vector2 p = lastContent = content.anchoredPosition;
            if (Hidden(0) > 0) normalized.x = -p.x / Hidden(0);
            if (Hidden(1) > 0) normalized.y = 1 - p.y / Hidden(1);
            onValueChanged.Invoke(normalized);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || content == null) return;
            dragging = true;
            dragStartContent = content.anchoredPosition;
            dragStartPointer = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !isActiveAndEnabled) return;
            Vector2 p = dragStartContent + (eventData.position - dragStartPointer);
            content.anchoredPosition = new Vector2(horizontal ? p.x : dragStartContent.x, vertical ? p.y : dragStartContent.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
    }
}

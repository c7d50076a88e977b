/*
 * Turns a horizontal drag on this UI object into a single "previous" or "next" callback. Every
 * drag frame records the direction of the latest nonzero horizontal movement and the largest
 * one-frame step each way; at drag end, a leftward drag fires EventOnNext and a rightward one
 * fires EventOnPre, but only if that direction's largest step beats DragMinValue.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DragListener : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Compared against the biggest single-frame delta, not the total distance: right steps of 3,
    /// 4, 6 give 6 &gt; 5 and fire, while 3, 3, 3 (total 9) do not.
    /// </summary>
    public float DragMinValue = 5f;

    private MoveDirection direction = MoveDirection.None;

    public System.Action EventOnPre;
    public System.Action EventOnNext;

    private float maxDeltaRight;
    private float maxDeltaLeft;

    private float maxDeltaX;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the peaks are reset; direction carries over, but with both peaks at zero a drag
        // with no horizontal movement cannot fire.
        maxDeltaRight = maxDeltaLeft = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        CheckDragDelta(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CheckDragDelta(eventData);

        if (direction == MoveDirection.Left)
        {
            maxDeltaX = Mathf.Abs(maxDeltaLeft);
        }
        else if (direction == MoveDirection.Right)
        {
            maxDeltaX = maxDeltaRight;
        }

        if (maxDeltaX > DragMinValue)
        {
            if(direction == MoveDirection.Left)
            {
                EventOnNext?.Invoke();
            } else if (direction == MoveDirection.Right)
            {
                EventOnPre?.Invoke();
            }
        }


        // Cleared so a stale value cannot fire a later drag whose direction is None.
        maxDeltaX = 0;
    }

    private void CheckDragDelta(PointerEventData eventData)
    {
        if (eventData.delta.x > 0)
        {
            direction = MoveDirection.Right;
            if (eventData.delta.x > maxDeltaRight) maxDeltaRight = eventData.delta.x;
        }
        else if (eventData.delta.x < 0)
        {
            direction = MoveDirection.Left;
            if (eventData.delta.x < maxDeltaLeft) maxDeltaLeft = eventData.delta.x;
        }
    }

}

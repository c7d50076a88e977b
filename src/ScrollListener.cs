/*
 * Snaps the content of a horizontal ScrollRect to whole pages SingleItemWidth apart. A drag can
 * move it to the nearest allowed page in the drag direction, or it springs back to the current
 * page. The drag handlers record the drag direction and the largest horizontal delta of any single
 * event. On release, OnEndDrag either calls MoveToNext or re-snaps. SetCurIndex and LocateTo tween
 * content to -SingleItemWidth * index and raise their events only when the index actually changes.
 * Call Init or SetMaxIndex before dragging, or forward moves stay blocked at MaxIndex 0.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
[RequireComponent(typeof(ScrollRect))]
public class ScrollListener : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    public enum MoveDirection
    {
        None,
        Left,
        Right
    }

    public float SingleItemWidth;
    public RectTransform content;
    public float DragMinValue = 5f;
    public float Smooth_Time = 1f;
    /// <summary>
    /// Keeps the sign of the last nonzero delta. Left means the finger moved left, which advances
    /// to a higher page index.
    /// </summary>
    private ScrollListener.MoveDirection direction;
    private int CurIndex;
    private int MaxIndex;
    private Vector3 originalPos;
    private float maxDeltaX;
    public Action<int> OnPageChange;

    public Action<int> OnMoveEnd;

    private int NextIndex;
    private bool canMove = true;
    public Func<int, bool> OnPageValidate;

    private float maxDeltaRight;

    private float maxDeltaLeft;

    /// <summary>
    /// Starts at the neighbouring page and scans outward for the first page CanSwitchPage accepts.
    /// At a boundary, or with every page vetoed, it re-snaps to CurIndex. Example: CurIndex 1,
    /// MaxIndex 4, page 2 vetoed, Left drag, so 2 fails, 3 passes and the result is SetCurIndex(3).
    /// While direction is still None, no branch runs and nothing moves.
    /// </summary>
    private void MoveToNext()
    {
        if (direction == ScrollListener.MoveDirection.Left)
        {
            if (this.CurIndex < this.MaxIndex)
            {
                this.NextIndex = this.CurIndex + 1;
            }
            else
            {
                this.SetCurIndex(this.CurIndex, true);
                return;
            }
        }
        else if (direction == ScrollListener.MoveDirection.Right)
        {
            if (this.CurIndex > 0)
            {
                this.NextIndex = this.CurIndex - 1;
            }
            else
            {
                this.SetCurIndex(this.CurIndex, true);
                return;
            }
        }
        
        if (direction == ScrollListener.MoveDirection.Left)
        {
            for (int i = this.NextIndex; i <= this.MaxIndex; i++)
            {
                if (this.CanSwitchPage(i))
                {
                    this.SetCurIndex(i, true);
                    return;
                }
            }
            this.SetCurIndex(this.CurIndex, true);
            return;
        }
        else if (direction == ScrollListener.MoveDirection.Right)
        {
            for (int i = this.NextIndex; i >= 0; i--)
            {
                if (this.CanSwitchPage(i))
                {
                    this.SetCurIndex(i, true);
                    return;
                }
            }
            this.SetCurIndex(this.CurIndex, true);
        }
    }

    public void SetMaxIndex(int max)
    {
        // Takes a page count, so 5 pages give MaxIndex 4; 0 pages give -1.
        this.MaxIndex = max - 1;
    }

    public void SetCurIndex(int index, bool smooth = true)
    {
        // Read before CurIndex is overwritten, so the events and sound fire only on a real page
        // change, while the tween still runs to re-snap the same page.
        bool hasChange = CurIndex != index;
        this.CurIndex = index;
        //移动
        this.content.DOKill();
        // Target x for width 720 and index 2 is -1440. While the tutorial window is open, the ease
        // is Linear and the duration is 0.3 s.
        this.content.DOLocalMoveX(-this.SingleItemWidth * CurIndex, smooth ? GetSmoothTime() : 0).SetEase(BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.isOpen ? Ease.Linear : Ease.OutExpo).OnComplete(() =>
        {
            if (OnMoveEnd != null && hasChange)
            {
                OnMoveEnd(CurIndex);
            }
        });
        //配置翻页事件
        if (this.OnPageChange != null && hasChange)
        {
            // Fires as the tween starts; OnMoveEnd fires only when the tween completes.
            this.OnPageChange(CurIndex);
        }

        if (smooth && hasChange)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_ScrollOnEnd");
        }
    }

    private float GetSmoothTime()
    {

        if (BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.isOpen)
        {
            return 0.3f;
        }
        return Smooth_Time;
    }

    public void ResetIndex(int index = 0)
    {
        this.CurIndex = index;
        // Jumps immediately, with no tween, events or sound, and keeps y and z.
        this.content.localPosition = new Vector3(-this.SingleItemWidth * index, this.content.localPosition.y, this.content.localPosition.z);
    }

    public void Init(float itemWidth, RectTransform scrollContent, int itemCount)
    {
        this.CurIndex = 0;
        this.SingleItemWidth = itemWidth;
        this.content = scrollContent;
        this.originalPos = this.content.localPosition;
        this.SetMaxIndex(itemCount);
    }

    public void SetItemWidth(float itemWidth)
    {
        this.SingleItemWidth = itemWidth;
        // Re-places content for the new width without a tween; no events fire because the index is
        // unchanged.
        this.SetCurIndex(CurIndex,false);
    }

    private void Awake()
    {
        if (this.content)
        {
            this.CurIndex = 0;
            this.originalPos = this.content.localPosition;
        }
    }

    private void Start()
    {
    }

    private void CheckDragDelta(PointerEventData eventData)
    {
        // A zero delta leaves direction and both peaks untouched. maxDeltaRight holds the largest
        // positive delta and maxDeltaLeft the most negative.
        if (eventData.delta.x > 0)
        {
            direction = ScrollListener.MoveDirection.Right;
            if (eventData.delta.x > maxDeltaRight)
            {
                maxDeltaRight = eventData.delta.x;
            }
        }
        else if (eventData.delta.x < 0)
        {
            direction = ScrollListener.MoveDirection.Left;
            if (eventData.delta.x < maxDeltaLeft)
            {
                maxDeltaLeft = eventData.delta.x;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (this.content)
        {
            // Stops any running snap tween so it doesn't pull against the finger.
            this.content.DOKill();
        }
        
        CheckDragDelta(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {   //每次开始拖拽，都将两个方向的最大值置空
        // Without this reset, a previous drag's peak could turn a tiny drag into a page turn.
        maxDeltaRight = maxDeltaLeft = 0;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Counts the release event's own delta too.
        CheckDragDelta(eventData);
        
        if (direction == ScrollListener.MoveDirection.Left)
        {
            maxDeltaX = Mathf.Abs(maxDeltaLeft);
        }
        else if (direction == ScrollListener.MoveDirection.Right)
        {
            maxDeltaX = maxDeltaRight;
        }
        // With DragMinValue 5, a peak of 12 turns the page and a peak of 3 springs back; exactly 5
        // also springs back.
        if (maxDeltaX > DragMinValue)
        {
            MoveToNext();
        }
        else
        {
            //清除dot动画 回弹需要第一时间
            SetCurIndex(CurIndex, true);
        }
        maxDeltaX = 0;
    }

    public void ResetOnEndDrag()
    {
        // Springs back to the current page regardless of the drag.
        SetCurIndex(CurIndex,true);
        maxDeltaX = 0;
    }
    private bool CanSwitchPage(int index)
    {
        // With no validator, every page is allowed.
        return OnPageValidate == null ? true : OnPageValidate(index);
    }

    public void LocateTo(int index,bool smooth,Action locateEnd)
    {
        // A vetoed index is ignored silently. Unlike SetCurIndex, this does not check against
        // MaxIndex, always uses OutExpo, and calls locateEnd instead of OnMoveEnd.
        if (!CanSwitchPage(index))
        {
            return;
        }
        bool hasChange = CurIndex != index;
        this.CurIndex = index;
        this.content.DOKill();
        this.content.DOLocalMoveX(-this.SingleItemWidth * CurIndex, smooth ? GetSmoothTime() : 0).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            if (locateEnd != null && hasChange)
            {
                locateEnd();
            }
        });
        if (this.OnPageChange != null && hasChange)
        {
            this.OnPageChange(CurIndex);
        }

        if (smooth && hasChange)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_ScrollOnEnd");
        }
    }
}

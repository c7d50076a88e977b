/*
 * Builds a horizontally paged tab panel with a row of buttons along the bottom. Init sorts the
 * configured items, makes one button per usable item and moves each item's window into the grid.
 * It then attaches a ScrollListener that pages by cell width and calls back here on page change
 * and validation. Button clicks set a normalized scrollbar target that Update eases toward, while
 * scroll movement is mirrored into the scrollbar. Size changes rerun the layout through
 * CheckResolution; Init must run before the click, page and lookup methods, which use lstBtn and
 * listener.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Wnd;

public class ScrollPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Init; ScrollRepeater.RegistOnDrag does nothing while this is still null.
    /// </summary>
    public static ScrollPanel instance;

    public ScrollRect scrollRect;
    public ScrollListener listener;
    public GridLayoutGroup gridPanel;

    [Space]
    public RectTransform rectBottom;
    public Scrollbar scrollbar;
    
    [Space]
    public Sprite imgLock;
    /// <summary>
    /// Sorted in place by order during Init; entries with TitleId 0 or no window get no button, so
    /// button indices can differ from positions here.
    /// </summary>
    public List<ScrollPanelItem> ItemData;
    public Transform tranItemGrid;
    public GameObject goItem;
    private const float MOVE_SPEED = 1f;
    private const float SMOOTH_TIME = .2f;
    /// <summary>
    /// Normalized scrollbar position that Update eases toward, from 0 for the first button to 1 for
    /// the last.
    /// </summary>
    private float mTargetValue;
    /// <summary>
    /// SmoothDamp velocity, carried between frames by ref.
    /// </summary>
    private float mMoveSpeed;
    private bool mNeedMove;
    private List<ScrollButton> lstBtn;
    private CanvasScaler canvasScaler;
    private RectTransform rectTransform;

    /// <summary>
    /// Lazily caches this object's transform as a RectTransform.
    /// </summary>
    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = transform as RectTransform;
            }

            return rectTransform;
        }
    }

    public void Init()
    {
        instance = this;
        lstBtn = new List<ScrollButton>();
        // Sorting first makes lstBtn index i follow ascending order, which OnButtonClick and the
        // listener rely on.
        ItemData.Sort((x, y) => x.order.CompareTo(y.order));
        for (int i = 0; i < ItemData.Count; i++)
        {
            var data = ItemData[i];
            if (data.TitleId == 0 || data.WndMono == null)
            {
                continue;
            }

            // In idle mode the train window is swapped for the simple idle window before its
            // button is built, so the button and grid both use the replacement.
            if (SingletonManager.Ins.EnableIdleMode && data.WndMono is WndTrainMono)
            {
                data.WndMono = MgrMainUI.Ins.idle.WndSimpleIdleMono;
            }

            // The first usable item takes the goItem template itself, and later items get clones
            // under tranItemGrid.
            var goBtn = goItem;
            if (lstBtn.Count > 0)
            {
                goBtn = Instantiate(goItem);
                goBtn.transform.SetParent(tranItemGrid, false);
            }

            ScrollButton btn = goBtn.GetComponent<ScrollButton>();
            if (btn)
            {
                btn.Init(data);
                if (data.WndMono == null)
                {
                    var empty = new GameObject("Empty");
                    empty.AddComponent<LayoutElement>();
                    empty.transform.SetParent(gridPanel.transform, false);
                }
                else
                {
                    data.WndMono.transform.SetParent(gridPanel.transform, false);
                    data.WndMono.SetVisible(true);
                }

                // The order value is used as the sibling index for both the button and the window,
                // keeping the button row and grid pages in the same sequence.
                goBtn.transform.SetSiblingIndex(data.order);
                data.WndMono.transform.SetSiblingIndex(data.order);
                lstBtn.Add(btn);
            }
        }

        // Handle size is 2/(n+1); with 3 buttons it is 0.5.
        scrollbar.size = 1f / (lstBtn.Count + 1) * 2f;

        listener = scrollRect.gameObject.AddComponent<ScrollListener>();
        // One page is one cell plus spacing, over as many pages as there are buttons.
        listener.Init(gridPanel.cellSize.x + gridPanel.spacing.x, scrollRect.content, lstBtn.Count);
        listener.DragMinValue = 40;
        listener.OnPageChange += OnPageChange;
        // Lets the listener ask whether a page may be entered; locked buttons answer false.
        listener.OnPageValidate += OnPageValidate;

        // Starts on the middle page: 4 buttons give floor(2.0) = 2, and 5 give floor(2.5) = 2.
        int index = Mathf.FloorToInt(lstBtn.Count / 2f);
        listener.ResetIndex(index);

        // Scrollbar position is index/(n-1); with 5 buttons and index 2 it is 0.5.
        scrollbar.value = 1f / (lstBtn.Count - 1) * index;

        scrollRect.onValueChanged.AddListener(onScrollValueChanged);
        for (int i = 0; i < lstBtn.Count; i++)
        {
            // Each button is cellSize.x/(n+1) wide, so 5 buttons in a 1080 cell are 180 each; only
            // the starting page is selected.
            lstBtn[i].SetDefault(gridPanel.cellSize.x / (lstBtn.Count + 1), i == index);
            lstBtn[i].SetClickEvent(OnButtonClick, i);
            // Set when CheckResolution ran before Init, so the widths it skipped are applied here.
            if (resetBtnSize)
            {
                lstBtn[i].SetWidth(gridPanel.cellSize.x / (lstBtn.Count + 1), UIAdapt.GetOffsetHeight() * .5f);
            }
        }
    }

    /// <summary>
    /// Refreshes the text of the selected button and opens every button's window as an MDI child.
    /// </summary>
    public void SetActive()
    {
        for (int i = 0; i < lstBtn.Count; i++)
        {
            if (lstBtn[i].selected)
            {
                lstBtn[i].SetText();
            }

            if (lstBtn[i].Data.WndMono != null)
            {
                lstBtn[i].Data.WndMono.OpenAsMdiWnd();
            }
        }
    }

    /// <summary>
    /// Reuses or adds a Canvas that overrides sorting at order 100, plus a GraphicRaycaster so the
    /// object can still receive clicks.
    /// </summary>
    void SetCanvas(GameObject go)
    {
        Canvas canvas = go.GetComponent<Canvas>();
        if (canvas == null)
            canvas = go.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 100;
        if (go.GetComponent<GraphicRaycaster>() == null)
            go.AddComponent<GraphicRaycaster>();
    }

    /// <summary>
    /// Copies the scroll rect's horizontal normalized position into the scrollbar, the same value
    /// Update animates.
    /// </summary>
    void onScrollValueChanged(Vector2 v2)
    {
        scrollbar.value = v2.x;
    }

    public void OnButtonClick(int value)
    {
        // Target is value/(n-1); with 5 buttons, clicking index 3 gives 0.75.
        mTargetValue = 1f / (lstBtn.Count - 1) * value;
        mNeedMove = true;
        listener.SetCurIndex(value, true);
    }

    void OnPageChange(int index)
    {
        // Exactly one button and window end selected, and only the newly selected item has its
        // scroll position reset.
        for (int i = 0; i < lstBtn.Count; i++)
        {
            if (i == index)
            {
                //开启
                lstBtn[i].Selected(true);
                lstBtn[i].Data.ResetScrollPos();
                lstBtn[i].Data.WndMono.OnMdiSelected(true);
            }
            else
            {
                //关闭
                lstBtn[i].Selected(false);
                lstBtn[i].Data.WndMono.OnMdiSelected(false);
            }
        }
    }

    bool OnPageValidate(int index)
    {
        return !lstBtn[index].IsLock;
    }

    void OnMoveEnd(int index)
    {
    }

    /// <summary>
    /// Eases the scrollbar toward mTargetValue over about SMOOTH_TIME seconds, then snaps to it and
    /// stops once within 0.01.
    /// </summary>
    private void Update()
    {
        if (mNeedMove)
        {
            if (Mathf.Abs(scrollbar.value - mTargetValue) < .01f)
            {
                scrollbar.value = mTargetValue;
                mNeedMove = false;
                return;
            }

            scrollbar.value = Mathf.SmoothDamp(scrollbar.value, mTargetValue,
                ref mMoveSpeed, SMOOTH_TIME);
        }
    }

    public ScrollButton GetBtnTransform(string key)
    {
        // Matches ParamKey case-insensitively by lowering both sides, skips null buttons or data,
        // and returns the first match or null.
        foreach (var btn in lstBtn)
        {
            if (btn == null) continue;
            if (btn.Data != null)
            {
                if (btn.Data.ParamKey.ToLower().Equals(key.ToLower()))
                {
                    return btn;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 跳转到特定标签.
    /// </summary>
    /// <param name="key"></param>
    public void SendBtnClick(string key)
    {
        // Uses the same matching as GetBtnTransform but needs the index, so it clicks only the
        // first match.
        for (int i = 0; i < lstBtn.Count; i++)
        {
            var btn = lstBtn[i];
            if (btn == null) continue;
            if (btn.Data != null)
            {
                if (btn.Data.ParamKey.ToLower().Equals(key.ToLower()))
                {
                    OnButtonClick(i);
                    break;
                }
            }
        }
    }

    private bool resetBtnSize;

    /// <summary>
    /// Unity calls this when the panel resizes; the listener exists only after Init, and its page
    /// width becomes the panel width plus spacing.
    /// </summary>
    protected void OnRectTransformDimensionsChange()
    {
        if (listener != null)
            listener.SetItemWidth(RectTransform.rect.size.x + gridPanel.spacing.x);
        CheckResolution();
    }

    private void CheckResolution()
    {
        if (canvasScaler == null)
        {
            // The CanvasScaler is looked up on this object's grandparent and cached.
            canvasScaler = transform.parent.parent.GetComponent<CanvasScaler>();
        }

        // The bottom safe-area inset raises the scroll view and enlarges the bottom bar, and each
        // grid cell fills the panel minus that bar.
        var offset = UIAdapt.GetOffsetHeight();
        rectBottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200 + offset);
        ((scrollRect.transform as RectTransform)).offsetMin = new Vector2(0, offset);
        gridPanel.cellSize = RectTransform.rect.size - new Vector2(0, rectBottom.rect.height);

        // Matches height on tablet-shaped screens and width otherwise.
        canvasScaler.matchWidthOrHeight = UIAdapt.isPad() ? 1 : 0;

        //未初始化，下一帧重置大小
        if (lstBtn == null)
        {
            resetBtnSize = true;
            return;
        }

        for (int i = 0; i < lstBtn.Count; i++)
        {
            // The vertical argument is half the safe-area inset.
            lstBtn[i].SetWidth(gridPanel.cellSize.x / (lstBtn.Count + 1), offset * .5f);
        }
    }
}

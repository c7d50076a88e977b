/*
 * Drives one button of a scrolling panel: Init binds it to a ScrollPanelItem, wires its click plus
 * red-dot, language and unlock messages, and adds a dark mask while locked. Selection doubles its
 * width and lifts its icon, either instantly through SetDefault and SetWidth or tweened through
 * Selected, and the title shows only while selected. A click on a locked button shakes the icon
 * and shows the lock tip; otherwise it passes the int stored by SetClickEvent to the callback.
 * OnDestroy removes the listeners Init added.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 滑动弹出的按钮
/// </summary>
public class ScrollButton : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of the icon and width tweens in Selected.
    /// </summary>
    public const float SmoothTime = 0.2f;
    /// <summary>
    /// Upward offset of a selected icon, added to the height from SetWidth.
    /// </summary>
    public const float MoveLocalY = 40;

    public TextMeshProUGUI txtTitle; //按钮上的文本
    public Image imgIcon; //按钮上的图标
    public GameObject goRedDot; //红点
    public Image imgRedDot; //红字背景框
    public TextMeshProUGUI txtRedDot; //红字背景框的文本

    /// <summary>
    /// 锁定状态
    /// </summary>
    public bool IsLock { get; private set; }
    /// <summary>
    /// 按钮信息
    /// </summary>
    public ScrollPanelItem Data { get; private set; }

    private RectTransform m_rectTran;
    private int m_Id;
    private Action<int> m_cb;
    private int m_param;
    private string m_strRedDot;
    private GameObject m_lockMask;
    /// <summary>
    /// Unselected width and extra icon lift; height stays 0 until SetWidth runs, so SetDefault
    /// alone lifts a selected icon by just MoveLocalY.
    /// </summary>
    private float width;
    private float height;

    private Tweener tweener;
    private RectTransform target;
    /// <summary>
    /// 初始数据
    /// </summary>
    /// <param name="data"></param>
    public void Init(ScrollPanelItem data)
    {
        Data = data;
        m_rectTran = transform as RectTransform;
        CommonFunction.SetButtonClick(gameObject, (obj) =>
        {
            this.OnClick();
        });
        m_Id = data.TitleId;
        IsLock = data.IsLock;

        // Locked buttons show the panel's shared lock sprite instead of their own icon.
        imgIcon.sprite = IsLock ? ScrollPanel.instance.imgLock : data.IconNormal;
        SetText();

        // Red-dot messages are subscribed only for unlocked items that have a key.
        if (!string.IsNullOrEmpty(data.ParamKey) && !IsLock)
        {
            m_strRedDot = MessengerEvent.RefreshRedDot(data.ParamKey);
            Messenger<string>.AddListener(m_strRedDot, RefreshRedDot);
        }
        // Starts with the badge hidden; RefreshRedDot shows it only for non-empty text.
        RefreshRedDot(string.Empty);

        //多语言
        Messenger.AddListener("RefreshLocalText", SetText);
        Messenger<string>.AddListener("UnlockScrollButton", RefreshUnlock);

        if (IsLock && data.WndMono != null)
        {
            //添加遮罩层
            m_lockMask = new GameObject("Lock");
            // The mask is parented to the item's window object rather than this button, stretched
            // by the 0..1 anchors and widened to one grid cell plus spacing.
            m_lockMask.transform.SetParent(data.WndMono.transform, false);
            var comImg = m_lockMask.AddComponent<Image>();
            comImg.color = new Color(0, 0, 0, 0.35f);
            comImg.rectTransform.anchorMin = Vector2.zero;
            comImg.rectTransform.anchorMax = Vector2.one;
            GridLayoutGroup gridLayout = ScrollPanel.instance.gridPanel;
            comImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridLayout.spacing.x + gridLayout.cellSize.x);
        }
    }
    /// <summary>
    /// 设置回调
    /// </summary>
    /// <param name="cb"></param>
    /// <param name="value"></param>
    public void SetClickEvent(Action<int> cb, int value)
    {
        m_cb = cb;
        m_param = value;
    }
    /// <summary>
    /// 设置默认
    /// </summary>
    /// <param name="w"></param>
    /// <param name="select"></param>
    public void SetDefault(float w, bool select = false)
    {
        width = w;
        selected = select;
        SetText();
        if (!IsLock)
        {
            imgIcon.sprite = selected ? Data.IconSelected : Data.IconNormal;
        }
        // Selected buttons take twice the width; e.g. w 100 with height 20 gives 200 wide with the
        // icon at y 60, while unselected gives 100 wide with the icon at the origin.
        m_rectTran.sizeDelta = new Vector2(select ? w * 2 : w, m_rectTran.sizeDelta.y);
        imgIcon.transform.localPosition = select ? Vector3.up * (MoveLocalY + height) : Vector3.zero;
    }
    /// <summary>
    /// 设置宽度
    /// </summary>
    /// <param name="w"></param>
    public void SetWidth(float w, float h)
    {
        width = w;
        height = h;

        m_rectTran.sizeDelta = new Vector2(selected ? w * 2 : w, m_rectTran.sizeDelta.y);
        imgIcon.transform.localPosition = selected ? Vector3.up * (MoveLocalY + height) : Vector3.zero;
    }
    /// <summary>
    /// 选中状态
    /// </summary>
    public bool selected { get; private set; }
    /// <summary>
    /// 选中
    /// </summary>
    /// <param name="value"></param>
    public void Selected(bool value)
    {
        // Returning early keeps repeated calls from restarting the tweens.
        if(selected == value) { return; }

        selected = value;
        SetText();
        imgIcon.sprite = selected ? Data.IconSelected : Data.IconNormal;
        imgIcon.transform.DOLocalMove(selected ? Vector3.up * (MoveLocalY + height) : Vector3.zero, SmoothTime);
        // Tweens sizeDelta through a getter and setter so only x moves toward width or twice
        // width, keeping the y read when the call starts.
        DOTween.To(() => m_rectTran.sizeDelta,
            (x) => m_rectTran.sizeDelta = x,
            new Vector2(selected ? width * 2 : width, m_rectTran.sizeDelta.y),
            SmoothTime);
    }
    /// <summary>
    /// 设置文本
    /// </summary>
    public void SetText()
    {
        // Also serves as the RefreshLocalText listener; unselected buttons get an empty title,
        // selected ones look up m_Id in the language table.
        CommonFunction.SetTxt(txtTitle, selected ? BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(m_Id) : string.Empty);
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    private void OnClick()
    {
        if (IsLock)
        {
            imgIcon.transform.DOShakePosition(0.5f, new Vector3(5, 5, 0), 10);
            // Locked clicks stop here and never reach the callback.
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(Data.LockTip);
            return;
        }
        if(m_cb != null)
        {
            m_cb(m_param);
        }

    }
    /// <summary>
    /// 刷新红点
    /// </summary>
    /// <param name="str"></param>
    private void RefreshRedDot(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            imgRedDot.gameObject.SetActive(true);
            txtRedDot.text = str;
            return;

        }
        imgRedDot.gameObject.SetActive(false);
    }

    private void PlayRedDotAni(bool value)
    {
        if (value)
        {
            if (tweener == null)
            {
                target = imgRedDot.transform as RectTransform;
                // Created once on first show, it bobs the badge toward anchored position (0, 10)
                // over one second with endless yoyo loops; hiding only pauses it, so a later show
                // resumes the same tween.
                tweener = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0, 10), 1)
                    .SetLoops(-1, LoopType.Yoyo);
                return;
            }
            if (!tweener.IsPlaying())
            {
                tweener.Play();
                return;
            }
        }
        else
        {
            if (tweener != null)
            {
                tweener.Pause();
            }
        }

    }

    private void OnDestroy()
    {
        // A null Data means Init never ran, so no listeners were added.
        if (Data == null) { return; }

        if (!string.IsNullOrEmpty(m_strRedDot)) {
            Messenger<string>.RemoveListener(m_strRedDot, RefreshRedDot);
        }
        Messenger.RemoveListener("RefreshLocalText", SetText);
        Messenger<string>.RemoveListener("UnlockScrollButton", RefreshUnlock);
    }
    /// <summary>
    /// 刷新解锁
    /// </summary>
    /// <param name="key"></param>
    private void RefreshUnlock(string key)
    {
        // Matches the key case-insensitively and re-reads IsLock from Data, so the button unlocks
        // only if its item data now says unlocked.
        if (Data != null && !string.IsNullOrEmpty(Data.ParamKey) && key != null && Data.ParamKey.ToLower() == key.ToLower())
        {
            IsLock = Data.IsLock;
            // Once unlocked, the selected icon is shown rather than the normal one.
            imgIcon.sprite = IsLock ? ScrollPanel.instance.imgLock : Data.IconSelected;

            if (!string.IsNullOrEmpty(Data.ParamKey) && !IsLock)
            {
                // Subscribes the red-dot message that Init skipped while locked; OnDestroy later
                // removes it through m_strRedDot.
                m_strRedDot = MessengerEvent.RefreshRedDot(Data.ParamKey);
                Messenger<string>.AddListener(m_strRedDot, RefreshRedDot);
            }

            if (!IsLock && m_lockMask)
            {
                // Removes the mask Init attached to the window object.
                Destroy(m_lockMask);
            }
        }
    }
}

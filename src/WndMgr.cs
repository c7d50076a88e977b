/*
 * Base framework for UI windows. BaseWnd sets the open, close and destroy contract.
 * BaseWndSingleton gives each window type T1 one lazily created instance that holds its GameObject
 * and its BaseMono. OnInit must set wnd before OnOpen, which otherwise only logs a warning. OnOpen
 * shows the window and adds listeners once, and OnClose removes them. WndMgr.Register initialises
 * a window and adds it to a global list, and Release calls OnDestroy on each and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class BaseMono : MonoBehaviour
{
    public bool isScaleOpen;
    void OnEnable()
    {
        
    }
    void OnDisable()
    {
       
    }
    public virtual void OpenAsMdiWnd()
    {
        gameObject.SetActive(true);
    }
    public virtual void OnMdiSelected(bool value)
    {
    }
}
public abstract class BaseWndItem<T> where T : MonoBehaviour
{
    public GameObject baseWnd;

    public T mono;
    public BaseWndItem(T _mono)
    {
        if (_mono == null)
        {
            Debug.LogError(typeof(T)+ "Instance failure");
            return;
        }
        mono = _mono;
        baseWnd = _mono.gameObject;
    }
}
public abstract class BaseWndSingleton<T1, T2> : BaseWnd where T2 : BaseMono
{
    public bool isAddUiStack = true;
    private static T1 instance = default(T1);
    /// <summary>
    /// Created through Activator.CreateInstance&lt;T1&gt;(), so T1 needs a public parameterless
    /// constructor; the protected setter lets a subclass replace it.
    /// </summary>
    public static T1 Instance
    {
        get
        {
            if (instance == null)
            {
                instance = System.Activator.CreateInstance<T1>();
            }
            return instance;
        }
        protected set
        {
            instance = value;
        }
    }
    public T2 mono;
    public bool isOpen;
    /// <summary>
    /// Reads wnd directly, so it needs OnInit to have run first.
    /// </summary>
    public bool IsShow => wnd.activeSelf;
    protected bool hasListener = false;
    public override void OnOpen() {
        if (wnd != null)
        {
            if (!isOpen)
            {
                wnd.gameObject.SetActive(true);
                if (!hasListener)
                {
                    AddListener();
                    hasListener = true;
                }
                // The pop-in runs when mono.isScaleOpen is set and the tutorial window is not
                // open: scale starts at 0.95 and tweens to 1 over 0.5 s with an elastic ease.
                if (mono.isScaleOpen&&!BaseWndSingleton<WndToutorial, WndToutorialMono>.instance.isOpen)
                {
                    wnd.transform.localScale = Vector3.one * 0.95f;
                    wnd.transform.DOScale(1, 0.5f).SetEase(DG.Tweening.Ease.OutElastic);
                }
            }
            // Calling OnOpen again while open neither adds listeners again nor replays the tween.
            isOpen = true;
          
        }
        else
        {
            Debug.LogWarning("未初始化" + instance.GetType());
        }
    }
    /// <summary>
    /// Mid open and close only toggle visibility and isOpen, leaving listeners as they are.
    /// </summary>
    public override void OnMidOpen()
    {
        if (wnd != null)
        {
            wnd.gameObject.SetActive(true);
            isOpen = true;
        }
        else
        {
            Debug.LogWarning("未初始化" + instance.GetType());
        }
    }
    public override void OnClose() {
        if (wnd != null)
        {
            if (hasListener)
            {
                RemoveListener();
                hasListener = false;
            }
            wnd.gameObject.SetActive(false);
            isOpen = false;
        }
    }
    public override void OnMidClose()
    {
        if (wnd != null)
        {
            wnd.gameObject.SetActive(false);
            isOpen = false;
        }
    }
    public virtual void OnInit(T2 _T2)
    {
        mono = _T2;
        wnd = _T2.gameObject;
        isOpen = false;
    }
    /// <summary>
    /// Only removes listeners; the window's visibility is left unchanged.
    /// </summary>
    public override void OnDestroy()
    {
        if (hasListener)
        {
            RemoveListener();
            hasListener = false;
        }
    }
    protected virtual void AddListener() { }
    protected virtual void RemoveListener() { }
}
public abstract class BaseWnd
{
    public GameObject wnd;
    public abstract void OnOpen();
    public abstract void OnClose();
    public abstract void OnMidOpen();
    public abstract void OnMidClose();
    public abstract void OnDestroy();

}
public static class WndMgr
{
    /// <summary>
    /// An extension for windows whose mono type is BaseMono; it initialises the window and records
    /// it for Release.
    /// </summary>
    public static void Register<T>(this BaseWndSingleton<T, BaseMono> wnd, BaseMono mono)
    {
        wnd.OnInit(mono);
        wnds.Add(wnd);
    }
    /// <summary>
    /// Calls OnDestroy on every registered window, then empties the list, so windows must be
    /// registered again before a later Release reaches them.
    /// </summary>
    public static void Release()
    {
        foreach (BaseWnd wnd in wnds)
        {
            wnd.OnDestroy();
        }
        wnds.Clear();
    }
    public static List<BaseWnd> wnds = new List<BaseWnd>();
}

/*
 * Extension helpers for Unity components and UI. They cover chainable transform setters that
 * return the same component, wrappers for visibility, enable state, colour, text and sprites,
 * click registration through ClickEventListener, layout rebuilds, camera size adaptation and
 * get-or-add component lookup. Most methods return without effect when the target is null, so
 * callers can use them on optional references. Sprite lookups go through SpriteLoader, which
 * caches atlases by pack name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Globalization;
using TMPro;
using TimerSystem;
public static class Extensions
{
    #region 通用

    /// <summary>
    /// The same component is returned so calls can be chained, e.g.
    /// x.SetLocalPosition(p).SetLocalScale(s).
    /// </summary>
    public static T SetLocalPosition<T>(this T selfBehaviour, Vector3 position) where T : Component
    {
        selfBehaviour.transform.localPosition = position;
        return selfBehaviour;
    }
    public static T SetLocalScale<T>(this T selfBehaviour, Vector3 scale) where T : Component
    {
        selfBehaviour.transform.localScale = scale;
        return selfBehaviour;
    }
    public static T SetLocalEulerAngles<T>(this T selfBehaviour, Vector3 angles) where T : Component
    {
        selfBehaviour.transform.localEulerAngles = angles;
        return selfBehaviour;
    }
    public static T SetLocalRotation<T>(this T selfBehaviour, Quaternion rotation) where T : Component
    {
        selfBehaviour.transform.localRotation = rotation;
        return selfBehaviour;
    }
    public static T SetParent<T>(this T selfBehaviour, Transform p, bool worldPositionStays = true) where T : Component
    {
        selfBehaviour.transform.SetParent(p, worldPositionStays);
        return selfBehaviour;
    }


    #endregion

    #region 设置点击响应

    public static void SetClickEvent<T>(this T selfBehaviour, Action<object> _event, object _param = null) where T : Component
    {
        if (selfBehaviour == null)
            return;
        
        // Forwards to the GameObject overload, which registers the handler on that object's
        // ClickEventListener.
        SetClickEvent(selfBehaviour.gameObject, _event, _param);
    }

    public static void SetClickEvent<T>(this T selfBehaviour, Action _event) where T : Component
    {
        if (selfBehaviour == null)
            return;

        SetClickEvent(selfBehaviour.gameObject, _event);
    }

    #endregion

    #region 强制推送某个GameObject某一个通知事件

    public static void ExecuteHandler<T>(this GameObject selfBehaviour, ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
    {
        if (selfBehaviour == null)
            return;

        // Sends the event straight to this object's handlers with a fresh PointerEventData on the
        // current EventSystem, so no real pointer input is needed.
        ExecuteEvents.Execute<T>(selfBehaviour, new PointerEventData(EventSystem.current), functor);
    }

    #endregion

    #region 引用于uFrame项目的Extensions.cs

    public static void SetVisible(this Transform transform, bool _active)
    {
        if (transform != null)
        {
            transform.gameObject.SetActive(_active);
        }
    }

    //强制更新某个UI的布局信息
    public static void ForceRebuildLayout(this Transform transform)
    {
        // The 'as' cast gives null for a plain Transform; only RectTransforms take part in layout.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }
    public static void ForceRebuildLayout(this Component component, bool parent = false)
    {
        if (component == null)
            return;
        if (parent)
        {
            // With parent set, the parent is rebuilt instead, for layouts whose size depends on
            // this child.
            LayoutRebuilder.ForceRebuildLayoutImmediate(component.transform.parent as RectTransform);

        }
        else
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(component.transform as RectTransform);
        }
    }

    public static void SetSprite(this Image component, string _pack, string _name)
    {
        if (component == null)
            return;

        // A null or empty name clears the sprite without touching any atlas.
        if (string.IsNullOrEmpty(_name))
        {
            component.sprite = null;
        }
        else
        {
            component.sprite = SpriteLoader.Load(_pack, _name);
        }
        
        // The Image is disabled whenever no sprite results, e.g. for an unknown pack or name, so
        // it hides instead of drawing a plain coloured rectangle.
        component.enabled = component.sprite != null;
    }

    public static void SetSprite(this Image component, Sprite sprite)
    {
        if (component == null)
            return;

        component.sprite = sprite;
        component.enabled = component.sprite != null;
    }

    public static void SetTxt(this Text component, string _str, params object[] _args)
    {
        if (component == null)
            return;

        // string.Format is always applied, so literal braces in _str must be written as {{ and }}
        // even when no arguments are passed.
        component.text = string.Format(_str, _args);
    }

    public static void SetTxt(this TextMeshProUGUI component, string _str, params object[] _args)
    {
        if (component == null)
            return;

        component.text = string.Format(_str, _args);
    }

    public static void SetClickEvent(this GameObject go, Action<object> _event, object _param = null)
    {
        if (go == null)
            return;

        ClickEventListener.Get(go).RegistOnClick(_event, _param);
    }

    public static void SetClickEvent(this GameObject go, Action _event)
    {
        if (go == null)
            return;

        ClickEventListener.Get(go).RegistOnClick(_event);
    }

    public static void SetVisible(this GameObject go, bool _active)
    {
        if(go != null)
        {
            go.SetActive(_active);
        }
    }

    public static void SetVisible(this MonoBehaviour behaviour, bool _active)
    {
        if (behaviour != null)
        {
            behaviour.gameObject.SetVisible(_active);
        }
    }

    public static void SetEnable(this Behaviour behaviour, bool value)
    {
        if (behaviour != null)
        {
            behaviour.enabled = value;
        }
    }

    public static void SetColor(this MaskableGraphic graphic, Color color)
    {
        if (graphic != null)
        {
            graphic.color = color;
        }
    }

    public static void SetColor(this MaskableGraphic graphic, string hex)
    {
        if (graphic != null)
        {
            // hex must be RRGGBB or RRGGBBAA with no leading '#'. For example, "FF8000" gives
            // r=255, g=128, b=0 and alpha 255, and a string shorter than six characters makes
            // Substring throw.
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = hex.Length > 6 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)0xff;
            // Each byte is divided by 255 to map it into Unity's 0..1 colour range, e.g. 128
            // becomes about 0.502.
            graphic.color = new Color(r / (float)0xff, g / (float)0xff, b / (float)0xff, a / (float)0xff);
        }
    }

    public static void AdaptOrthographicSize(this Camera camera)
    {
        float size = camera.orthographicSize;
        if (!UIAdapt.isPad())   //判断是否是pad分辨率, 否就放大指定的倍数
        {
            // Multiplies by 0.5625 × height / width. A 1080×1920 screen gives a factor of 1.0,
            // while 1080×2340 gives 1.21875, so taller screens get a larger orthographic size.
            size = size * (0.5625f / Screen.width * Screen.height);    //兼容全面屏
        }
        camera.orthographicSize = size;
    }

    /// <summary>
    /// 查找或创建组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <returns></returns>
    public static T FindComponent<T>(this GameObject target) where T : Behaviour
    {
        if (target == null)
            return null;

        // An existing T is returned if present; otherwise one is added, so repeated calls do not
        // stack duplicates.
        var comp = target.GetComponent<T>();
        if (comp == null)
            comp = target.AddComponent<T>();

        return comp;
    }

    /// <summary>
    /// 查找或创建组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <returns></returns>
    public static T FindComponent<T>(this Component target) where T : Behaviour
    {
        if (target == null)
            return null;

        var comp = target.GetComponent<T>();
        if (comp == null)
            comp = target.gameObject.AddComponent<T>();

        return comp;
    }

    #endregion
}

/*
 * Serialized settings for one scrollable panel entry, plus an optional bound ScrollRepeater whose
 * scroll position can be reset. The lock state and the lock tip both depend on whether WndMono is
 * a WndAdShopMono.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
[Serializable]
public class ScrollPanelItem
{
    public int order;
    public int TitleId;
    public Sprite IconNormal;
    public Sprite IconSelected;
    public BaseMono WndMono;
    public Color colorRedDot;
    public string ParamKey;
    public ScrollRepeater Repeater { get;private set;}
    public void BindScrollRepeater(ScrollRepeater repeater)
    {
        this.Repeater = repeater; 
    }

    public void ResetScrollPos()
    {
        if (Repeater && Repeater.Emitter)
        {
            // Normalized 0 horizontal is the left edge and 1 vertical is the top.
            Repeater.Emitter.horizontalNormalizedPosition = 0;
            Repeater.Emitter.verticalNormalizedPosition = 1;
        }
    }
    
    /// <summary>
    /// Always 0; used only as the argument for text 2173.
    /// </summary>
    public int OpenLevel => 0;
    
    public bool IsLock => FuncIsLock();
    
    private bool FuncIsLock()
    {
        // Only the shop window entry can be locked, and only until PlayerData reports the shop
        // unlocked.
        return WndMono is WndAdShopMono && !BasePrefData<PlayerData>.Instance.IsShopUnLock;
    }

    public string LockTip
    {
        get
        {
            if (WndMono is WndAdShopMono)
            {
                return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2321, 3);
            }
            return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2173, OpenLevel);//等级开启
        }
    }
}

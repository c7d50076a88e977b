/*
 * Drives one treasure-chest card made of an open button costing diamonds or a key, an ad-open
 * button, a free-open count and a cooldown overlay. A SetData overload stores the language ids and
 * the cooldown, then RefreshLocalText formats the title, description and countdown; later cooldown
 * and free-count changes go through RefreshState. Click handlers arrive through the OpenEvent and
 * AdOpenEvent setters. When SetKeyData has supplied a check function, RefreshKeyState shows a cost
 * of one key if the check passes and the Diamond price if it fails.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.UI;
public class WndItemTreasureChest : MonoBehaviour
{
    #region --------------------UI
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public TextMeshProUGUI txtGet;
    public TextMeshProUGUI txtResidual;
    [Space]
    public GameObject goBtnOpen;
    public TextMeshProUGUI txtOpen;
    public Image imgCost;
    public TextMeshProUGUI txtCost;
    // ------广告免费开
    [Space]
    public GameObject goBtnAdOpen;
    public TextMeshProUGUI txtAdOpen;
    public GameObject goTipFree;
    public TextMeshProUGUI txtTipFree;
    //-------------倒计时
    [Space]
    public GameObject goCountDownMask;
    public TextMeshProUGUI txtCountDown;
    [Space]
    /// <summary>
    /// 图表下，动态显示
    /// </summary>
    public TextMeshProUGUI txtGuarant;
    #endregion
    #region ---------------------------属性
    public int Diamond
    {
        get;
        private set;
    }
    /// <summary>
    /// Write-only: assigning passes the action straight to the button's click event; the same holds
    /// for AdOpenEvent below.
    /// </summary>
    public System.Action OpenEvent
    {
        set
        {
            goBtnOpen.SetClickEvent(value);
        }
    }
    public System.Action AdOpenEvent
    {
        set
        {
            goBtnAdOpen.SetClickEvent(value);
        }
    }
    #endregion
    #region ---------------------------内部
    /// <summary>
    /// Default language ids for the ad-open and open button labels.
    /// </summary>
    int langAdOpen = 2010;
    int langOpen = 2012;
    string iconKey;
    /// <summary>
    /// Set by SetKeyData; while it is null, RefreshKeyState leaves the cost display unchanged.
    /// </summary>
    Func<bool> FuncCheckKey;

    int langTitle;
    int langDesc;
    int langCountDown;
    int countDown;
    int langFree;
    bool isGray;

    List<Transform> lstIgnore;
    List<Image> lstImage;
    #endregion
    public void RefreshLocalText()
    {
        CommonFunction.SetTxt(txtTitle, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langTitle));
        // Only the overload with a description sets langDesc above zero. That layout formats the
        // countdown as a time string, while the other layout passes the raw seconds.
        if (langDesc > 0)
        {
            CommonFunction.SetTxt(txtDesc, CommonFunction.ClearSpace(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langDesc)));
            CommonFunction.SetTxt(txtCountDown, CommonFunction.ClearSpace(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langCountDown, CommonFunction.ParseSecondsToString(countDown))));
        }
        else
        {
            CommonFunction.SetTxt(txtCountDown, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langCountDown, countDown));
        }
        CommonFunction.SetTxt(txtAdOpen, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langAdOpen));
        CommonFunction.SetTxt(txtOpen, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langOpen));
    }
    //奖励，标题，数量
    public void SetData(int title, int get, int cooldownTip, int cooldownSec, int freeTip, int freeCount)
    {
        // Stores the reward amount in Diamond; this overload sets no description, so langDesc
        // keeps its previous value, which is 0 unless the other overload has run.
        Diamond = get;
        CommonFunction.SetTxt(txtGet, get.ToString());
        goCountDownMask.SetVisible(cooldownSec > 0);
        SetGray(goCountDownMask, cooldownSec > 0);
        CommonFunction.SetTxt(txtResidual, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(freeTip, freeCount));
        langTitle = title;
        langCountDown = cooldownTip;
        countDown = cooldownSec;
        langFree = freeTip;
        RefreshLocalText();
    }
    // 与上不同，添加了描述栏
    public void SetData(int title, int desc, int cost, int cooldownTip, int cooldownSec, int freeTip, int freeCount)
    {
        Diamond = cost;
        langDesc = desc;
        goCountDownMask.SetVisible(cooldownSec > 0);
        SetGray(goCountDownMask, cooldownSec > 0);
        CommonFunction.SetTxt(txtResidual, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(freeTip, freeCount));
        goTipFree.SetVisible(freeCount > 0);
        CommonFunction.SetTxt(txtTipFree, freeCount.ToString());
        // A cost of 0 leaves txtCost unchanged, though RefreshKeyState at the end rewrites it
        // whenever a key check is set.
        if (cost > 0)
        {
            CommonFunction.SetTxt(txtCost, cost.ToString());
        }

        langTitle = title;
        langCountDown = cooldownTip;
        countDown = cooldownSec;
        langFree = freeTip;
        RefreshLocalText();
        // Runs last so that the key or diamond cost overrides the cost text set above; it acts
        // only if SetKeyData was called before SetData.
        RefreshKeyState();
    }
    // 获取key并检查数量
    public void SetKeyData(string keyName, Func<bool> func)
    {
        iconKey = keyName;
        FuncCheckKey = func;
    }
    public void RefreshState(int cooldownSec, int freeCount)
    {
        goCountDownMask.SetVisible(cooldownSec > 0);
        // Example: 90 seconds fills the cooldown text through ParseSecondsToString, while 0 hides
        // the mask and clears the text.
        CommonFunction.SetTxt(txtCountDown,
            cooldownSec > 0 ? CommonFunction.ClearSpace(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langCountDown, CommonFunction.ParseSecondsToString(cooldownSec))) : string.Empty);
        SetGray(goCountDownMask, cooldownSec > 0);
        CommonFunction.SetTxt(txtResidual, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(langFree, freeCount));
        // goTipFree is checked here because the first SetData overload never touches it.
        if (goTipFree)
        {
            goTipFree.SetVisible(freeCount > 0);
            CommonFunction.SetTxt(txtTipFree, freeCount.ToString());
        }
    }
    /// <summary>
    /// 检查钥匙
    /// 看广告成功之后，要主动调用此方法
    /// </summary>
    public void RefreshKeyState()
    {
        if (null != FuncCheckKey)
        {
            RefreshKeyState(FuncCheckKey());
        }
    }
    void RefreshKeyState(bool haveKey)
    {
        if (haveKey)
        {
            CommonFunction.SetSprite(imgCost, iconKey);
            CommonFunction.SetTxt(txtCost, "1");
        }
        else
        {
            CommonFunction.SetSprite(imgCost, "Icon_Diamond");
            CommonFunction.SetTxt(txtCost, Diamond.ToString());
        }
    }
    /// <summary>
    /// 刷新进度描述
    /// 需手动调用
    /// </summary>
    public void RefreshGuarantState(int lang, params object[] _arg)
    {
        // Passes the extra arguments to the language entry as format arguments, then runs the
        // result through ClearSpace.
        CommonFunction.SetTxt(txtGuarant, CommonFunction.ClearSpace(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(lang, _arg)));
    }
    void SetGray(GameObject ignore, bool enable)
    {
        // Without a mask there is nothing to exclude, so graying is skipped.
        if (goCountDownMask == null)
        {
            return;
        }

        // Graying applies only when at least one of the two open buttons is unassigned; with both
        // assigned the card never turns gray.
        if (goBtnAdOpen != null && goBtnOpen != null)
        {
            return;
        }

        // 尽量找出需要处理的Image
        // find ignore
        if (null == lstIgnore)
        {
            // Cached on the first call from whichever ignore object is passed then, so later calls
            // with a different ignore object still use this list.
            lstIgnore = new List<Transform>(ignore.GetComponentsInChildren<Transform>());
        }

        // find all Image
        if (null == lstImage)
        {
            lstImage = new List<Image>();
            // Also cached once; GetComponentsInChildren without includeInactive skips images on
            // objects that are inactive at that moment.
            Image[] imageArray = GetComponentsInChildren<Image>();
            foreach (Image img in imageArray)
            {
                if (!lstIgnore.Contains(img.transform))
                {
                    lstImage.Add(img);
                }
            }
        }

        // set
        if (isGray != enable)
        {
            isGray = enable;
            foreach (Image uiImg in lstImage)
            {
                // Each image gets a grayscale UIEffect at full factor while gray and zero
                // otherwise, and it stops receiving raycasts while gray so it cannot be clicked.
                UIEffect uiEffect = uiImg.FindComponent<UIEffect>();
                uiEffect.effectMode = EffectMode.Grayscale;
                uiEffect.effectFactor = enable ? 1f : 0f;
                uiImg.raycastTarget = !enable;
            }
        }
    }
}

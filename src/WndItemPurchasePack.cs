/*
 * Shows a purchasable pack card whose bought state is a PrefValue<bool> keyed by the product id.
 * SetData hides the card if it is already bought; otherwise it stores the product and the callback
 * and shows a placeholder price in yuan until the IAP manager supplies the store price.
 * SetValidDate needs SetData to run first. On its first call it stores an expiry time under the
 * product id plus "Date". After that, Update checks once a second against the network timestamp
 * and either shows the remaining time or hides the card and rebuilds the parent layout when it
 * expires.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class WndItemPurchasePack : MonoBehaviour
{
    /// <summary>
    /// 是否已购买
    /// </summary>
    public PrefValue<bool> Purchased { get; private set; } = null;
    #region ---------------------- UI
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public TextMeshProUGUI[] txtNum; // 类型按顺序
    public TextMeshProUGUI txtCost;
    [Space]
    public GameObject goCountdown;
    public TextMeshProUGUI txtCountdown;
    #endregion
    void Awake()
    {
        // 购买按钮
        CommonFunction.SetButtonClick(gameObject, PurchaseOnClick);
    }
    void PurchaseOnClick(object obj)
    {
        UnityIAPManeger.instance.BuyProduct(productId, () =>
        {
            // The flag is stored before hiding the card, so SetData on a later load finds the
            // product bought and hides the card at once.
            Purchased.Value = true;
            gameObject.SetActive(false);
            onPurchased?.Invoke();
        });
    }
    #region ========================内部
    string productId;
    PrefValue<long> ValidDate;
    Action onPurchased;
    #endregion

    #region 数据
    /// <summary>
    /// 设置商品数据
    /// </summary>
    public void SetData(string product, int cash, Action payCallback)
    {
        Purchased = new PrefValue<bool>(product);
        if (Purchased.Value)
        {
            gameObject.SetActive(false);
            return;
        }

        productId = product;
        onPurchased = payCallback;

        goCountdown.SetActive(false);

        CommonFunction.SetTxt(txtCost, "￥" + cash.ToString());
        if (UnityIAPManeger.initializationComplete)
        {
            RefreshCashText();
        }
        else
        {
            UnityIAPManeger.instance.OnInitializedCallback += RefreshCashText;
        }
    }
    /// <summary>
    /// 设置赠品数量
    /// </summary>
    public void SetRewardNumTxt(params string[] str)
    {
        // Fills txtNum in order; passing more strings than there are text slots throws
        // IndexOutOfRangeException.
        for (int i = 0; i < str.Length; i++)
        {
            CommonFunction.SetTxt(txtNum[i], str[i]);
        }
    }
    public void SetValidDate(int hour)
    {
        if (Purchased.Value)
        {
            return;
        }
        bool flag = true;
        ValidDate = new PrefValue<long>(productId + "Date");
        long curTime = CommonFunction.GetLongTime(DateTime.Now);
        // A value of zero means no expiry was stored yet, so the window starts now; for example,
        // hour 24 sets the expiry 86400 seconds after the current local time.
        if (ValidDate.Value == 0)
        {
            ValidDate.Value = curTime + 3600 * hour;
        }
        else if (ValidDate.Value - curTime <= 0)
        {
            flag = false;
        }
        goCountdown.SetActive(flag);
        if (!flag)
        {
            gameObject.SetActive(false);
            transform.parent.ForceRebuildLayout();
        }
    }
    public void RefreshLocalText(int title, int desc)
    {
        CommonFunction.SetTxt(txtTitle, title);
        CommonFunction.SetTxt(txtDesc, desc);

    }
    /// <summary>
    /// 刷新价格
    /// </summary>
    public void RefreshCashText()
    {
        CommonFunction.SetTxt(txtCost, UnityIAPManeger.instance.GetPriceString(productId, 1));
    }
    #endregion
    #region 刷新
    float tick;
    private void Update()
    {
        // ValidDate is set only by SetValidDate, so cards without a time limit skip the countdown
        // entirely.
        if (null == ValidDate)
        {
            return;
        }
        // 每秒刷新
        tick += Time.deltaTime;
        if (tick < 1)
        {
            return;
        }
        tick = 0;
        SingletonManager.Ins.OnGetNetWebTimeStamp(dt =>
        {
            long difference = ValidDate.Value - dt;
            if (difference <= 0)
            {
                gameObject.SetActive(false);
                transform.parent.ForceRebuildLayout();
            }
            else
            {
                CommonFunction.SetTxt(txtCountdown, CommonFunction.ParseSecondsToString((int)difference));
            }
        }, false);
    }
    #endregion

}

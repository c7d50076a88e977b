/*
 * Shows a subscription card whose bought flag is a PrefValue<bool> keyed by the product id.
 * SetData stores the product and the callback. If the product is already bought, it refreshes the
 * button and invokes the callback right away. Otherwise it registers a purchase callback with the
 * IAP manager, shows the cost, and swaps in the store price once the manager is initialized.
 * Clicking does nothing once the product is bought.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemSubscription : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtCost;
    public TextMeshProUGUI txtPurchased;

    string productId;
    PrefValue<bool> Purchased;
    Action onPurchased;

    private void Awake()
    {
        gameObject.SetClickEvent(PurchaseOnClick);
    }

    void PurchaseOnClick(object obj)
    {
        if (Purchased.Value)
        {
            return;
        }

        UnityIAPManeger.instance.BuyProduct(productId, () =>
        {
            CommonFunction.CurrencyAnimStart = Vector3.zero;
            Purchased.Value = true;
            OnPurchased();
        });
    }

    void OnPurchased()
    {
        RefreshButtonStatus();
        onPurchased?.Invoke();
    }

    public void SetData(string product, int cash, Action payCallback)
    {
        productId = product;
        onPurchased = payCallback;

        Purchased = new PrefValue<bool>(product);

        if (Purchased.Value)
        {
            OnPurchased();
            return;
        }

        // This per-product callback sets the flag and runs OnPurchased, so a completion the IAP
        // manager reports through this path updates the card in the same way the click path does.
        UnityIAPManeger.instance.SetPurchaseCallback(product, () =>
        {
            Purchased.Value = true;
            OnPurchased();
        });

        RefreshButtonStatus();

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

    public void RefreshButtonStatus()
    {
        // When bought, the price is hidden and text entry 1009 is shown in its place.
        if(Purchased.Value)
        {
            txtCost.enabled = false;
            txtPurchased.enabled = true;
            CommonFunction.SetTxt(txtPurchased, 1009);
        }
        else
        {
            txtCost.enabled = true;
            txtPurchased.enabled = false;
        }
    }

    public void RefreshLocalText(int title)
    {
        RefreshButtonStatus();
        CommonFunction.SetTxt(txtTitle, title);
    }
    public void RefreshCashText()
    {
        CommonFunction.SetTxt(txtCost, UnityIAPManeger.instance.GetPriceString(productId, 1));
    }
}

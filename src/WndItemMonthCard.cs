/*
 * One purchasable card bought through the IAP manager. Its bought state is a PlayerPrefs bool
 * keyed by the product id. Either the click's purchase callback or a callback registered with the
 * manager in SetData sets it. The price label starts as a ￥ figure and switches to the store's
 * price string once IAP is initialized. SetData must run before RefreshButtonStatus or
 * RefreshLocalText, since it creates that flag.
 */
using TMPro;
using UnityEngine;

public class WndItemMonthCard : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtPurchaseDiamond;
    public TextMeshProUGUI txtPurchaseNum;
    public TextMeshProUGUI txtDailyDiamond;
    public TextMeshProUGUI txtDailyNum;
    public TextMeshProUGUI txtCost;

    public GameObject goRemaining;
    public TextMeshProUGUI txtRemaining;

    private string productId;
    private System.Action onPurchased;

    private PrefValue<bool> Purchased;

    private void Awake()
    {
        gameObject.SetClickEvent(PurchaseOnClick);
    }

    private void PurchaseOnClick(object obj)
    {
        UnityIAPManeger.instance.BuyProduct(productId, new Callback(
        () =>
        {
            CommonFunction.CurrencyAnimStart = Vector3.zero;

            // OnPurchased refreshes before the flag is set, so the second refresh below is the one
            // that sees the card as bought.
            OnPurchased();

            Purchased.Value = true;

            RefreshButtonStatus();
        }));
    }

    private void OnPurchased()
    {
        RefreshButtonStatus();

        onPurchased?.Invoke();
    }

    private bool IsSubscribed()
    {
        // This always returns true, so the stored flag alone decides SetData's branch.
        return true;
    }

    public void SetData(string product, int cash, System.Action payCallback)
    {
        productId = product;
        onPurchased = payCallback;

        Purchased = new PrefValue<bool>(product);

        if (Purchased.Value && IsSubscribed())
        {
            RefreshButtonStatus();
        }
        else
        {
            // If the card is not yet bought, a purchase the manager reports for this product also
            // sets the flag.
            UnityIAPManeger.instance.SetPurchaseCallback(product, new Callback(() => {

                Purchased.Value = true;
                RefreshButtonStatus();
            }));

            RefreshButtonStatus();
        }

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
        // This only ever hides goRemaining, for cards not yet bought; nothing here shows it.
        if(Purchased.Value == false)
        {
            goRemaining.SetActive(false);
        }
    }

    public void RefreshLocalText(int title, int purchased, int daily)
    {
        RefreshButtonStatus();

        CommonFunction.SetTxt(txtTitle, title);
        CommonFunction.SetTxt(txtPurchaseDiamond, 2259, purchased);
        CommonFunction.SetTxt(txtDailyDiamond, 2260, daily);
    }
    public void RefreshCashText()
    {
        CommonFunction.SetTxt(txtCost, UnityIAPManeger.instance.GetPriceString(productId));
    }
}

/*
 * A button that buys a diamond pack through the IAP manager. On success it credits the diamonds,
 * with the currency effect starting at the button.
 */
using TMPro;
using UnityEngine;

public class WndItemPurchaseDiamond : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtGet;
    public TextMeshProUGUI txtCost;
    public GameObject goBtn;

    private int getDiamond;
    private string productId;

    private void Awake()
    {
        goBtn.SetButtonClick(PurchaseOnClick);
    }

    private void PurchaseOnClick(object obj)
    {
        UnityIAPManeger.instance.BuyProduct(productId, new Callback(() => {

            WndNewMain.Instance.SetUIFXPos(this.transform.position);
            CommonFunction.ProcessingPlayerCT(getDiamond, true);
        }));
    }

    public void SetData(string product, int cash, int diamond)
    {
        productId = product;
        getDiamond = diamond;

        CommonFunction.SetTxt(txtGet, diamond.ToString());
        // This is a placeholder ￥ price until the IAP manager is initialized. RefreshCashText then
        // replaces it with the store's price string, either right away or from the initialization
        // callback.
        CommonFunction.SetTxt(txtCost, '￥' + cash.ToString());

        if (UnityIAPManeger.initializationComplete)
        {
            RefreshCashText();
        } 
        else
        {
            UnityIAPManeger.instance.OnInitializedCallback += RefreshCashText;
        }
    }
    

    public void RefreshLocalText(int langTitle)
    {
        CommonFunction.SetTxt(txtTitle, langTitle);
    }

    public void RefreshCashText()
    {
        CommonFunction.SetTxt(txtCost, UnityIAPManeger.instance.GetPriceString(productId));
    }
}

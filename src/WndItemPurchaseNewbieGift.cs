/*
 * Shows a newbie purchase offer that grants diamonds, gold and a reborn amount. SetData hides the
 * card when PlayerPrefs records a count of exactly 1 for the product. Otherwise it stores the
 * rewards and shows placeholder prices in yuan, with a crossed-out original at four times the cash
 * value. The store price strings replace these once the IAP manager is initialized. A successful
 * purchase grants the diamonds and gold, increments the product's PlayerPrefs count and hides the
 * card.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemPurchaseNewbieGift : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;
    public TextMeshProUGUI txtTip;
    public TextMeshProUGUI txtDiamond;
    public TextMeshProUGUI txtGold;
    public TextMeshProUGUI txtReborn;

    public GameObject goBtnPurchase;
    public TextMeshProUGUI txtCost;
    public TextMeshProUGUI txtOriginal;

    int getDiamond;
    int getGold;
    int getReborn;

    string productId;

    private void Awake()
    {
        CommonFunction.SetButtonClick(goBtnPurchase, PurchaseOnClick);

    }

    void PurchaseOnClick(object obj)
    {
        UnityIAPManeger.instance.BuyProduct(productId, () =>
        {
            CommonFunction.CurrencyAnimStart = Vector3.zero;
            CommonFunction.ProcessingPlayerCT(getDiamond, true);
            CommonFunction.ProcessingPlayerGold(getGold, true);
            // The count is keyed by product id; SetData compares it to 1, so after one purchase
            // later loads hide the card.
            PlayerPrefs.SetInt(productId, PlayerPrefs.GetInt(productId, 0) + 1);
            gameObject.SetActive(false);
        });
    }

    public void SetData(string product, int cash, int diamond, int gold, int reborn)
    {
        if (PlayerPrefs.GetInt(product, 0) == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        productId = product;
        getDiamond = diamond;
        getGold = gold;
        getReborn = reborn;

        RefreshLocalText();

        CommonFunction.SetTxt(txtDiamond, "x" + getDiamond.ToString());
        CommonFunction.SetTxt(txtGold, "x" + getGold.ToString());
        CommonFunction.SetTxt(txtReborn, "x" + getReborn.ToString());
        CommonFunction.SetTxt(txtCost, "￥" + cash.ToString());
        // Example: cash 6 shows ￥6 beside a red strikethrough ￥24.
        CommonFunction.SetTxt(txtOriginal, string.Format("<s color=@FF0000>{0}</s>", "￥" + (cash * 4).ToString()));

        if (UnityIAPManeger.initializationComplete)
        {
            RefreshCashText();
        }
        else
        {
            // While initialization is pending, RefreshCashText is subscribed so it runs when
            // initialization completes.
            UnityIAPManeger.instance.OnInitializedCallback += RefreshCashText;
        }
    }
    public void RefreshLocalText()
    {
        CommonFunction.SetTxt(txtTitle, 2139);
        CommonFunction.SetTxt(txtDesc, 2140, getDiamond, getGold, getReborn);
        CommonFunction.SetTxt(txtTip, 2165);
    }
    public void RefreshCashText()
    {
        CommonFunction.SetTxt(txtCost, UnityIAPManeger.instance.GetPriceString(productId, 1));
        CommonFunction.SetTxt(txtOriginal, string.Format("<s color=@FF0000>{0}</s>", UnityIAPManeger.instance.GetPriceString(productId, 4)));
    }
}

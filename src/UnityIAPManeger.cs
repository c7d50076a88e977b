/*
 * Holds one static instance for in-app purchases, with a static flag so purchasing setup runs only
 * once per process. A static helper maps an ISO 4217 currency code to a specific culture.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnityIAPManeger : MonoBehaviour
{
    public static UnityIAPManeger instance;
    public static bool initializationComplete = false;

    private static bool unityPurchasingInitialized = false;


    public Callback OnInitializedCallback;//初始化成功回調
    private Dictionary<string, Callback> payEventCallBack_Dict = new Dictionary<string, Callback>();

    private CultureInfo culture;

    void Awake()
    {
        // Only the first instance to wake claims the slot; later ones remain but never become
        // instance.
        if (instance == null)
        {
            instance = this;
            //Initizlize
            if (!UnityIAPManeger.unityPurchasingInitialized)
            {
                InitializePurchasing();
            }
        }
    }

    private void InitializePurchasing()
    {
        UnityIAPManeger.unityPurchasingInitialized = true;
    }
    #region  BuyProuct
    /// <summary>
    /// 購買產品并有回調
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="payCallback"></param>
    public void BuyProduct(string productID, Callback payCallback)
    {
    }
    //設置購買回調
    public bool SetPurchaseCallback(string productID, Callback payCallback)
    {
        return true;
    }
    #endregion

    /// <summary>
    /// 獲取當地貨幣格式指定產品的本地化價格
    /// </summary>
    /// <returns>本地化的價格 + 貨幣</returns>
    public string GetPriceString(string productID, decimal multiply = 1)
    {
        return string.Empty;
    }

    /// <summary>
    /// 根据ISO 4217货币代码获取文化信息，货币符号，和货币格式
    /// </summary>
    /// <param name="code">三字符的ISO 4217货币代码</param>
    public static CultureInfo GetCultureInfoFromISOCurrencyCode(string code)
    {
        // Specific cultures only, as neutral ones have no region; the first match wins, so a code
        // shared by several regions, such as EUR, returns whichever culture is enumerated first.
        var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
        foreach (var culture in cultures)
        {
            var ri = new RegionInfo(culture.LCID);
            if (ri.ISOCurrencySymbol == code)
            {
                return culture;
            }
        }
        // Null for a code no region uses, including a lowercase one, since the comparison is
        // case-sensitive.
        return null;
    }

}

/*
 * Renders one bag cell from a PlayerBag.Item by looking up its ItemData definition to show the
 * name, stack count, quality color, icon and attribute lines. SetEquipData reuses SetData and then
 * shows the use button in place of the disable button.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class WndItemBag : MonoBehaviour
{
    #region ----------------UI
    public Image imgQuality;
    public Image imgIcon;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtNum;
    [Space]
    public TextMeshProUGUI[] txtAttr;
    public GameObject btnUse;
    public TextMeshProUGUI txtUse;
    public GameObject btnDisable;
    public TextMeshProUGUI txtDisable;
    #endregion
    public PlayerBag.Item Data { get; private set; }

    /// <summary>
    /// 基础数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(PlayerBag.Item data)
    {
        Data = data;
        ItemData source = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id);
        // An Id with no definition hides the cell, but Data is still assigned.
        if (source == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            CommonFunction.SetTxt(txtName, source.Name_Local);
            // A count of 1 or less shows no text; a count of 3 shows "x3".
            CommonFunction.SetTxt(txtNum, data.Num > 1 ? "x" + data.Num : string.Empty);
            imgQuality.SetColor(CommonFunction.GetQualityColor(source.Quality));
            CommonFunction.SetSprite(imgIcon, source.IconName);
            
            BaseRefDataSingleton<RefRandomAttrList, RandomAttrData>.Instance.GetAttrStr(txtAttr, source.Attrs);
            // Weapons put their fixed attribute in the first text slot after the random
            // attributes. For example, 2 attributes and 4 slots place it in txtAttr[2]; when every
            // slot is already taken it is not shown.
            if(source.TypeString == ItemType.Weapon.ToString() && source.Attrs.Count < txtAttr.Length)
            {
                CommonFunction.SetTxt(txtAttr[source.Attrs.Count], 
                    BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2281, source.FixedAttr));
            }
        }
    }
    public void SetEquipData(PlayerBag.Item data)
    {
        SetData(data);
        btnUse.SetVisible(true);
        btnDisable.SetVisible(false);
        CommonFunction.SetTxt(txtUse, 2164);
    }
}

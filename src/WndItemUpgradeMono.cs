/*
 * Fills one side of the upgrade result panel: icon, quality colour, name, level and attribute
 * lines. The four variants take relic progress, a role at a given level and quality, a role's
 * improve view, or a bag item. Each one looks up the static entry by id before writing text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemUpgradeMono : MonoBehaviour
{
    public Image imgIcon;
    public Image imgQuality;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI[] txtAttr;

    public void SetData(PlayerRelic.Info info)
    {
        CommonFunction.SetSprite(imgIcon, "Attr_" + info.Id.ToString("D2"));
        imgQuality.SetColor(CommonFunction.GetQualityColor(info.Quality));
        var data = BaseRefDataSingleton<RefRelicList,RelicData>.Instance.Get(info.Id);
        CommonFunction.SetTxt(txtName, data.Name_Local);
        CommonFunction.SetTxt(txtLevel, $"Lv.{info.Level}"); 

        // Only the second attribute line gets the relic's value and the others are cleared, so a
        // one-entry array shows no value.
        for (int i = 0; i < txtAttr.Length; i++)
        {
            if (i == 1)
            {
                CommonFunction.SetTxt(txtAttr[1], 1300 + data.TypeInt, $"+{info.GetValue(data)}");
            }
            else
            {
                CommonFunction.SetTxt(txtAttr[i], string.Empty);
            }
        }
    }

    public void SetData(PlayerRole.Info info, int level, int quality)
    {
        imgQuality.SetColor(CommonFunction.GetQualityColor(quality));
        var data = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(info.Id);
        CommonFunction.SetSprite(imgIcon, data.Icon);
        CommonFunction.SetTxt(txtName, data.Name_Local);
        CommonFunction.SetTxt(txtLevel, $"Lv.{level}"); 

        var attrList = data.GetAttrs();
        // Attributes are scaled to the given level, then sorted by type and written across
        // txtAttr.
        attrList = PlayerRole.CalcAttrs(attrList, level, 1f, 1.2f);
        attrList.SortByType();
        BaseRefDataSingleton<RefRandomAttrList, RandomAttrData>.Instance.GetAttrStr(txtAttr, attrList);
    }

    public void SetImproveData(PlayerRole.Info info, int level, int quality)
    {
        imgQuality.SetColor(CommonFunction.GetQualityColor(quality));
        var data = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(info.Id);
        CommonFunction.SetSprite(imgIcon, data.Icon);
        CommonFunction.SetTxt(txtName, data.Name_Local);
        CommonFunction.SetTxt(txtLevel, $"Lv.{level}");
        // All lines are cleared first, then only txtAttr[1] gets the main attribute for this
        // quality, so txtAttr needs at least two entries.
        foreach (var item in txtAttr)
        {
            item.SetText(string.Empty);
        }
        var attr = data.GetMainAttr(quality);
        if (attr != null)
            CommonFunction.SetTxt(txtAttr[1], 1300+attr.Id, attr.Val);
    }

    public void SetData(PlayerBag.Item info)
    {
        ItemData data = BaseRefDataSingleton<RefItemList,ItemData>.Instance.Get(info.Id);
        CommonFunction.SetSprite(imgIcon, data.IconName);
        imgQuality.SetColor(CommonFunction.GetQualityColor(data.Quality));
        // For bag items the name goes into txtLevel and txtName is left empty.
        CommonFunction.SetTxt(txtLevel, data.Name_Local);
        CommonFunction.SetTxt(txtName, string.Empty);
        BaseRefDataSingleton<RefRandomAttrList, RandomAttrData>.Instance.GetAttrStr(txtAttr, data.Attrs);
    }
}

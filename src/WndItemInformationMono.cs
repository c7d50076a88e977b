/*
 * Fills one info row from an IIdleInfo. Currency and affect entries show their value with an icon,
 * a condition entry shows in red only while its check fails, and any other type hides the row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemInformationMono : MonoBehaviour
{
    public TextMeshProUGUI txtDesc;
    public Image imgIcon;
    private Color colorRed = new Color(0.9176471f, 0.3764706f, 0.4392157f, 1.0f);
    private Color colorNormal = new Color(0.2470588f, 0.3294118f, 0.3490196f, 1.0f);

    public void SetData(IIdleInfo data)
    {
        if (data is IdleCurrencyInfo)
        {
            var info = data as IdleCurrencyInfo;
            SetData(info.TypeLangId, info.Num, info.Goods);
        }
        else if (data is IdleAffectInfo)
        {
            var info = data as IdleAffectInfo;
            SetData(info.TypeLangId, info.Value, "goods_gold");
        }
        else if (data is IdleConditionInfo)
        {
            var info = data as IdleConditionInfo;
            if (!info.Check())
            {
                SetData(info.TypeLangId, info.Value, "goods_vip");
                txtDesc.color = colorRed;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetData(int langId, object value, string icon)
    {
        // The color is reset first because rows are reused; the condition branch sets red after
        // this call returns.
        txtDesc.color = colorNormal;
        CommonFunction.SetTxt(txtDesc, langId, value);
        CommonFunction.SetSprite(imgIcon, icon);
        gameObject.SetActive(true);

        // The object is activated just above, which a coroutine needs in order to start; the
        // layout rebuild waits for the end of the frame so the new text size is used.
        StartCoroutine(ForceRebuildLayout());
    }

    private System.Collections.IEnumerator ForceRebuildLayout()
    {
        yield return new WaitForEndOfFrame();
        gameObject.transform.ForceRebuildLayout();
    }
}

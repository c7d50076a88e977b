/*
 * Shows one buff card in the buff window and forwards a tap on it to WndAdBuffConfirmation.Choose.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WndItemBuffMono : MonoBehaviour
{
    public Image imgBg;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDesc;
    public Image imgQuality;
    public Image imgIcon;

    public GameObject goAd;
    public GameObject goMask;

    public AdsBuffData Data { get; private set; }


    /// <summary>
    /// The whole card is the click target, registered once on Awake.
    /// </summary>
    private void Awake()
    {
        gameObject.SetClickEvent(ItemOnClick);
    }

    public void SetData(AdsBuffData data)
    {
        Data = data;
        CommonFunction.SetSprite(imgIcon, Data.Icon);
        imgIcon.SetNativeSize();
        imgQuality.SetColor(CommonFunction.GetQualityColor(data.Quality));
        CommonFunction.SetTxt(txtDesc, Data.Desc_Local);
    }

    /// <summary>
    /// A visible mask blocks the choice even if a click gets through.
    /// </summary>
    private void ItemOnClick()
    {
        if (goMask.activeSelf)
        {
            return;
        }
        WndAdBuffConfirmation.Instance.Choose(Data);
    }

    /// <summary>
    /// Masking also turns off background raycasts so the card stops catching taps.
    /// </summary>
    public void SetDisable(bool value)
    {
        goMask.SetActive(value);
        imgBg.raycastTarget = !value;
    }
}

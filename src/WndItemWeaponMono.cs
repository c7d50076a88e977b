/*
 * Shows one weapon card. When tapped, it makes its weapon model the player's weapon, reports the
 * pick and closes WndAdConfirmation; cards showing the ad marker first require a reward video.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WndItemWeaponMono : MonoBehaviour
{
    public Image imgBg;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDesc;
    public Image imgQuality;
    public Image imgIcon;

    public GameObject goAd;
    public GameObject goMask;

    public AdsWeaponData Data { get; private set; }


    private void Awake()
    {
        gameObject.SetClickEvent(ItemOnClick);
    }

    public void SetData(AdsWeaponData data)
    {
        Data = data;
        CommonFunction.SetSprite(imgIcon, Data.Icon);
        // The description uses text 2281 filled with the weapon's hit count.
        CommonFunction.SetTxt(txtName, Data.Name_Local);
        CommonFunction.SetTxt(txtDesc, 2281, data.HitCount);
    }

    private void ItemOnClick()
    {
        if (goMask.activeSelf)
        {
            return;
        }

        // The ad marker is the only gate: free cards apply at once, marked ones only inside the
        // video callback.
        if (!goAd.activeSelf)
        {
            SingletonManager.Ins.MainPlayerWeapon = Data.Model;
            // Reporting comes before OnClose, which decrements the free-pick counter that
            // ReportChoose checks.
            WndAdConfirmation.Instance.ReportChoose(Data.ID);
            WndAdConfirmation.Instance.OnClose();
        }
        else
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Combat_Trial, new Callback(() =>
            {
                SingletonManager.Ins.MainPlayerWeapon = Data.Model;
                WndAdConfirmation.Instance.ReportChoose(Data.ID);
                WndAdConfirmation.Instance.OnClose();
            }));
        }
    }

    /// <summary>
    /// Same masking rule as buff cards: mask shown and background raycasts off.
    /// </summary>
    public void SetDisable(bool value)
    {
        goMask.SetActive(value);
        imgBg.raycastTarget = !value;
    }
}

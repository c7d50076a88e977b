/*
 * Holds the scene references for the settings window: close buttons, version text, music and sound
 * toggles, three language toggles with labels, a restore entry and the health-bar text toggle.
 * WndNewSetting reads all of these through its mono field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndNewSettingMono : BaseMono
{
    public GameObject objClose;
    public GameObject objCloseBg;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtVersion;
    [Space] public Toggle objToggleMusic;
    public TextMeshProUGUI txtMusic_Language;
    public TextMeshProUGUI txtMusicState_Language;

    public Toggle objToggleMusicBg;
    public TextMeshProUGUI txtMusicBg_Language;
    public TextMeshProUGUI txtMusicBgState_Language;
    [Space] public TextMeshProUGUI txtLanguage;
    public Toggle objToggleChinese;
    public TextMeshProUGUI txtToggleChinese;
    public Toggle objToggleEnglish;
    public TextMeshProUGUI txtToggleEnglish;
    public Toggle objToggleChinese2;
    public TextMeshProUGUI txtToggleChinese2;
    [Space]
    public Color colorBlack;
    [Space]
    public GameObject goResotre;
    public TextMeshProUGUI txtResotre;
    [Space]
    public Toggle toggleHpBarTxt;
    public TextMeshProUGUI txtHpBarTxt;
    public TextMeshProUGUI txtHpBarTxtState;

    public override void OpenAsMdiWnd()
    {
        base.OpenAsMdiWnd();
        // Runs after the base open so the window logic repaints the now-open view.
        WndNewSetting.Instance.OnOpen();
    }
}

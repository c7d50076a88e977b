/*
 * Settings window logic bound to WndNewSettingMono. OnInit wires the close buttons and every
 * toggle once. Each toggle handler writes GameSettings or EnableHpBarTxt and then calls OnData,
 * which reads those values back and repaints every label, toggle state and colour. Language
 * toggles act only when switching to a different language, then broadcast RefreshLocalText.
 * OnOpen, called from the mono's OpenAsMdiWnd, repaints and shows the application version.
 */
using UnityEngine;

public class WndNewSetting : BaseWndSingleton<WndNewSetting, WndNewSettingMono>
{
    /// <summary>
    /// Created in OnInit under the key "HpBarTxt" with default true, so it is null until OnInit has
    /// run.
    /// </summary>
    public PrefValue<bool> EnableHpBarTxt;

    public override void OnInit(WndNewSettingMono _wnd)
    {
        base.OnInit(_wnd);
        CommonFunction.SetButtonClick(mono.objClose, delegate
        {
            OnClose();
        });
        CommonFunction.SetButtonClick(mono.objCloseBg, delegate
        {
            OnClose();
        });
        // OnData writes isOn back from MgrMusic.isPlayBGM; if that differs from the new state, the
        // Toggle setter raises onValueChanged and this listener runs again.
        mono.objToggleMusic.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
                GameSettings.SystemBGM = 1;
                MgrMusic.Instance.BGMPlay("BGM_Main");
            }
            else
            {
                GameSettings.SystemBGM = 0;
                MgrMusic.Instance.BGMStop();
            }
            OnData();
        });
        mono.objToggleMusicBg.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
                GameSettings.SystemSoundFx = 1;
            }
            else
            {
                GameSettings.SystemSoundFx = 0;
            }
            OnData();
        });
        mono.objToggleChinese.onValueChanged.AddListener(delegate (bool isOn)
        {
            // Ignoring isOn false and the already-active language keeps OnData's own isOn writes,
            // which raise this event, from replaying the click or rebroadcasting.
            if (isOn && !(GameSettings.SystemLanguage == "Chinese"))
            {
                MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
                GameSettings.SystemLanguage = "Chinese";
                OnRefreshLanguage();
            }
        });
        mono.objToggleEnglish.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn && !(GameSettings.SystemLanguage == "English"))
            {
                MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
                GameSettings.SystemLanguage = "English";
                OnRefreshLanguage();
            }
        });
        mono.objToggleChinese2.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn && !(GameSettings.SystemLanguage == "Chinese2"))
            {
                MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
                GameSettings.SystemLanguage = "Chinese2";
                OnRefreshLanguage();
            }
        });
        // The restore entry is hidden once at init, though OnData still sets its label.
        mono.goResotre.SetActive(value: false);
        EnableHpBarTxt = new PrefValue<bool>("HpBarTxt", defaultValue: true);
        mono.toggleHpBarTxt.onValueChanged.AddListener(delegate (bool value)
        {
            // Stored before OnData, because OnData sets the toggle from EnableHpBarTxt.Value.
            EnableHpBarTxt.Value = value;
            OnData();
        });
    }

    private void OnRefreshLanguage()
    {
        OnData();
        // OnData first relabels this window; the broadcast lets other listeners refresh their own
        // text.
        Messenger.Broadcast("RefreshLocalText");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        OnData();
        CommonFunction.SetTxt(mono.txtVersion, "v" + Application.version);
    }

    public override void OnClose()
    {
        // The click sound plays before base.OnClose, for both the close button and the background.
        MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
        base.OnClose();
    }

    /// <summary>
    /// The numbers are text ids for SetTxt; each on/off state label picks id 2022 when on and 2023
    /// when off, and is coloured white when on and colorBlack when off.
    /// </summary>
    private void OnData()
    {
        CommonFunction.SetTxt(mono.txtTitle, 1067);
        CommonFunction.SetTxt(mono.txtLanguage, 2024);
        mono.objToggleEnglish.isOn = GameSettings.SystemLanguage == "English";
        mono.objToggleChinese.isOn = GameSettings.SystemLanguage == "Chinese";
        mono.objToggleChinese2.isOn = GameSettings.SystemLanguage == "Chinese2";
        mono.txtToggleEnglish.SetColor(mono.objToggleEnglish.isOn ? Color.white : mono.colorBlack);
        mono.txtToggleChinese.SetColor(mono.objToggleChinese.isOn ? Color.white : mono.colorBlack);
        mono.txtToggleChinese2.SetColor(mono.objToggleChinese2.isOn ? Color.white : mono.colorBlack);
        CommonFunction.SetTxt(mono.txtMusic_Language, 1100);
        CommonFunction.SetTxt(mono.txtMusicBg_Language, 1101);
        mono.objToggleMusic.isOn = MgrMusic.Instance.isPlayBGM;
        mono.objToggleMusicBg.isOn = MgrMusic.Instance.isPlayClip;
        CommonFunction.SetTxt(mono.txtMusicState_Language, mono.objToggleMusic.isOn ? 2022 : 2023);
        CommonFunction.SetTxt(mono.txtMusicBgState_Language, mono.objToggleMusicBg.isOn ? 2022 : 2023);
        mono.txtMusicState_Language.SetColor(mono.objToggleMusic.isOn ? Color.white : mono.colorBlack);
        mono.txtMusicBgState_Language.SetColor(mono.objToggleMusicBg.isOn ? Color.white : mono.colorBlack);
        CommonFunction.SetTxt(mono.txtResotre, 2261);
        CommonFunction.SetTxt(mono.txtHpBarTxt, 2264);
        mono.toggleHpBarTxt.isOn = EnableHpBarTxt.Value;
        CommonFunction.SetTxt(mono.txtHpBarTxtState, mono.toggleHpBarTxt.isOn ? 2022 : 2023);
        mono.txtHpBarTxtState.SetColor(mono.toggleHpBarTxt.isOn ? Color.white : mono.colorBlack);
    }
}

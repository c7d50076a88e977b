/*
 * Runs the rename dialog. It fills two alternative input fields with the saved player name and can
 * fill them with random names instead. On confirm it takes the text from whichever field is active
 * and applies a weighted length limit. It then sends the text to the SDK's sensitive-word check,
 * and it saves the name, refreshes the main window and closes only if the check does not reject
 * it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FenvaDex.Union;

public class WndInputEdit : BaseWndSingleton<WndInputEdit, WndInputEditMono>
{
    /// <summary>
    /// Holds the text taken at the last confirm press; the sensitive-word callback reads this field
    /// later, when it saves the name.
    /// </summary>
    private string strInput;
    private List<string> patterns = new List<string>();
    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9一-龥]$");

    public override void OnInit(WndInputEditMono _T2)
    {
        base.OnInit(_T2);

        patterns.Add(@"\p{Cs}");
        patterns.Add(@"[\u2702-\u27B0]");

        mono.btnRandom.SetClickEvent(() =>
        {
            // Both fields get a name so that whichever one is active shows it; each field gets its
            // own GetName call.
            mono.inputField.text = BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.GetName();
            mono.inputFieldNormal.text = BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.GetName();
            MgrMusic.Instance?.SoundPlayShot("Clip_NewName", MgrMusic.PlayType.Normal, 1f);
        });

        // A characterLimit of 0 means no limit in Unity's InputField; length is instead checked on
        // confirm by GetCharacterLength.
        mono.inputFieldNormal.characterLimit = 0;

        mono.btnConfirm.SetClickEvent(() =>
        {
            if(mono.inputField.gameObject.activeSelf)
            {
                strInput = mono.inputField.text;
            }
            
            // This runs after the TMP field check, so if both fields are active the legacy
            // InputField's text is the one used.
            if (mono.inputFieldNormal.gameObject.activeSelf)
            {
                strInput = mono.inputFieldNormal.text;
            }

            if (string.IsNullOrEmpty(strInput)) return;
            // With the weighted count, seven wide characters (2 each) fit the limit of 14 and
            // eight do not, while plain ASCII allows 14.
            if (GetCharacterLength(strInput) > 14)
            {
                BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(2307);
                return;
            }
            LightGameSDK.VerifySensitiveWords(strInput, (result) =>
            {
                Debug.Log("敏感词检查:" + result.ToString());
                SingletonManager.Ins.Dispatch(() =>
                {
                    // On rejection only a hint is shown, and the window stays open so the player
                    // can edit the name.
                    if (result == SensitiveWordsEnum.REJIECT)
                    {
                        BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(1049);
                        return;
                    }
                    else
                    {
                        BasePrefData<PlayerRank>.Instance.SetName(strInput);
                        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetPlayerName();
                        OnClose();
                    }

                });
            });
        });
        mono.btnCancel.SetClickEvent(OnClose);
    }

    /// <summary>
    /// Counts 1 for each UTF-16 char that encodes to a single UTF-8 byte and 2 for any longer one;
    /// for example "Ab中" gives 1 + 1 + 2 = 4.
    /// </summary>
    int GetCharacterLength(string temp)
    {
        int tempLen = 0;
        for (int i = 0; i < temp.Length; i++)
        {
            string s = temp.Substring(i, 1);
            if (System.Text.Encoding.UTF8.GetByteCount(s) > 1)
            {
                tempLen += 2;
            }
            else
            {
                tempLen += 1;
            }
        }
        return tempLen;
    }

    bool BEmoji(string s)
    {
        bool temp = false;
        for (int i = 0; i < patterns.Count; i++)
        {
            temp = System.Text.RegularExpressions.Regex.IsMatch(s, patterns[i]);
            if (temp)
            {
                break;
            }
        }
        return temp;
    }

    public override void OnOpen()
    {
        base.OnOpen();

        mono.inputField.text = BasePrefData<PlayerRank>.Instance.Name;
        mono.inputFieldNormal.text = BasePrefData<PlayerRank>.Instance.Name;
        CommonFunction.SetTxt(mono.txtTitle, 1200);
        CommonFunction.SetTxt(mono.txtConfirm, 1201);
        CommonFunction.SetTxt(mono.txtCancel, 1202);
        // While the tutorial window is open, the cancel button is hidden and random names replace
        // the saved one, so the dialog is left through confirm.
        if (BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.isOpen)
        {
            mono.btnCancel.SetActive(false);
            mono.inputField.text = BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.GetName();
            mono.inputFieldNormal.text = BaseRefDataSingleton<RefRandomNameList, RandomNameData>.Instance.GetName();
        }
        else
        {
            mono.btnCancel.SetActive(true);
        }
    }
}

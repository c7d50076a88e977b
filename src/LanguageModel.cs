/*
 * Looks up display text by number in the "Language" table, picks the simplified, English or
 * traditional column from the system language, and formats the text with any extra arguments.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageData
{
    public int ItemId;			// 编号
    public string Name;			// 内容
    public string English;			// 英文
    public string Traditional;			// 繁体
}

public class RefLanguageList : BaseRefDataSingleton<RefLanguageList, LanguageData>
{
    private static readonly string no_breaking_space = "\u00A0"; 
    
    public override string AssetPath { get { return "Language"; } }

    /// <summary>
    /// Scans the list in order and stops at the first matching ItemId; an unknown id leaves str
    /// empty. Languages other than the three named fall back to the Name column.
    /// </summary>
    public string Get(int _Id, params object[] _arg) {
        string str = "";
        for (int i = 0; i < refList.Count; i++) {
            if (refList[i].ItemId == _Id) {
                if (GameSettings.SystemLanguage == "Chinese")
                {
                    str = refList[i].Name;
                }
                else if (GameSettings.SystemLanguage == "English")
                {
                    str = refList[i].English;
                }
                else if (GameSettings.SystemLanguage == "Chinese2")
                {
                    str = refList[i].Traditional;
                }
                else
                {
                    str = refList[i].Name;
                }
                break;
            }
        }
        if (_arg.Length == 0)
        {
            return str;
        }
        else {
            return string.Format(str, _arg);
        }
    }
    
    /// <summary>
    /// Swaps ordinary spaces for U+00A0 so that text layout does not break a line at them.
    /// </summary>
    public static string ClearSpace(string str)
    {
        if (str.Contains(" "))
        {
            return str.Replace(" ", no_breaking_space);
        }
        
        return str;
    }
}

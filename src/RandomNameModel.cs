/*
 * Holds the "RandomName" table and picks a random player name from it.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomNameData
{
    public int ID;
    public int IsEn;
    public string Name;
}

public class RefRandomNameList : BaseRefDataSingleton<RefRandomNameList, RandomNameData>
{
    public override string AssetPath { get { return "RandomName"; } }

    public RandomNameData Get(int ID)
    {
        for (int i = 0, cnt = refList.Count; i < cnt; i++)
        {
            if (refList[i].ID == ID)
            {
                return refList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// English players draw only from rows whose IsEn is 1, and every other language draws from the
    /// whole list. The "Player" plus four-digit fallback is used only when the picked row is null.
    /// </summary>
    public string GetName() {
        RandomNameData d = null;
        if (GameSettings.SystemLanguage == "English")
        {
            var list = refList.FindAll(d1 => d1.IsEn == 1);
            d = list[UnityEngine.Random.Range(0, list.Count)];
        }
        else
        {
            d = refList[UnityEngine.Random.Range(0, refList.Count)];
        }
        return d != null ? d.Name : "Player" + UnityEngine.Random.Range(0, 9999).ToString("D4");
    }
}

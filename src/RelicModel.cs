/*
 * Holds relic rows from the "Relic" table with localised text, an unlock requirement and an
 * attribute type. After load, each relic with no Unlock text is unlocked at once through
 * PlayerRelic.
 */
using System;
using UnityEngine;

[Serializable]
public class RelicData
{
    public int Id;
    public string Type;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public string Unlock;
    public int Base;
    public float QualityFactor;
    public int LevelFactor;
    public int Upgrade;
    public int Improve;

    public string Name_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Name;
            }else {
                return Name_enUS;
            }
        }
    }
    public string Desc_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Desc;
            } else {
                return Desc_enUS;
            }
        }
    }

    /// <summary>
    /// Unlock is a rank ID and a level joined by '_': "3_5" becomes rank 3's local name followed by
    /// 5. An unknown rank gives only the level.
    /// </summary>
    public string UnlockStr {
        get {
            if (string.IsNullOrEmpty(Unlock)) {
                return string.Empty;
            }
            var unlock = Unlock.ToInts('_');
            return RefRankList.Instance.GetRankName(unlock[0]) + unlock[1];
        }
    }

    public int TypeInt {
        get {
            // Enum.Parse throws if Type names no AttrType.
            return (int)Enum.Parse(typeof(AttrType), Type);
        }
    }
}

public class RefRelicList : BaseRefDataSingleton<RefRelicList, RelicData>
{
    public override string AssetPath { get { return "Relic"; } }

    public RelicData Get(int Id)
    {
        for (int i = 0, cnt = refList.Count; i < cnt; i++)
        {
            if (refList[i].Id == Id)
            {
                return refList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Runs after the base load so that refList is already filled; PlayerRelic.Instance must be
    /// usable by this point.
    /// </summary>
    protected override void OnLoaded() {
        base.OnLoaded();
        foreach (var rd in refList) {
            if (string.IsNullOrEmpty(rd.Unlock)) {
                PlayerRelic.Instance.Unlock(rd.Id);
            }
        }
    }
}

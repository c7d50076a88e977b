using System;
using System.Collections.Generic;

/// <summary>
/// One row of the AdsWeapon table: a trial weapon offered before a battle.
/// </summary>
[Serializable]
public class AdsWeaponData
{
    public int ID;
    public string Name;
    public string Name_enUS;
    public string Icon;
    public string Model;
    public int HitCount;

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
}

public class RefAdsWeaponList : BaseRefDataSingleton<RefAdsWeaponList, AdsWeaponData>
{
    public override string AssetPath { get { return "AdsWeapon"; } }

    public AdsWeaponData Get(int ID) {
        return refList.Find(i => i.ID == ID);
    }

    /// <summary>
    /// A new list of the weapons that no rank unlock still holds back.
    /// </summary>
    public List<AdsWeaponData> GetUnlockData() {
        var locks = RefRankToUnLockList.Instance.GetLockWeapons();
        return refList.FindAll(i => !locks.Contains(i.ID));
    }
}

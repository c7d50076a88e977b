using System;

/// <summary>
/// One row of the AdsBuff table: Type names an AttrType and Value is added to it for one battle;
/// only rows of Quality above 0 are offered.
/// </summary>
[Serializable]
public class AdsBuffData
{
    public int ID;
    public string Type;
    public int Value;
    public int Quality;
    public string Icon;
    public string Desc;
    public string Desc_enUS;

    public int TypeInt {
        get {
            return (int)Enum.Parse(typeof(AttrType), Type);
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
}

public class RefAdsBuffList : BaseRefDataSingleton<RefAdsBuffList, AdsBuffData>
{
    public override string AssetPath { get { return "AdsBuff"; } }
}

/*
 * Holds the user's language, music and sound settings, plus fixed chest limits and cooldowns. Each
 * static System property reads the loaded instance. Setting one writes the field and saves at
 * once, so callers need no Save of their own.
 */
using UnityEngine;

public class GameSettings : BasePrefData<GameSettings>
{
    public const string gameDataLanguage_Chinese = "Chinese";
    public const string gameDataLanguage_Chinese2 = "Chinese2";
    public const string gameDataLanguage_English = "English";

    public const int DiamondChestMaxCount = 5;
    /// <summary>
    /// The cooldowns are written as products: 2*60 is 120, and 3*24*60*60 is 259200, which is three
    /// days if the unit is seconds.
    /// </summary>
    public const int DiamondChestCoolTime = 2 * 60;
    public const int FreeGoldChestMaxCount = 5;
    public const int FreeGoldChestCoolTime = 2 * 60;
    public const int EpicChestMaxCount = 1;
    public const int EpicChestCoolTime = 3 * 24 * 60 * 60;
    public const int EpicChestGuarantCount = 0;

    /// <summary>
    /// 或取用户设置的语言
    /// </summary>
    public string Language;

    public static string SystemLanguage
    {
        get
        {
            return GameSettings.Instance.Language;
        }
        set
        {
            GameSettings.Instance.Language = value;
            GameSettings.Instance.Save();
        }
    }

    /// <summary>
    /// Music and sound start at 1 in a new instance, while Language has no default.
    /// </summary>
    public int BGM = 1;

    public static int SystemBGM
    {
        get
        {
            return GameSettings.Instance.BGM;
        }
        //设置背景音乐
        set
        {
            GameSettings.Instance.BGM = value;
            GameSettings.Instance.Save();
        }
    }

    public int SoundFx = 1;

    public static int SystemSoundFx
    {
        get
        {
            return GameSettings.Instance.SoundFx;
        }
        //设置音效
        set
        {
            GameSettings.Instance.SoundFx = value;
            GameSettings.Instance.Save();
        }
    }
}

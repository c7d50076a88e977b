using System;
using System.Collections.Generic;
using Coffee.UIEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers of the windows: language texts, sprites, clicks, the player's currencies and
/// rewards, pooled item views and times. Times are Unix seconds.
/// </summary>
public static class CommonFunction
{
    /// <summary>
    /// Gold bought with one gem in the currency exchange.
    /// </summary>
    public const int Diamond2Gold = 100;

    public static readonly Color colorRed = new Color(0.9176471f, 0.3764706f, 0.4392157f, 1.0f);

    /// <summary>
    /// Screen point where the next currency gain is shown to start from; windows set it before
    /// they grant.
    /// </summary>
    public static Vector3 CurrencyAnimStart;

    // Quality frames: 0/1 white, 2 green, 3 blue, 4 purple, 5 orange, 6 red; higher qualities
    // use the last one.
    private static readonly Color[] qualityColors =
    {
        Color.white,
        Color.white,
        new Color(0.3f, 0.8f, 0.3f, 1f),
        new Color(0.2f, 0.6f, 1f, 1f),
        new Color(0.7f, 0.3f, 0.9f, 1f),
        new Color(1f, 0.6f, 0.1f, 1f),
        new Color(0.95f, 0.25f, 0.25f, 1f),
    };

    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    #region 文本、图片、点击

    public static void SetTxt(TextMeshProUGUI txt, int id, params object[] args)
    {
        if (txt == null)
            return;

        txt.text = GetTxt(id, args);
    }

    /// <summary>
    /// Plain text, shown as given (no formatting).
    /// </summary>
    public static void SetTxt(TextMeshProUGUI txt, string str)
    {
        if (txt == null)
            return;

        txt.text = str;
    }

    public static string GetTxt(this int id, params object[] args)
    {
        return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(id, args);
    }

    public static string ClearSpace(string str)
    {
        return RefLanguageList.ClearSpace(str);
    }

    /// <summary>
    /// The atlas is the name's prefix up to the first '_': "Icon_Gold" is in atlas "Icon".
    /// </summary>
    public static void SetSprite(this Image img, string name)
    {
        string pack = name ?? string.Empty;
        int split = pack.IndexOf('_');
        img.SetSprite(split > 0 ? pack.Substring(0, split) : pack, name);
    }

    /// <summary>
    /// The handler gets the clicked GameObject.
    /// </summary>
    public static void SetButtonClick(this GameObject go, Action<object> onClick)
    {
        go.SetClickEvent(onClick, go);
    }

    /// <summary>
    /// Greys the images under go (UIEffect grayscale) and stops them taking clicks.
    /// </summary>
    public static void SetGray(GameObject go, bool gray)
    {
        if (go == null)
            return;

        foreach (Image img in go.GetComponentsInChildren<Image>(true))
        {
            UIEffect effect = img.FindComponent<UIEffect>();
            effect.effectMode = EffectMode.Grayscale;
            effect.effectFactor = gray ? 1f : 0f;
            img.raycastTarget = !gray;
        }
    }

    public static Color GetQualityColor(int quality)
    {
        return qualityColors[Mathf.Clamp(quality, 0, qualityColors.Length - 1)];
    }

    /// <summary>
    /// Frame sprite of a quality, e.g. "Quality_3"; the glow effects are named "Quality_glow_3".
    /// </summary>
    public static string GetQualityImgName(int quality)
    {
        return "Quality_" + quality;
    }

    /// <summary>
    /// "RRGGBB", as rich text's &lt;color=#RRGGBB&gt; takes it.
    /// </summary>
    public static string ColorToHex(this Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static string ToKMG(long value, int digits)
    {
        return ((InfiniteNumber)value).ToKMG(digits);
    }

    /// <summary>
    /// The item view at index of a pooled list (left as it is, not shown or hidden). When the list
    /// is too short it first takes up every view already under parent (the one laid out in the
    /// window, copies made earlier), then copies template, or the list's first view, under parent.
    /// </summary>
    public static T GetNewItem<T>(ref List<T> list, int index, Transform parent, T template = null) where T : Component
    {
        if (list == null)
            list = new List<T>();

        if (index >= list.Count)
        {
            foreach (Transform child in parent)
            {
                if (child.TryGetComponent(out T view) && !list.Contains(view))
                    list.Add(view);
            }
        }

        while (index >= list.Count)
        {
            T source = template != null ? template : list.Count > 0 ? list[0] : null;
            if (source == null)
            {
                Debug.LogError("GetNewItem: no " + typeof(T).Name + " under " + parent.name + " to copy");
                return null;
            }
            list.Add(UnityEngine.Object.Instantiate(source, parent));
        }

        return list[index];
    }

    #endregion

    #region 货币

    public static bool CanBuyByGD(InfiniteNumber gold)
    {
        return BasePrefData<PlayerData>.Instance.InfiniteGold >= gold;
    }

    /// <summary>
    /// Adds gold, or spends it (isAdd false). Short of gold, the exchange window offers the
    /// missing gold for gems and spends again after the exchange; callback runs only on a
    /// completed add or spend.
    /// </summary>
    public static void ProcessingPlayerGold(InfiniteNumber num, bool isAdd = true, Action callback = null)
    {
        PlayerData player = BasePrefData<PlayerData>.Instance;
        if (isAdd)
        {
            player.InfiniteGold += num;
        }
        else if (player.InfiniteGold < num)
        {
            int diamond = (int)Math.Ceiling((num - player.InfiniteGold).Value / Diamond2Gold);
            BaseWndSingleton<WndCurrencyExchange, WndCurrencyExchangeMono>.Instance.Show(diamond, () =>
            {
                ProcessingPlayerGold(num, false, callback);
            });
            return;
        }
        else
        {
            player.InfiniteGold -= num;
        }
        CurrencyChanged(callback);
    }

    public static void ProcessingPlayerExp(InfiniteNumber num, bool isAdd = true, Action callback = null)
    {
        PlayerData player = BasePrefData<PlayerData>.Instance;
        if (isAdd)
        {
            player.InfiniteExp += num;
        }
        else if (player.InfiniteExp < num)
        {
            NotEnough(1010);
            return;
        }
        else
        {
            player.InfiniteExp -= num;
        }
        CurrencyChanged(callback);
    }

    /// <summary>
    /// CT is the gems (PlayerData.Diamond). Short of gems a hint shows and callback is skipped.
    /// </summary>
    public static void ProcessingPlayerCT(int num, bool isAdd = true, Action callback = null)
    {
        ProcessingCount(ref BasePrefData<PlayerData>.Instance.Diamond, num, isAdd, callback);
    }

    public static void ProcessingSkinCoin(int num, bool isAdd = true, Action callback = null)
    {
        ProcessingCount(ref BasePrefData<PlayerData>.Instance.SkinCoin, num, isAdd, callback);
    }

    public static void ProcessingPlayerEnergy(int num, bool isAdd = true, Action callback = null)
    {
        ProcessingCount(ref BasePrefData<PlayerData>.Instance.Energy, num, isAdd, callback);
    }

    /// <summary>
    /// Adds to or spends one of the player's whole-number currencies; short of it a hint shows and
    /// callback is skipped.
    /// </summary>
    private static void ProcessingCount(ref int have, int num, bool isAdd, Action callback)
    {
        if (!isAdd && have < num)
        {
            NotEnough(1010);
            return;
        }
        have += isAdd ? num : -num;
        CurrencyChanged(callback);
    }

    /// <summary>
    /// Adds items to the bag or takes them out of it.
    /// </summary>
    public static void ProcessingPlayerItem(int id, int num, bool isAdd = true, Action callback = null)
    {
        PlayerBag bag = BasePrefData<PlayerBag>.Instance;
        if (isAdd)
        {
            bag.Add(id, num);
        }
        else if (bag.GetCount(id) < num)
        {
            NotEnough(2313);
            return;
        }
        else
        {
            bag.Set(id, bag.GetCount(id) - num);
        }
        callback?.Invoke();
    }

    /// <summary>
    /// Grants a reward, its amount times multiple: currencies to the player, items to the bag,
    /// chests to the chest slots.
    /// </summary>
    public static void AddNewReward(RewardData data, float multiple = 1)
    {
        if (data == null)
            return;

        long num = (long)Math.Round(data.Num * (double)multiple);
        switch (data.RewardType)
        {
            case RewardType.Gold:
                ProcessingPlayerGold(num);
                break;
            case RewardType.Diamond:
                ProcessingPlayerCT((int)num);
                break;
            case RewardType.SkinCoin:
                ProcessingSkinCoin((int)num);
                break;
            case RewardType.Exp:
                ProcessingPlayerExp(num);
                break;
            case RewardType.Energy:
                ProcessingPlayerEnergy((int)num);
                break;
            case RewardType.Item:
                BasePrefData<PlayerBag>.Instance.Add(data.Id, (int)num);
                // The equip tab's bag (WndEquip) listens for this to show the new item.
                Messenger.Broadcast("RefreshBagData");
                break;
            case RewardType.Chest:
                BasePrefData<PlayerBag>.Instance.AddChest(data.Id, (int)num);
                break;
        }
    }

    private static void CurrencyChanged(Action callback)
    {
        BasePrefData<PlayerData>.Instance.Save();
        Messenger.Broadcast("RefreshCurrency");
        callback?.Invoke();
    }

    private static void NotEnough(int languageId)
    {
        BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(languageId);
    }

    #endregion

    #region 时间

    public static long GetLongTime(DateTime time)
    {
        return (long)(time.ToUniversalTime() - epoch).TotalSeconds;
    }

    public static int GetIntTime(DateTime time)
    {
        return (int)GetLongTime(time);
    }

    public static long GetNowLongTime()
    {
        return GetLongTime(DateTime.Now);
    }

    /// <summary>
    /// Calendar days (local time) from the earlier time to now: 0 on the same day, 1 after the
    /// next midnight.
    /// </summary>
    public static int GetDays(long now, long earlier)
    {
        return (epoch.AddSeconds(now).ToLocalTime().Date - epoch.AddSeconds(earlier).ToLocalTime().Date).Days;
    }

    /// <summary>
    /// "hh:mm:ss", e.g. 3725 -> "01:02:05".
    /// </summary>
    public static string ParseSecondsToString(int seconds)
    {
        seconds = Mathf.Max(seconds, 0);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// Short "mm:ss", e.g. 125 -> "02:05".
    /// </summary>
    public static string FormatSeconds(int seconds)
    {
        seconds = Mathf.Max(seconds, 0);
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    #endregion

    #region 设备

    public static string GetDeviceUniqueId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The game's language names: "Chinese", "Chinese2" (traditional) or "English".
    /// </summary>
    public static string GetDeviceLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return GameSettings.gameDataLanguage_Chinese;
            case SystemLanguage.ChineseTraditional:
                return GameSettings.gameDataLanguage_Chinese2;
            default:
                return GameSettings.gameDataLanguage_English;
        }
    }

    #endregion
}

/// <summary>
/// The extension form of CommonFunction.SetTxt, kept apart so that files with
/// `using static CommonFunction;` can call SetTxt(txt, id) unqualified.
/// </summary>
public static class CommonFunctionExtensions
{
    public static void SetTxt(this TextMeshProUGUI txt, int id, params object[] args)
    {
        CommonFunction.SetTxt(txt, id, args);
    }
}

using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the player does, on a fresh session: Unity reloads the scripts' static state at
/// each play, so the tests drop the game's statics (singletons, buses, timers, flags) before each boot.
/// </summary>
public static class TestGame
{
    static readonly Type[] singletonBases = { typeof(BasePrefData<>), typeof(BaseWndSingleton<,>), typeof(BaseSingleton<>), typeof(Singleton<>), typeof(BaseRefDataSingleton<,>), typeof(MonoSingleton<>) };
    static (FieldInfo field, object value)[] initial;

    static bool IsGame(Type t) => t.Namespace == null || t.Namespace == "GameScript" || t.Namespace == "TimerSystem";
    static bool Settable(FieldInfo f) => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.ContainsGenericParameters;

    /// <summary>Drops the game's static state and the saved player.</summary>
    public static void Reset()
    {
        Engine.Reset();
        var types = typeof(SingletonManager).Assembly.GetTypes().Where(t => IsGame(t) && !t.IsGenericTypeDefinition).ToArray();
        initial ??= types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(Settable).Select(f => (f, Copy(f.GetValue(null)))).ToArray();
        foreach (var (f, v) in initial) f.SetValue(null, v is ICollection c ? Copy(c) : v);
        foreach (Type t in types)
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && singletonBases.Contains(b.GetGenericTypeDefinition()))
                    foreach (var f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(Settable))
                        f.SetValue(null, null);
        foreach (Type m in new[] { typeof(Messenger<int>), typeof(Messenger<string>), typeof(Messenger<MgrTask.TaskType, string, long>) })
            ((IDictionary)m.GetField("table", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        FenvaDex.Union.LightGameSDK.TestAdsAvailable = false;
        FenvaDex.Union.LightGameSDK.RejectedWords.Clear();
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
    }

    static object Copy(object v) => v is ICollection c && !(v is Array) ? Activator.CreateInstance(v.GetType(), c) : v;

    /// <summary>
    /// A player reaching the lobby: guideLevel is PlayerData.HandGuideLevel (13 = past the first-run
    /// tutorials); prepare may set saved data once the scene is loaded, before the tables are. Runs
    /// until the tables are loaded. ads: the ad stand-in delivers ads from the start.
    /// </summary>
    public static void Boot(int guideLevel = 13, Action prepare = null, bool idle = false, bool ads = false)
    {
        Reset();
        FenvaDex.Union.LightGameSDK.TestAdsAvailable = ads;
        BasePrefData<PlayerData>.Instance.HandGuideLevel = guideLevel;
        BasePrefData<PlayerData>.Instance.Save();
        Host.Boot(idle);
        prepare?.Invoke();
        Host.Step(3);
        Assert.True(BaseSingleton<MgrRefData>.Ins.HadLoad);
    }

    /// <summary>Fails with the first exception the game threw during frames.</summary>
    public static void AssertNoErrors()
    {
        if (Host.Errors.Count > 0) throw new Exception("the game threw during frames", Host.Errors[0]);
    }

    public static string Text(string path) => Host.Find(path).GetComponent<TMPro.TMP_Text>().text;
}

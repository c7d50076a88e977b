// Stand-in for the TapDB analytics SDK (global TapDB class). Nothing is printed or sent; each call is added
// to Calls (method name, arguments) for tests to read.
using System.Collections.Generic;

public static class TapDB
{
    public static readonly List<(string Call, object[] Args)> Calls = new List<(string Call, object[] Args)>();

    public static void onStart(string appId, string channel, string version)
    {
        Calls.Add((nameof(onStart), new object[] { appId, channel, version }));
    }

    public static void onStop()
    {
        Calls.Add((nameof(onStop), new object[0]));
    }

    public static void onResume()
    {
        Calls.Add((nameof(onResume), new object[0]));
    }

    public static void onEvent(string eventCode, Dictionary<string, object> properties)
    {
        Calls.Add((nameof(onEvent), new object[] { eventCode, properties }));
    }

    public static void setUser(string userId)
    {
        Calls.Add((nameof(setUser), new object[] { userId }));
    }

    public static void setLevel(int level)
    {
        Calls.Add((nameof(setLevel), new object[] { level }));
    }
}

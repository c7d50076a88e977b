// Stand-in for the LightGame SDK's logging and analytics (FenvaDex.Union): Log, LGLogManager, ApmAgent.
// Nothing is printed or sent; each call is added to its class's Calls list (method name, arguments) for tests to read.
using System.Collections.Generic;

namespace FenvaDex.Union
{
    public static class Log
    {
        public static readonly List<(string Call, object[] Args)> Calls = new List<(string Call, object[] Args)>();

        public static void D(string message)
        {
            Calls.Add((nameof(D), new object[] { message }));
        }

        public static void E(string message)
        {
            Calls.Add((nameof(E), new object[] { message }));
        }
    }

    public static class LGLogManager
    {
        public static readonly List<(string Call, object[] Args)> Calls = new List<(string Call, object[] Args)>();

        public static void OnEventV3(string eventName, string paramsJson)
        {
            Calls.Add((nameof(OnEventV3), new object[] { eventName, paramsJson }));
        }

        public static void SetUserUniqueID(string userUniqueID)
        {
            Calls.Add((nameof(SetUserUniqueID), new object[] { userUniqueID }));
        }
    }

    public static class ApmAgent
    {
        public static readonly List<(string Call, object[] Args)> Calls = new List<(string Call, object[] Args)>();

        public static void Init()
        {
            Calls.Add((nameof(Init), new object[0]));
        }
    }
}

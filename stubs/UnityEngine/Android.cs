// Stand-in for Unity's Java bridge and Remote Settings (engine not available here). No Android device
// runs: Java calls answer default values. No server is reached: each Completed handler hears, on the
// next frame, that the fetch came back without an update, and the getters answer the defaults given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class RemoteSettings
    {
        static readonly List<Action<bool, bool, int>> handlers = new List<Action<bool, bool, int>>();

        /// <summary>(wasUpdatedFromServer, settingsChanged, serverResponse)</summary>
        public static event Action<bool, bool, int> Completed
        {
            add
            {
                handlers.Add(value);
                new AsyncOperation().Queue(() => { if (handlers.Contains(value)) value(false, false, 0); });
            }
            remove { handlers.Remove(value); }
        }

        public static bool GetBool(string key, bool defaultValue = false) => defaultValue;
        public static string GetString(string key, string defaultValue = "") => defaultValue;
    }
}

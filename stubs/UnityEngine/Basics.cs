// Stand-in for Unity's Time, Input, Debug, Application, Screen, SystemInfo, LayerMask and the inspector
// attributes (engine not available here). One frame is 1/60 s of game time; there is no wall clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        static float scaledDelta;
        internal static bool inFixedStep;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Keeps the frame's time during a fixed step, unlike Unity, where Time.time inside
        /// FixedUpdate gives fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            unscaledTime += FrameSeconds;
            scaledDelta = FrameSeconds * timeScale;
            time += scaledDelta;
        }
        internal static void Reset()
        {
            timeScale = 1; scaledDelta = 0; unscaledDeltaTime = 0; time = 0; unscaledTime = 0; frameCount = 0;
            fixedDeltaTime = 0.02f; inFixedStep = false;
        }
    }

    public enum KeyCode { None = 0, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// <summary>Keys the host presses read as pressed (down, held and up) for one frame; axes read 0.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static int pressedFrame = -1;

        public static void Press(KeyCode key)
        {
            if (pressedFrame != Time.frameCount + 1) pressed.Clear();
            pressedFrame = Time.frameCount + 1;
            pressed.Add(key);
        }
        internal static void Clear() { pressed.Clear(); pressedFrame = -1; }
        static bool Pressed(KeyCode key) => pressedFrame == Time.frameCount && pressed.Contains(key);

        public static bool GetKey(KeyCode key) => Pressed(key);
        public static bool GetKeyDown(KeyCode key) => Pressed(key);
        public static bool GetKeyUp(KeyCode key) => Pressed(key);
        /// <summary>
        /// Both ignore the name here; Unity throws for an axis or button the Input Manager does not
        /// define.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum StackTraceLogType { None, ScriptOnly, Full }

    public interface ILogger { bool logEnabled { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    /// <summary>Writes to stdout while Debug.unityLogger.logEnabled is true, as Unity's console would show it.</summary>
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(prefix + message);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>The game is built for Android, so the player reports Android.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        /// <summary>
        /// Only stored: frames here are always 1/60 s apart, whereas Unity paces its frames by this
        /// value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Chinese;
        static readonly Dictionary<LogType, StackTraceLogType> stackTrace = new Dictionary<LogType, StackTraceLogType>();
        /// <summary>
        /// Only stored: Debug here prints no stack traces, where Unity adds them for each log type
        /// as set here.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType type) => stackTrace[logType] = type;
    }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A 1080x1920 portrait phone screen with no notch.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>Megabytes of memory of the device.</summary>
        public static int systemMemorySize => 4096;
        public static string deviceUniqueIdentifier => "standin-device";
    }

    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(builtin, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < builtin.Length ? builtin[layer] : "";
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Serialization { }
namespace UnityEngine.Profiling { }
namespace UnityEngine.Playables { }
namespace UnityEngine.Android { }
namespace UnityEngine.AI { }

// Stand-in for Unity's immediate-mode GUI and cursor (engine not available here): nothing is drawn or
// shown; styles, the copy buffer and the cursor state keep what is set.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public static class GUIUtility
    {
        /// <summary>The system clipboard (kept in memory).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}

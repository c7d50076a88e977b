// Stand-in for Unity's immediate-mode GUI and cursor (engine not available here): nothing is drawn or
// shown; styles, the copy buffer and the cursor state keep what is set, and the labels of the last OnGUI pass are kept.
using System.Collections.Generic;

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
        /// <summary>The labels laid out in the last frame's OnGUI pass, in order (the engine clears it before the pass).</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Labels.Add(text);
    }

    public static class GUIUtility
    {
        /// <summary>The system clipboard (kept in memory).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}

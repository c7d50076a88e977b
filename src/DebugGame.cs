/*
 * Static logging entry points for plain, warning and error messages, network send and receive
 * traces, and line drawing, each with an optional DebugColor. ColorCode is the one member whose
 * body computes a value.
 */
using UnityEngine;
using System.Text;
using cfg;

public enum DebugColor
{
    Custom_PurplePlus,
    Green, // 绿色
    Blue, // 蓝
    Yellow, // 黄
    Red, // 红
    Orange, // 橙
    White, // 白色
    Null
}

public class DebugGame
{
    public static bool IsShowDebug = true;
    static System.Text.StringBuilder str;

    public static void Log(object message, DebugColor dc = DebugColor.Null)
    {
    }

    public static void LogWarning(object message, DebugColor dc = DebugColor.Null)
    {
    }

    public static void LogError(object message)
    {
    }

    public static void ShowReceiveLog(string _action, string _subAction, string datas)
    {
    }

    public static void ShowSendLog(string _action, string _subAction, string datas)
    {
    }

    private static string ColorCode(DebugColor dc)
    {
        // Custom_PurplePlus, Green, Blue and Orange map to fixed hex strings. Every other value,
        // including Yellow and Null, returns its own enum name, e.g. "Red".
        string code = dc.ToString();
        switch (dc)
        {
            case DebugColor.Custom_PurplePlus:
                code = "#F04AE5FF";
                break;
            case DebugColor.Green:
                code = "#4EFB8FFF";
                break;
            case DebugColor.Blue:
                code = "#7ABDFFFF";
                break;
            case DebugColor.Orange:
                code = "#FF6B01FF";
                break;
        }

        return code;
    }

    public static void DrawLine(Vector3 startPoint, Vector3 endPoint, Color color, float time)
    {
    }
}

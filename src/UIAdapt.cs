/*
 * Reports the bottom safe-area inset, and treats height/width below 1.7 as a tablet.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdapt
{
    public static float GetOffsetHeight()
    {
        return Screen.safeArea.y;
    }

    /// <summary>
    /// 判断是否为pad设备.
    /// </summary>
    /// <returns></returns>
    public static bool isPad()
    {
        return (float) Screen.height / (float) Screen.width < 1.7f;
    }
}

/*
 * Reads memory figures and a device identifier from Android through Unity's Java bridge, and each
 * method catches any exception and returns a fallback value instead. IsLowDevice builds on
 * GetTotalMemory to flag devices with less than 4000 MB.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class OSTool
{
    public static int GetUsedPssMemory()
    {
        int usedMemoryInMB = -1;

        try
        {
            using (AndroidJavaClass unityPlayer = new("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject application = currentActivity.Call<AndroidJavaObject>("getApplication"))
                    {
                        using (AndroidJavaObject activityManager = application.Call<AndroidJavaObject>("getSystemService", "activity"))
                        {
                            using (AndroidJavaObject processClass = new AndroidJavaClass("android.os.Process"))
                            {
                                int pid = processClass.CallStatic<int>("myPid");
                                // getProcessMemoryInfo returns one entry per pid passed, so index
                                // 0 is this process; its total PSS in kB divided by 1024 gives MB,
                                // e.g. 524288 kB becomes 512.
                                usedMemoryInMB = activityManager.Call<AndroidJavaObject[]>("getProcessMemoryInfo", new int[] { pid })[0].Call<int>("getTotalPss") / 1024;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        // Stays -1 when any bridge call throws.
        return usedMemoryInMB;
    }

    public static int GetTotalMemory()
    {
        try
        {
            AndroidJavaObject fileReader = new("java.io.FileReader", "/proc/meminfo");
            AndroidJavaObject bufferReader = new("java.io.BufferedReader", fileReader, 8192);

            // Only the first line of /proc/meminfo is read, and the MemTotal search and digit
            // match below run on that line alone.
            String memInfo = bufferReader.Call<String>("readLine");
            Debug.Log(memInfo);

            bufferReader.Call("close");

            memInfo = memInfo.Substring(memInfo.IndexOf("MemTotal:"));
            string pattern = @"(\d+)";
            Match match = Regex.Match(memInfo, pattern);
            // The first run of digits after MemTotal: is the size in kB; e.g. 'MemTotal: 7864320
            // kB' parses to 7864320 and becomes 7864 after the division below.
            int totalMemKB = int.Parse(match.Groups[1].Value);
            int totalMem = totalMemKB / 1000; // 与手机 处理器 => 关于手机 的RAM显示一致
            return totalMem;
        }
        catch (Exception)
        {
            // Any failure, including a missing MemTotal label or no digits to parse, falls back to
            // Unity's reported system memory in MB.
            return SystemInfo.systemMemorySize;
        }
    }

    public static string GetUuid()
    {
        try
        {
            AndroidJavaClass up = new("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity");

            string contextString = new AndroidJavaClass("android.content.Context").GetStatic<string>("TELEPHONY_SERVICE");
            AndroidJavaObject telephonyManager = activity.Call<AndroidJavaObject>("getSystemService", contextString);
            // Null results from the telephony and settings calls become empty strings, so the
            // hashing below still runs.
            string androidDeviceId = telephonyManager.Call<String>("getDeviceId") ?? "";
            string androidSimSerialNumber = telephonyManager.Call<String>("getSimSerialNumber") ?? "";

            AndroidJavaObject secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
            string androidIdKey = secureClass.GetStatic<string>("ANDROID_ID");
            string androidID = secureClass.CallStatic<String>("getString", activity.Call<AndroidJavaObject>("getContentResolver"), androidIdKey) ?? "";

            // The UUID's low 64 bits combine the device ID hash shifted into the upper 32 bits
            // with the SIM serial hash via OR; the ANDROID_ID hash alone becomes the high 64 bits.
            long androidDeviceIdLong = (long)androidDeviceId.GetHashCode() << 32;
            long androidSimSerialNumberLong = androidSimSerialNumber.GetHashCode();
            long androidIDLong = androidID.GetHashCode();

            long androidIdCombineLong = androidDeviceIdLong | androidSimSerialNumberLong;
            AndroidJavaObject uuidObj = new("java.util.UUID", androidIDLong, androidIdCombineLong);
            return uuidObj.Call<string>("toString");
        }
        catch (Exception)
        {
            // Any exception along the way yields the string -1.
            return "-1";
        }
    }

    public static bool IsLowDevice()
    {
        int totalMem = GetTotalMemory();
        Debug.Log($"TotalMemory : {totalMem}");
        // A non-positive total counts as unknown rather than low; e.g. 3800 counts as low, while
        // 4000 does not.
        return totalMem > 0 && totalMem < 4000;
    }
}

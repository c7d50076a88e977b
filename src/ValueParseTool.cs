/*
 * Extension methods that split strings on a separator, '|' by default, and parse the parts into
 * ints, floats, bools, Vector3s and lists. The file also writes a Vector3 back out with the same
 * separator and draws random elements from an array. Integers parse with int.Parse and floats with
 * the invariant culture, so malformed or missing parts throw the exceptions of those parsers or of
 * array indexing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using UnityEngine;
public static class ValueParseTool
{
    public static int ToInt(this string str)
    {
        // Uses the current culture and throws on null, empty or non-numeric text.
        return int.Parse(str);
    }

    public static float ToFloat(this string str)
    {
        // Uses the invariant culture, so the decimal separator is always a dot.
        return float.Parse(str, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Draws count elements with replacement, so an element can appear more than once. Random.Range
    /// with ints excludes the upper bound, which keeps every index valid. An empty array with a
    /// positive count throws.
    /// </summary>
    public static T[] RandomValue<T>(T[] arr, int count)
    {
        List<T> tempList = new List<T>();
        List<T> randomList = new List<T>(arr);
        for (int i = 0; i < count; i++)
        {
            tempList.Add(randomList[Random.Range(0, randomList.Count)]);
        }
        return tempList.ToArray();
    }

    public static Vector3 ToVector(this string str, char separator = '|')
    {
        // "1|2.5|-3" gives (1, 2.5, -3); parts after the third are ignored, and fewer than three
        // parts throw.
        string[] strs = str.Split(separator);
        Vector3 myVec = Vector3.zero;
        myVec.x = ToFloat(strs[0]);
        myVec.y = ToFloat(strs[1]);
        myVec.z = ToFloat(strs[2]);
        return myVec;
    }
    public static string[] ToStrs(this string str, char separator = '|')
    {
        return str.Split(separator);
    }
    public static string Vector3ToStr(this Vector3 vec, char separator = '|')
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Numbers are written with the invariant culture, the same one ToFloat parses with.
        sb.Append(vec.x.ToString(CultureInfo.InvariantCulture));
        sb.Append(separator);
        sb.Append(vec.y.ToString(CultureInfo.InvariantCulture));
        sb.Append(separator);
        sb.Append(vec.z.ToString(CultureInfo.InvariantCulture));
        return sb.ToString();
    }

    public static bool ToBool(this string str)
    {
        // Only 1 is true; 0, 2 and -1 are false, and non-numeric text throws.
        int value = str.ToInt();
        if (value == 1)
            return true;
        else
            return false;
    }

    public static int[] ToInts(this string str, char separator = '|')
    {
        string[] strs = str.Split(separator);
        int[] ints = new int[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            ints[i] = ToInt(strs[i]);
        }
        return ints;
    }

    public static List<int> ToIntList(this string str, char separator = '|')
    {
        string[] strs = str.Split(separator);
        List<int> ints = new List<int>();
        for (int i = 0; i < strs.Length; i++)
        {
            ints.Add(ToInt(strs[i]));
        }
        return ints;
    }

    public static float[] ToFloats(this string str, char separator = '|')
    {
        string[] strs = str.Split(separator);
        float[] floats = new float[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            floats[i] = ToFloat(strs[i]);
        }
        return floats;
    }

    public static void AddIntRanges(this string str,ref List<int> list, char split = ';', char separator = '_')
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        // Empty segments are dropped, so "1_3;;5_6" still yields two ranges.
        string[] sp1 = str.Split(new char[] { split }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int k = 0; k < sp1.Length; k++)
        {
            // Each segment needs at least two numbers, and the range includes both ends: "1_3;5_6"
            // adds 1, 2, 3, 5 and 6, while a reversed pair such as "5_3" adds nothing.
            int[] ints = sp1[k].ToInts(separator);
            for (int s = ints[0]; s <= ints[1]; s++)
            {
                // Numbers already in the list are skipped, so overlapping ranges add each value
                // once.
                if (!list.Contains(s))
                {
                    list.Add(s);
                }
            }  
        }
    }
}

/*
 * JSON helpers that switch between Unity's JsonUtility and Newtonsoft Json.NET through the third
 * flag. getJsonArray wraps a top-level array in an object with an "array" field, because
 * JsonUtility only parses objects, and reads the array back through the private Wrapper type.
 */
using UnityEngine;
using Newtonsoft.Json;

public class JsonHelper
{
    protected static string jsonBuilder;

    //添加 "array" : 前缀的方法
    public static T[] getJsonArray<T>(string json, bool needAddHead = true)
    {
        if (needAddHead)
        {
            // For example, [1,2] becomes { "array": [1,2]}, which maps onto Wrapper.array.
            jsonBuilder = "{ \"array\": " + json + "}";
        }
        else
        {
            jsonBuilder = json;
        }
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(jsonBuilder);
        return wrapper.array;
    }

    public static T FromJson<T>(string json, bool third = false)
    {
        if (third)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        return JsonUtility.FromJson<T>(json);
    }
    
    public static string ToJson(object obj, bool third = false)
    {
        if (third)
        {
            return JsonConvert.SerializeObject(obj);
        }
        return JsonUtility.ToJson(obj);
    }

    public static T Clone<T>(T obj)
    {
        // Clone round-trips through JsonUtility, so only fields that JsonUtility serializes
        // survive the copy.
        string json = ToJson(obj);
        return FromJson<T>(json);
    }
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}

/*
 * Wraps one PlayerPrefs key as a typed Value. Reads fall back to DefaultValue when the key is
 * absent, and writes go straight to PlayerPrefs. Only string, int, float, bool and long are
 * handled; any other T reads as default(T) and ignores writes.
 */
using System;
using UnityEngine;

public class PrefValue<T>
{
    protected string Key;
    protected T DefaultValue;

    /// <summary>
    /// Without a default, DefaultValue stays default(T), for example 0 for int or false for bool.
    /// </summary>
    public PrefValue(string key) {
        this.Key = key;
    }

    public PrefValue(string key, T defaultValue) {
        this.Key = key;
        this.DefaultValue = defaultValue;
    }

    public T Value {
        get {
            // A bool is kept as an int (1 or 0) and read back through ChangeType, so any nonzero
            // int reads as true. A long is kept as text because PlayerPrefs has no long accessor,
            // and ChangeType parses it back.
            if (typeof(T).Equals(typeof(string)))
                return (T)Convert.ChangeType(PlayerPrefs.GetString(this.Key, Convert.ToString(this.DefaultValue)), typeof(T));
            else if (typeof(T).Equals(typeof(int)))
                return (T)Convert.ChangeType(PlayerPrefs.GetInt(this.Key, Convert.ToInt32(this.DefaultValue)), typeof(T));
            else if (typeof(T).Equals(typeof(float)))
                return (T)Convert.ChangeType(PlayerPrefs.GetFloat(this.Key, Convert.ToSingle(this.DefaultValue)), typeof(T));
            else if (typeof(T).Equals(typeof(bool)))
                return (T)Convert.ChangeType(PlayerPrefs.GetInt(this.Key, Convert.ToInt32(this.DefaultValue)), typeof(T));
            else if (typeof(T).Equals(typeof(long)))
                return (T)Convert.ChangeType(PlayerPrefs.GetString(this.Key, Convert.ToString(this.DefaultValue)), typeof(T));
            else
                return default(T);
        }
        set {
            // Each type is written with the same storage the getter reads, with bool going through
            // SetInt and long through its ToString text.
            if (value is int)
                PlayerPrefs.SetInt(this.Key, Convert.ToInt32(value));
            else if (value is float)
                PlayerPrefs.SetFloat(this.Key, Convert.ToSingle(value));
            else if (value is bool)
                PlayerPrefs.SetInt(this.Key, Convert.ToInt32(value));
            else if (value is string)
                PlayerPrefs.SetString(this.Key, Convert.ToString(value));
            else if (value is long)
                PlayerPrefs.SetString(this.Key, value.ToString());
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// String-keyed message bus. Each arity (and each set of type arguments) has its own listener
/// table, so a key broadcast through Messenger&lt;string&gt; reaches only Callback&lt;string&gt;
/// listeners. Broadcasting a key without listeners and removing a listener that was never added
/// do nothing.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Callback> table = new Dictionary<string, Callback>();

    public static void AddListener(string key, Callback handler)
    {
        table.TryGetValue(key, out Callback old);
        table[key] = old + handler;
    }

    public static void RemoveListener(string key, Callback handler)
    {
        if (table.TryGetValue(key, out Callback old))
        {
            table[key] = old - handler;
        }
    }

    public static void Broadcast(string key)
    {
        // The delegate is read once, so handlers that add or remove listeners change only later
        // broadcasts.
        if (table.TryGetValue(key, out Callback handler) && handler != null)
        {
            handler();
        }
    }
}

public static class Messenger<T>
{
    private static Dictionary<string, Callback<T>> table = new Dictionary<string, Callback<T>>();

    public static void AddListener(string key, Callback<T> handler)
    {
        table.TryGetValue(key, out Callback<T> old);
        table[key] = old + handler;
    }

    public static void RemoveListener(string key, Callback<T> handler)
    {
        if (table.TryGetValue(key, out Callback<T> old))
        {
            table[key] = old - handler;
        }
    }

    public static void Broadcast(string key, T arg1)
    {
        if (table.TryGetValue(key, out Callback<T> handler) && handler != null)
        {
            handler(arg1);
        }
    }
}

public static class Messenger<T, U, V>
{
    private static Dictionary<string, Callback<T, U, V>> table = new Dictionary<string, Callback<T, U, V>>();

    public static void AddListener(string key, Callback<T, U, V> handler)
    {
        table.TryGetValue(key, out Callback<T, U, V> old);
        table[key] = old + handler;
    }

    public static void RemoveListener(string key, Callback<T, U, V> handler)
    {
        if (table.TryGetValue(key, out Callback<T, U, V> old))
        {
            table[key] = old - handler;
        }
    }

    public static void Broadcast(string key, T arg1, U arg2, V arg3)
    {
        if (table.TryGetValue(key, out Callback<T, U, V> handler) && handler != null)
        {
            handler(arg1, arg2, arg3);
        }
    }
}

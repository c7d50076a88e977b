/*
 * Keeps one Delegate per key and builds multicast chains with delegate + and -, casting the stored
 * value to the typed callback on every operation. AllocDelegate seeds a missing key with null so
 * the first cast and combine succeed. Broadcasts seed keys too, so broadcasting to an unknown key
 * leaves an empty entry. The broadcast overloads that take arguments catch and log any exception
 * together with the key, including the InvalidCastException raised when the argument types differ
 * from the registered ones; the parameterless broadcast and broadcastFun let exceptions propagate.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class EventNotifyBase<K>
{
    public void add(K key, Callback callback)
    {
        AllocDelegate(key);
        // Casting null gives null and null + callback is callback, so the first add simply stores
        // it. Adding h1 then h2 gives a chain that calls h1 and then h2.
        table[key] = (Callback)table[key] + callback;
    }

    public void add<T>(K key, Callback<T> callback)
    {
        AllocDelegate(key);
        table[key] = (Callback<T>)table[key] + callback;
    }

    public void add<T, U>(K key, Callback<T, U> callback)
    {
        AllocDelegate(key);
        table[key] = (Callback<T, U>)table[key] + callback;
    }

    public void add<T, U, W>(K key, Callback<T, U, W> callback)
    {
        AllocDelegate(key);
        table[key] = (Callback<T, U, W>)table[key] + callback;
    }

    public void release(K key, Callback callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        // Removing a delegate that is not in the chain leaves the chain unchanged. Removing the
        // last one leaves null but keeps the key.
        table[key] = (Callback)table[key] - callback;
    }

    public void release<T>(K key, Callback<T> callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        table[key] = (Callback<T>)table[key] - callback;
    }

    public void release<T, U>(K key, Callback<T, U> callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        table[key] = (Callback<T, U>)table[key] - callback;
    }

    public void release<T, U, W>(K key, Callback<T, U, W> callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        table[key] = (Callback<T, U, W>)table[key] - callback;
    }

    /// <summary>
    /// Unlike the typed release, this removes the key itself, whatever delegate type it held.
    /// </summary>
    public void release(K key)
    {
        ReleaseDelegate(key);
    }

    public void broadcast(K key)
    {
        AllocDelegate(key);
        // Keys whose chain has been emptied hold null, and this check skips them.
        if (table[key] != null)
        {
            ((Callback)table[key]).Invoke();
        }
    }

    public void broadcast<T>(K key, T arg1)
    {
        try
        {
            AllocDelegate(key);
            if (table[key] != null)
            {
                ((Callback<T>)table[key]).Invoke(arg1);
            }
        }
        catch (Exception e)
        {
            // The message is the exception text followed by the key in brackets, for example
            // "...:[12]".
            Debug.LogError(string.Format("{0}:[{1}]", e.ToString(), key));
        }
    }

    public void broadcast<T, U>(K key, T arg1, U arg2)
    {
        try
        {
            AllocDelegate(key);
            if (table[key] != null)
            {
                ((Callback<T, U>)table[key]).Invoke(arg1, arg2);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}:[{1}]", e.ToString(), key));
        }
    }

    public void broadcast<T, U, W>(K key, T arg1, U arg2, W arg3)
    {
        try
        {
            AllocDelegate(key);
            if (table[key] != null)
            {
                ((Callback<T, U, W>)table[key]).Invoke(arg1, arg2, arg3);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0}:[{1}]", e.ToString(), key));
        }
    }

 public void addFun<T>(K key, Function<T> callback)
    {
        AllocDelegate(key);
        table[key] = (Function<T>)table[key] + callback;
    }

    public void addFun<T, U>(K key, Function<T, U> callback)
    {
        AllocDelegate(key);
        table[key] = (Function<T, U>)table[key] + callback;
    }

    public void releaseFun<T>(K key, Function<T> callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        table[key] = (Function<T>)table[key] - callback;
    }

    public void releaseFun<T, U>(K key, Function<T, U> callback)
    {
        if (!table.ContainsKey(key))
        {
            return;
        }

        table[key] = (Function<T, U>)table[key] - callback;
    }

    public T broadcastFun<T>(K key)
    {
        AllocDelegate(key);
        // With no handlers, default(T) is returned; with several, only the last result survives.
        if (table[key] != null)
        {
            return ((Function<T>)table[key]).Invoke();
        }

        return default(T);
    }

    public T broadcastFun<T, U>(K key, U arg1)
    {
        AllocDelegate(key);
        if (table[key] != null)
        {
            return ((Function<T, U>)table[key]).Invoke(arg1);
        }

        return default(T);
    }

    public void CleanUp()
    {
        // Drops every key and handler; later adds start fresh with any delegate type.
        table.Clear();
    }

    void AllocDelegate(K key)
    {
        if (!table.ContainsKey(key))
        {
            table.Add(key, null);
        }
    }

    void ReleaseDelegate(K key)
    {
        if (table.ContainsKey(key))
        {
            table[key] = null;
            table.Remove(key);
        }
    }
    /// <summary>
    /// Values are Callback, Callback&lt;...&gt; or Function&lt;...&gt; delegates, or null. The
    /// first add for a key fixes which type later operations must cast to.
    /// </summary>
    private Dictionary<K, Delegate> table = new Dictionary<K, Delegate>();
}

/*
 * Exposes a ushort-keyed event bus as static methods that forward to the EventNotifyBase<ushort>
 * owned by the EventNotify component found in the scene. Inst locates that component lazily with
 * FindObjectOfType and caches it. Each static wrapper returns silently, or returns default(T) for
 * BroadcastmsgFun, when no component exists, so subscriptions and broadcasts made before one is
 * present are dropped. OnDestroy clears the handler table and the cached reference.
 */
using UnityEngine;

public class EventNotify : MonoBehaviour
{
    public static EventNotify Inst
    {
        get
        {
            if (mInst == null)
            {
                GameObject obj = GameObject.Find("__EventNotify");
                // The instance is resolved by type search, and that search repeats on every access
                // while none is found.
                Object temp = FindObjectOfType(typeof(EventNotify));

                if (temp != null)
                {
                    mInst = temp as EventNotify;
                }
            }

            return mInst;
        }
    }

    /// <summary>
    /// A key must be added, released and broadcast with one delegate type. Adding a different type
    /// to the same key throws inside EventNotifyBase when the stored delegate is cast.
    /// </summary>
    public static void Add(ushort key, Callback callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.add(key, callback);
    }

    public static void Add<T>(ushort key, Callback<T> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.add<T>(key, callback);
    }

    public static void Add<T, U>(ushort key, Callback<T, U> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.add<T, U>(key, callback);
    }

    public static void Add<T, U, W>(ushort key, Callback<T, U, W> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.add<T, U, W>(key, callback);
    }

    public static void AddFun<T>(ushort key, Function<T> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.addFun<T>(key, callback);
    }

    /// <summary>
    /// Drops every handler of every type under the key at once.
    /// </summary>
    public static void Release(ushort key)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.release(key);
    }

    public static void Release(ushort key, Callback callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.release(key, callback);
    }

    public static void Release<T>(ushort key, Callback<T> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.release<T>(key, callback);
    }

    public static void Release<T, U>(ushort key, Callback<T, U> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.release<T, U>(key, callback);
    }

    public static void Release<T, U, W>(ushort key, Callback<T, U, W> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.release<T, U, W>(key, callback);
    }

    public static void ReleaseFun<T>(ushort key, Function<T> callback)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.releaseFun<T>(key, callback);
    }

    /// <summary>
    /// Unlike the overloads that take arguments, this parameterless broadcast does not catch
    /// exceptions from handlers.
    /// </summary>
    public static void Broadcastmsg(ushort key)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.broadcast(key);
    }

    public static void Broadcastmsg<T>(ushort key, T arg1)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.broadcast<T>(key, arg1);
    }

    public static void Broadcastmsg<T, U>(ushort key, T arg1, U arg2)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.broadcast<T, U>(key, arg1, arg2);
    }

    public static void Broadcastmsg<T, U, W>(ushort key, T arg1, U arg2, W arg3)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.broadcast<T, U, W>(key, arg1, arg2, arg3);
    }

    /// <summary>
    /// When several functions are chained on the key, the value of the last one registered is
    /// returned, because a multicast delegate returns its last result.
    /// </summary>
    public static T BroadcastmsgFun<T>(ushort key)
    {
        if (Inst == null)
        {
            return default(T);
        }

        return Inst.broadcastFun<T>(key);
    }

    /// <summary>
    /// Empties the table for all keys but keeps the component and its cached reference.
    /// </summary>
    public static void CleanUpAll()
    {
        if (Inst == null)
        {
            return;
        }

        Inst.CleanUp();
    }

    /// <summary>
    /// These protected instance methods do the actual forwarding to the table, which is owned by
    /// this component.
    /// </summary>
    protected void add(ushort key, Callback callback)
    {
        notify.add(key, callback);
    }

    protected void add<T>(ushort key, Callback<T> callback)
    {
        notify.add<T>(key, callback);
    }

    protected void add<T, U>(ushort key, Callback<T, U> callback)
    {
        notify.add<T, U>(key, callback);
    }

    protected void add<T, U, W>(ushort key, Callback<T, U, W> callback)
    {
        notify.add<T, U, W>(key, callback);
    }

    protected void addFun<T>(ushort key, Function<T> callback)
    {
        notify.addFun<T>(key, callback);
    }

    protected void release(ushort key, Callback callback)
    {
        notify.release(key, callback);
    }

    protected void release<T>(ushort key, Callback<T> callback)
    {
        notify.release<T>(key, callback);
    }

    protected void release<T, U>(ushort key, Callback<T, U> callback)
    {
        notify.release<T, U>(key, callback);
    }

    protected void release<T, U, W>(ushort key, Callback<T, U, W> callback)
    {
        notify.release<T, U, W>(key, callback);
    }

    protected void release(ushort key)
    {
        notify.release(key);
    }

    protected void releaseFun<T>(ushort key, Function<T> callback)
    {
        notify.releaseFun<T>(key, callback);
    }

    protected void broadcast(ushort key)
    {
        notify.broadcast(key);
    }

    protected void broadcast<T>(ushort key, T arg1)
    {
        notify.broadcast<T>(key, arg1);
    }

    protected void broadcast<T, U>(ushort key, T arg1, U arg2)
    {
        notify.broadcast<T, U>(key, arg1, arg2);
    }

    protected void broadcast<T, U, W>(ushort key, T arg1, U arg2, W arg3)
    {
        notify.broadcast<T, U, W>(key, arg1, arg2, arg3);
    }

    protected T broadcastFun<T>(ushort key)
    {
        return notify.broadcastFun<T>(key);
    }



    /// <summary>
    /// The older cached instance is destroyed. This one is not stored here; Inst finds it by search
    /// on the next access.
    /// </summary>
    protected void Awake()
    {
        if (mInst != null && mInst != this)
        {
            Destroy(mInst);
        }
    }

    /// <summary>
    /// Clearing mInst lets the next access to Inst search the scene again.
    /// </summary>
    protected void OnDestroy()
    {
        CleanUp();

        mInst = null;
    }

    public void CleanUp()
    {
        notify.CleanUp();
    }

    static EventNotify mInst = null;
    /// <summary>
    /// Each EventNotify has its own table, so handlers do not carry over to a replacement
    /// component.
    /// </summary>
    private EventNotifyBase<ushort> notify = new EventNotifyBase<ushort>();
}

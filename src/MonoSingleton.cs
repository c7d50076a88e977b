/*
 * Keeps one component per type T: the instance getter creates a GameObject named after T with T
 * attached when none is registered, and Awake registers the first T to wake, calls Init, and may
 * keep it across scene loads. Any later T removes itself, and OnDestroy calls DisInit and clears
 * the slot only for the registered one.
 */
using System.Reflection;
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance = null;

    public static T instance
    {
        get
        {
            if (m_Instance == null)
            { 
                m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
            m_Instance.Init();
            var attrs = typeof(T).GetCustomAttributes(typeof(SingletonAttribute), true);
            if (attrs.Length != 0)
            {
                var singletonAttr = (SingletonAttribute)attrs[0];
                // Persisting happens only for a root object whose class carries
                // SingletonAttribute(false); without the attribute the instance is unloaded with
                // its scene.
                if (!transform.parent && singletonAttr?.DestroyOnLoad == false)
                    DontDestroyOnLoad(gameObject);
            }
        }
        else
        {
            // Removes only this component; its GameObject stays in the scene.
            Destroy(this);
        }
    }

    protected virtual void Init() { }
    protected virtual void DisInit() { }
    void OnDestroy()
    {
        if(m_Instance == this)
        {
            DisInit();
            m_Instance = null;
        }
    }
}

[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
public class SingletonAttribute : System.Attribute
{
    public bool DestroyOnLoad { get; private set; }
    public SingletonAttribute(bool destroyOnLoad) => DestroyOnLoad = destroyOnLoad;
}

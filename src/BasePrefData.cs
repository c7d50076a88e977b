/*
 * Keeps one instance per type T, loaded lazily from PlayerPrefs as JSON under the type's name.
 * Save writes the instance back, and Clear deletes the key and resets the instance.
 */
using UnityEngine;

public abstract class BasePrefData<T>
{
	protected static T instance;
	static protected string Key { get; private set; }
	public static T Instance
	{
		get
		{
			if (string.IsNullOrEmpty(Key))
			{
				Key = typeof(T).Name;
			}

			if (instance == null)
			{
				// A missing key falls back to "{}". T must derive from BasePrefData<T>, or the
				// cast yields null before OnLoad.
				instance = JsonHelper.FromJson<T>(PlayerPrefs.GetString(Key, "{}"), false);
				(instance as BasePrefData<T>).OnLoad();
			}

			return instance;
		}
		protected set
		{
			instance = value;
		}

	}

	public void Save()
	{
		PlayerPrefs.SetString(Key, JsonHelper.ToJson(instance, false));
	}

	protected virtual void OnLoad()
	{ }

	public void Clear()
	{
		PlayerPrefs.DeleteKey(Key);
		instance = JsonHelper.FromJson<T>("{}", false);
	}
}

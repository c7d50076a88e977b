using System.Collections.Generic;

/// <summary>
/// Base of the reference tables. Instance is created on first use and stays empty until MgrRefData
/// hands it the text of Resources/RefData/AssetPath: a JSON array of rows named by TData's fields.
/// </summary>
public abstract class BaseRefDataSingleton<TList, TData> where TList : BaseRefDataSingleton<TList, TData>, new()
{
    private static TList instance;

    public static TList Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TList();
            }
            return instance;
        }
    }

    public List<TData> refList = new List<TData>();

    public abstract string AssetPath { get; }

    /// <summary>
    /// Replaces the rows with those of the JSON text, then runs OnLoaded.
    /// </summary>
    public void Load(string json)
    {
        refList = JsonHelper.FromJson<List<TData>>(json, true) ?? new List<TData>();
        OnLoaded();
    }

    protected virtual void OnLoaded()
    {
    }
}

/*
 * Init builds a list pairing each table's asset name with its Load method, and LoadAsync requests
 * every asset at once from that list. Init must run first: with an empty list no request is made
 * and onLoaded never runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads every reference table from Resources/RefData. The files arrive on later frames; once the
/// last one is in, the tables are filled in the order Init lists them, HadLoad turns true and the
/// callback runs.
/// </summary>
public class MgrRefData : BaseSingleton<MgrRefData>
{
    public bool HadLoad { get; private set; }

    private List<KeyValuePair<string, Action<string>>> tables = new List<KeyValuePair<string, Action<string>>>();

    public void Init()
    {
        // Clearing keeps a repeated Init from listing tables twice.
        tables.Clear();
        Add(RefLanguageList.Instance);
        Add(RefItemList.Instance);
        Add(RefRoleList.Instance);
        Add(RefRankList.Instance);
        Add(RefRankToUnLockList.Instance);
        Add(RefRelicList.Instance);
        Add(RefTaskList.Instance);
        Add(RefRandomNameList.Instance);
        Add(RefRandomAttrList.Instance);
        Add(RefAdsWeaponList.Instance);
        Add(RefAdsBuffList.Instance);
        Add(RefEnemiesList.Instance);
        Add(RefDropList.Instance);
        Add(RefIdleTrainingList.Instance);
        Add(RefIdleTutorialMissionList.Instance);
        Add(RefIdleDecorateList.Instance);
    }

    private void Add<TList, TData>(BaseRefDataSingleton<TList, TData> table) where TList : BaseRefDataSingleton<TList, TData>, new()
    {
        tables.Add(new KeyValuePair<string, Action<string>>(table.AssetPath, table.Load));
    }

    public void LoadAsync(Callback onLoaded)
    {
        var texts = new string[tables.Count];
        int left = tables.Count;
        for (int i = 0; i < tables.Count; i++)
        {
            // A copy of i, because the completion lambdas run later and would otherwise all see
            // the final loop value.
            int index = i;
            ResourceRequest request = Resources.LoadAsync<TextAsset>("RefData/" + tables[i].Key);
            request.completed += op =>
            {
                texts[index] = ((TextAsset)request.asset).text;
                // Only the last completion passes: with 16 tables, the first 15 return here.
                if (--left > 0)
                {
                    return;
                }
                // Texts are stored by index, so tables load in Init's order whatever order the
                // files arrive in.
                for (int j = 0; j < tables.Count; j++)
                {
                    tables[j].Value(texts[j]);
                }
                HadLoad = true;
                onLoaded?.Invoke();
            };
        }
    }
}

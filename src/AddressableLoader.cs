/*
 * Wraps Unity Addressables loading in callback form. Load fetches one asset by key. LoadAssets
 * first resolves a label to resource locations, then loads every matching asset and calls onLoaded
 * once per asset. Release hands a loaded object back to Addressables.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using System;

public static class AddressableLoader
{
    public static void Load<T>(string key, Action<T> onLoaded) where T : UnityEngine.Object
    {
        Addressables.LoadAssetAsync<T>(key).Completed += (obj) =>
        {
            // The callback receives obj.Result without any check of the operation status.
            onLoaded?.Invoke(obj.Result);
        };
    }

    public static void LoadAssets<T>(string label, Action<T> onLoaded) where T : UnityEngine.Object
    {
        Addressables.LoadResourceLocationsAsync(label).Completed += op =>
        {
            // A failed location lookup ends here, and onLoaded is never called.
            if (op.Status == AsyncOperationStatus.Failed)
                return;

            // The lookup result is copied into a list, which LoadAssetsAsync takes together with
            // the per-asset callback.
            var call = new System.Collections.Generic.List<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>(op.Result);
            var handle = Addressables.LoadAssetsAsync(call, onLoaded);
            handle.Completed += op2 =>
            {

            };
        };
    }

    public static void Release<T>(T go) where T : UnityEngine.Object
    {
        Addressables.Release(go);
    }
}

// Stand-in for Unity's Addressables package (not available here). No bundles exist: an asset loads as
// Resources.Load gives it (a blank asset or placeholder prefab named after its key, or a shipped data
// file); a label names the keys the host registered in Addressables.Labels; a scene loads through
// SceneManager.Load. Every operation completes at the start of the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>Yield it in a coroutine to wait for it; Completed handlers added after it finished run at once.</summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        sealed class State
        {
            public TObject result;
            public AsyncOperationStatus status;
            public Action<AsyncOperationHandle<TObject>> completed;
        }
        readonly State state;

        internal AsyncOperationHandle(Func<TObject> work)
        {
            var s = state = new State();
            var self = this;
            new AsyncOperation().Queue(() =>
            {
                try { s.result = work(); s.status = AsyncOperationStatus.Succeeded; }
                catch (Exception e) { s.status = AsyncOperationStatus.Failed; Engine.Report(e); }
                var handlers = s.completed;
                s.completed = null;
                if (handlers != null)
                    foreach (Action<AsyncOperationHandle<TObject>> h in handlers.GetInvocationList())
                    {
                        try { h(self); } catch (Exception e) { Engine.Report(e); }
                    }
            });
        }

        public TObject Result => state.result;
        public AsyncOperationStatus Status => state.status;
        public bool IsDone => state.status != AsyncOperationStatus.None;
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (IsDone) value(this); else state.completed += value; }
            remove { state.completed -= value; }
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Label → the keys carrying it (the host's scene table fills the "Scene" label); empty by default.</summary>
        public static readonly Dictionary<string, List<string>> Labels = new Dictionary<string, List<string>>();

        sealed class Location : IResourceLocation
        {
            public string PrimaryKey { get; set; }
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
            => new AsyncOperationHandle<TObject>(() => (TObject)(object)Resources.Load(key.ToString(), typeof(TObject)));

        /// <summary>The locations of the keys registered for the label (none for an unknown label).</summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
            => new AsyncOperationHandle<IList<IResourceLocation>>(() => (Labels.TryGetValue(key.ToString(), out var keys) ? keys : new List<string>())
                .Select(k => (IResourceLocation)new Location { PrimaryKey = k }).ToList());

        /// <summary>Loads each location's asset, calling back once per asset.</summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IList<IResourceLocation> locations, Action<TObject> callback)
            => new AsyncOperationHandle<IList<TObject>>(() =>
            {
                var list = new List<TObject>();
                foreach (var loc in locations)
                {
                    var asset = (TObject)(object)Resources.Load(loc.PrimaryKey, typeof(TObject));
                    list.Add(asset);
                    try { callback?.Invoke(asset); } catch (Exception e) { Engine.Report(e); }
                }
                return list;
            });

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
            => new AsyncOperationHandle<SceneInstance>(() => { SceneManager.Load(key.ToString(), loadMode); return new SceneInstance(); });

        /// <summary>Nothing to unload: blank assets stay cached by Resources.</summary>
        public static void Release<TObject>(TObject obj) { }
    }
}

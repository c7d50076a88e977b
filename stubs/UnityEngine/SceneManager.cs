// Stand-in for Unity's SceneManager (engine not available here): a scene is built from the host's
// scene table (stubs/Player/Scenes.cs); a Single load replaces the loaded scenes' objects (those kept
// by DontDestroyOnLoad stay), an Additive load adds one; sceneLoaded is raised after the scene woke.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(int handle, string name, int buildIndex) { this.handle = handle; this.name = name; this.buildIndex = buildIndex; }
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects() { int h = this.handle; return Engine.Roots().Where(g => g.sceneRef.handle == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        static Scene active;
        static int nextHandle;

        /// <summary>Builds the named scene's objects (set by the host: its scene table).</summary>
        public static Action<string> Builder;
        /// <summary>The scenes in build order (set by the host).</summary>
        public static string[] BuildScenes = new string[0];

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => loaded[index];

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(BuildScenes[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new AsyncOperation().Queue(() => Load(sceneName, mode));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(BuildScenes[sceneBuildIndex], mode);

        /// <summary>Loads a scene now (the Addressables stand-in loads its additive map scenes through here too).</summary>
        public static Scene Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) Unload(s);
            }
            var scene = new Scene(++nextHandle, sceneName, Array.IndexOf(BuildScenes, sceneName));
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
            Engine.BeginLoad(scene);
            try { Builder?.Invoke(sceneName); }
            finally { Engine.EndLoad(); }
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try { handler(scene, mode); } catch (Exception e) { Engine.Report(e); }
                }
            return scene;
        }


        static void Unload(Scene scene)
        {
            Engine.UnloadScene(scene);
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        internal static void Reset()
        {
            loaded.Clear();
            active = default;
            sceneLoaded = null;
        }
    }
}

// Stand-in for Unity's Resources, AsyncOperation and the plain asset types (engine not available here).
// No art ships with the project: a missing asset is a blank one of the asked type named after its key;
// a TextAsset, or a ScriptableObject whose data file exists, is read from Resources/ beside the program
// (src/Resources/ copied to the output). A ScriptableObject data file names its class in "m_Script".
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        Action<AsyncOperation> completedHandlers;
        internal Action work;
        int queuedFrame;
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// Stored but never read here: a scene load still completes on the next Tick when it is
        /// false, while Unity holds the scene back at 0.9 progress until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        /// <summary>Queues the operation: it does its work and completes in the next frame, after Update.</summary>
        internal AsyncOperation Queue(Action work)
        {
            this.work = work;
            queuedFrame = Time.frameCount;
            pending.Add(this);
            return this;
        }

        internal static void Tick()
        {
            var due = pending.FindAll(op => op.queuedFrame < Time.frameCount);
            pending.RemoveAll(due.Contains);
            foreach (var op in due)
            {
                try { op.work?.Invoke(); } catch (Exception e) { Engine.Report(e); }
                op.isDone = true;
                try { op.completedHandlers?.Invoke(op); } catch (Exception e) { Engine.Report(e); }
            }
        }
        internal static void Clear() => pending.Clear();
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        readonly string content = "";
        public TextAsset() { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        /// <summary>
        /// Unity returns the asset file's raw bytes; here the text read from the file is re-encoded
        /// as UTF-8, so binary data in a .bytes file may not come back byte for byte.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
    }

    public class Texture : Object
    {
        public int width { get; set; } = 4;
        public int height { get; set; } = 4;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        /// <summary>
        /// The rect and pivot are ignored: the sprite always covers the whole texture, unlike
        /// Unity, which cuts the sprite to the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary>The folder of the shipped resources (src/Resources/ copied beside the program).</summary>
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string DataFile(string path)
        {
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, null);
        public static Object Load(string path, Type type)
        {
            string file = DataFile(path);
            if (type == null)
            {
                string script = file != null && file.EndsWith(".json") ? JToken.Parse(File.ReadAllText(file)) is JObject o ? (string)o["m_Script"] : null : null;
                type = script != null ? Type.GetType(script) : file != null ? typeof(TextAsset) : typeof(GameObject);
            }
            if (cache.TryGetValue((path, type), out var cached) && cached) return cached;
            Object asset;
            if (type == typeof(TextAsset)) asset = new TextAsset(file != null ? File.ReadAllText(file) : "");
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && file != null)
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), asset, Serializer.UnityJson);
                Serializer.Fill(asset);
            }
            else asset = Blank(type, path);
            asset.name = Path.GetFileName(path);
            cache[(path, type)] = asset;
            return asset;
        }

        /// <summary>A blank asset of the type; for a GameObject a placeholder prefab (not in any scene).</summary>
        public static Object Blank(Type type, string key)
        {
            string name = Path.GetFileName(key);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true) { isAsset = true, placeholder = true };
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            if (asset is ScriptableObject) Serializer.Fill(asset);
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, null);
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.Queue(() => request.asset = Load(path, type));
            return request;
        }

        internal static void Clear() => cache.Clear();
    }
}

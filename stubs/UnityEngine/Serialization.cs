// Stand-in for Unity's serializer (engine not available here): which fields Unity serializes, the
// filling of a placeholder's null inspector fields, the field copy of Instantiate, PlayerPrefs and
// JsonUtility (handed on to Newtonsoft.Json with Unity's field rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized is how [NonSerialized] reads

namespace UnityEngine
{
    public static class Serializer
    {
        /// <summary>Unity's rule: public or [SerializeField], not static, readonly, const or [NonSerialized], of a serializable type.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            var seen = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A compiler-generated backing field is skipped even when marked [field:
                    // SerializeField], which Unity serializes.
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (!Serializable(f.FieldType) || !seen.Add(f.Name)) continue;
                    yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            // A list of lists or of arrays, and (above) an array of lists, count as serializable
            // here, while Unity's serializer skips such nested containers.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // ---- filling as Unity's deserializer leaves a scene object or a blank prefab ----------------
        internal static void Fill(object target) => Fill(target, target as Component, new List<Type>());

        /// <summary>owner: the component whose object holds the target (a nested [Serializable] value fills into it too).</summary>
        static void Fill(object target, Component owner, List<Type> path)
        {
            path = new List<Type>(path) { target.GetType() };
            foreach (var f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || f.GetValue(target) != null) continue;
                // Unity leaves an unassigned object reference null, while here a GameObject field
                // gets a new child named after the field. A component field gets the first
                // matching component on a root object, or else a new child carrying it. Another
                // asset field gets a blank from Resources.Blank. Each new child is marked
                // placeholder.
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType) value = Activator.CreateInstance(t);
                else if (t == typeof(GameObject)) { if (owner != null) value = Child(owner, f.Name).gameObject; }
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    if (owner == null) continue;
                    value = RootComponent(t);
                    if (value == null && GameObject.CanAdd(t) && !path.Contains(t)) value = ChildWith(owner, f.Name, t, path);
                }
                else if (typeof(Object).IsAssignableFrom(t)) value = t.IsAbstract ? null : Resources.Blank(t, f.Name);
                else if (!path.Contains(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    Fill(value, owner, path);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static Component RootComponent(Type t)
        {
            foreach (var root in Engine.Roots())
                foreach (var c in root.components)
                    if (t.IsInstanceOfType(c) && !(c is Transform)) return c;
            return null;
        }

        static Transform Child(Component owner, string name)
        {
            var go = new GameObject(name, true) { isAsset = owner.gameObject.isAsset };
            go.transform.SetParent(owner.transform, false);
            go.placeholder = true;
            return go.transform;
        }

        internal static Component ChildWith(Component owner, string name, Type t, List<Type> path)
        {
            var go = new GameObject(name, true) { isAsset = owner.gameObject.isAsset };
            go.transform.SetParent(owner.transform, false);
            Component c = go.AddComponent(t);
            if (!(c is Transform)) Fill(c, c, path);
            go.placeholder = true;
            return c;
        }

        // ---- Instantiate: copy serialized fields, pointing references inside the copied hierarchy at the copies
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) nl.Add(CopyValue(item, map));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }

        // ---- JSON with Unity's rules -----------------------------------------------------------
        internal sealed class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            // Unity's serializer makes an object without calling a constructor when the class has no parameterless one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        internal static readonly JsonSerializerSettings UnityJson = new JsonSerializerSettings
        {
            ContractResolver = new UnityContract(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serializer.UnityJson);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity's FromJson rejects types derived from Object, such as MonoBehaviour, while
            // this stub builds one anyway and fills it.
            object obj = typeof(Object).IsAssignableFrom(type) ? Activator.CreateInstance(type, true) : Activator.CreateInstance(type);
            JsonConvert.PopulateObject(json, obj, Serializer.UnityJson);
            return obj;
        }
    }

    /// <summary>
    /// A dictionary. The host loads it from and writes it to PlayerPrefs.json in the working directory
    /// (FilePath set); while FilePath is null (tests) nothing touches the disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static string FilePath;

        public static void Load(string path)
        {
            FilePath = path;
            prefs = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
            foreach (var kv in raw)
                prefs[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
        }
        public static void Save()
        {
            if (FilePath != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }
}

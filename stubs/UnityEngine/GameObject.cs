// Stand-in for Unity's GameObject (engine not available here): hierarchy, components, activation
// with the lifecycle messages, and on-demand components on placeholder objects (see Engine.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComp;
        internal bool activeSelfFlag = true;
        internal bool isAsset;        // a prefab or blank asset: not in any scene, gets no messages
        internal bool placeholder;    // made by the stand-in as Unity would from a file
        internal Scene sceneRef;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types) : this(name, false, types) { }

        internal GameObject(string name, bool rect, params Type[] types)
        {
            this.name = name;
            transformComp = rect ? new RectTransform() : new Transform();
            transformComp.gameObjectRef = this;
            components.Add(transformComp);
            sceneRef = Engine.CreationScene ?? SceneManager.GetActiveScene();
            Engine.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform => transformComp;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transformComp.parentRef == null || transformComp.parentRef.gameObject.activeInHierarchy);
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Scene scene => transformComp.root.gameObject.sceneRef;
        public bool CompareTag(string t) => tag == t;

        internal void SetScene(Scene s)
        {
            sceneRef = s;
            foreach (Transform c in transformComp.children) c.gameObject.SetScene(s);
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transformComp;
            if (type == typeof(RectTransform)) return EnsureRect();
            if (type.GetCustomAttributes(typeof(RequireRectTransform), true).Length > 0) EnsureRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponentNoAdd(r) == null) AddComponent(r);
            if (placeholder) Serializer.Fill(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal RectTransform EnsureRect()
        {
            if (transformComp is RectTransform r) return r;
            var rt = new RectTransform();
            rt.CopyFrom(transformComp);
            components[components.IndexOf(transformComp)] = rt;
            transformComp = rt;
            return rt;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            if (type == typeof(RectTransform) && placeholder) return EnsureRect();
            return null;
        }

        internal static bool CanAdd(Type type) => typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            Component c = GetComponentNoAdd(type);
            // On a placeholder object, a type that can be added but is not there yet is added and
            // returned, whereas Unity's GetComponent returns null. On any other object this
            // returns null too.
            if (c == null && placeholder && CanAdd(type)) c = AddComponent(type);
            return c;
        }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)GetComponentNoAdd(typeof(T)); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component found = GetComponentsInChildren(type, includeInactive).FirstOrDefault();
            // In the same way, a missing component on a placeholder that is active (or when
            // includeInactive is true) is added to this object itself, whereas Unity returns null.
            if (found == null && placeholder && CanAdd(type) && (includeInactive || activeInHierarchy)) found = AddComponent(type);
            return found;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool inactive, List<Component> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform c in go.transformComp.children.ToArray()) Collect(c.gameObject, type, inactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transformComp; t != null; t = t.parentRef)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// The options are ignored here. Under RequireReceiver, Unity logs an error when no
        /// component has the method, but here a missing receiver passes silently.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) Engine.CallMessage(mb, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Engine.Roots().Where(g => g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    /// <summary>Marks a component type that lives on a RectTransform (the UI graphics do).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RequireRectTransform : Attribute { }
}

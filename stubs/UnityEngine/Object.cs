// Stand-in for Unity's Object (engine not available here): names, destroy at the end of the frame,
// a destroyed object equals null, Instantiate as a copy of the serialized fields, and the Find calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        /// <summary>
        /// Ids here are positive and count up from 1 in creation order, whereas Unity gives objects
        /// made at runtime negative ids.
        /// </summary>
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) && !Alive(b)) return true;
            return ReferenceEquals(a, b) && Alive(a);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Alive(obj)) return;
            if (t > 0) Engine.DestroyAt(obj, Time.time + t);
            else Engine.DestroyAtEndOfFrame(obj);
        }
        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset is destroyed here as well, whereas Unity
        /// refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (Alive(obj)) Engine.DestroyNow(obj);
        }
        /// <summary>
        /// Unity warns when the object is not a root, but here the whole hierarchy under its root
        /// is moved to the kept scene with no warning.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.SetScene(Engine.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, parent, false, true, position, rotation);
            return copy;
        }
        public static Object Instantiate(Object original) => Clone(original, null, false);

        static Object Clone(Object original, Transform parent, bool worldStays, bool placed = false, Vector3 pos = default, Quaternion rot = default)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, asset, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject copy = Engine.CloneHierarchy(srcGo, parent, worldStays, placed, pos, rot);
            if (original is GameObject) return copy;
            int index = Array.IndexOf(srcGo.components.ToArray(), original);
            return copy.components[index];
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            // As Unity does, the array is made of the asked type, so `as T[]` works on it.
            var found = Engine.FindObjects(type, false).ToArray();
            var array = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return array;
        }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
    }
}

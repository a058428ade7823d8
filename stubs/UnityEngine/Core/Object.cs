// Stand-in for Unity's Object (UnityEngine), headless: names, instance ids, Instantiate, Destroy, and Unity's "destroyed equals null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        public override int GetHashCode() { return m_InstanceId; }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored, so assets are destroyed like any other
        /// object, whereas Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsAlive(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object or its component marks its whole root tree to be kept, whereas Unity
            // only accepts root objects (or components on them) and warns otherwise; no separate
            // scene is made, only a flag that UnloadScene reads.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in FindObjectsOfType<T>()) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) list.Add(go as T);
                foreach (var c in go.m_Components) if (c is T) list.Add(c as T);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Clone(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)Clone(original, parent, false);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, false); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate<Object>(original, position, rotation, null);
        }

        static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null) return original.CloneAsset();
            var source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) CopySerializedFields(pair.Key, pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, worldSpace);
            else GameObject.Roots.Add(copy);
            copy.Activate();
            return go != null ? copy : (Object)map[comp];
        }

        /// <summary>An asset (Sprite, ScriptableObject, …) is copied field by field.</summary>
        internal virtual Object CloneAsset()
        {
            // The copy is shallow: arrays, lists and other reference fields are shared with the
            // original, and fields that are not serialized are copied too, whereas Unity copies
            // only serialized data into new containers.
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("m_InstanceId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, ++s_NextId);
            copy.name = name + "(Clone)";
            return copy;
        }

        // Unity copies the serialized fields (public or [SerializeField]) and points references
        // into the copied tree at their copies.
        static void CopySerializedFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform && !(from is RectTransform)) return;
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !IsSerializable(f.FieldType)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.GetCustomAttribute<Internal.EngineStateAttribute>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsGenericType && !typeof(UnityEventBase).IsAssignableFrom(type)) return false;
            return type.IsValueType || type.IsSerializable || typeof(UnityEventBase).IsAssignableFrom(type);
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            var o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var ev = value as UnityEventBase;
            if (ev != null) return ev.CloneFor(x => (Object)Remap(x, map));
            var type = value.GetType();
            if (type.IsArray)
            {
                var arr = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            if (type.IsValueType || type == typeof(string)) return value;
            var clone = s_MemberwiseClone.Invoke(value, null);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType)) f.SetValue(clone, Remap(f.GetValue(value), map));
            return clone;
        }
    }

    /// <summary>
    /// Only these four values are declared, while Unity's enum also has the separate hide, edit,
    /// save and unload flags.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }
}

namespace UnityEngine.Internal
{
    /// <summary>Marks a stand-in field that Instantiate copies like a serialized one.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EngineStateAttribute : Attribute { }
}

// Stand-in for Unity's GameObject (UnityEngine), headless: the object tree, active state, components, tags and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_DontDestroyOnLoad;
        bool m_ActiveSelf = true;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool ui = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            m_Transform = ui ? new RectTransform() : new Transform();
            Attach(m_Transform);
            s_Roots.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (var root in s_Roots.ToArray())
                foreach (var go in root.SelfAndDescendants()) yield return go;
        }

        internal static List<GameObject> Roots { get { return s_Roots; } }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted as a tag here and stored as given, whereas Unity refuses tags
        /// that are not defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        /// <summary>
        /// Every object reports the current active scene, including objects kept through
        /// DontDestroyOnLoad, whereas in Unity an object reports the scene it belongs to.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) OnHierarchyActiveChanged(!was);
        }

        internal void OnHierarchyActiveChanged(bool nowActive)
        {
            if (nowActive) Activate();
            else Deactivate();
        }

        /// <summary>Runs Awake/OnEnable on the components of the active part of this tree.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var go in SelfAndDescendants().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray()) (c as Behaviour)?.OnBecameActive();
            }
        }

        void Deactivate()
        {
            foreach (var go in SelfAndDescendants().ToList())
            {
                foreach (var c in go.m_Components.ToArray()) (c as Behaviour)?.OnBecameInactive();
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        internal void ReplaceTransform(RectTransform rt)
        {
            rt.CopyFrom(m_Transform);
            int i = m_Components.IndexOf(m_Transform);
            m_Components[i] = rt;
            rt.m_GameObject = this;
            var parent = m_Transform.parent;
            if (parent != null) parent.m_Children[parent.m_Children.IndexOf(m_Transform)] = rt;
            foreach (var child in m_Transform.m_Children) child.m_Parent = rt;
            m_Transform.m_Destroyed = true;
            m_Transform = rt;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!type.IsInstanceOfType(m_Transform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in req.Types) if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) (c as Behaviour)?.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in GetComponentsInChildren<T>(includeInactive)) return c;
            return default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (var go in SelfAndDescendants())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in SelfAndDescendants())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// A component without the method is skipped silently and nothing is reported when no
        /// component has it, whereas Unity's default options log an error when the message finds no
        /// receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_Components.ToArray())
            {
                var m = c.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>Finds an active object by name, or by a path of names from a root ("/A/B" or "A/B").</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in s_Roots.ToArray())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null here, as for a defined tag with no match, whereas
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return AllObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, whereas Unity throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return AllObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name);
            s_Roots.Remove(copy);
            copy.m_ActiveSelf = m_ActiveSelf;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            if (m_Transform is RectTransform) copy.ReplaceTransform(new RectTransform());
            copy.m_Transform.CopyFrom(m_Transform);
            map[m_Transform] = copy.m_Transform;
            foreach (var c in m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                map[c] = cc;
            }
            foreach (var child in m_Transform.m_Children)
            {
                var cg = child.gameObject.CloneTree(map);
                cg.m_Transform.m_Parent = copy.m_Transform;
                copy.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            // As Unity: the object's OnDisable/OnDestroy come before its children's, which are still there meanwhile.
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && !b.m_Destroyed) b.OnDestroyed(wasActive);
            }
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in m_Components.ToArray()) c.m_Destroyed = true;
            var parent = m_Transform.parent;
            m_Transform.DetachFromParent();
            s_Roots.Remove(this);
            base.DestroyNow();
            // As Unity: the parent hears that a child went.
            if (parent != null) parent.SendHierarchyMessage("OnTransformChildrenChanged");
        }

        internal static void UnloadScene()
        {
            foreach (var root in s_Roots.ToArray())
                if (!root.m_DontDestroyOnLoad) root.DestroyNow();
        }
    }
}

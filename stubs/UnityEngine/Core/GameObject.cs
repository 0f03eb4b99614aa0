// Stand-in for Unity's UnityEngine.GameObject: components, tag, layer, activation (runs Awake/OnEnable/OnDisable
// of its scripts), the component searches, and the static Find functions (active scene objects only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_IsPrefab, m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Transform()) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform t)
        {
            this.name = name;
            m_Transform = t;
            t.gameObject = this;
            m_Components.Add(t);
            EngineInternal.s_All.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored as the tag in this stub, while Unity rejects a tag that is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity accepts only 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        // Active in the hierarchy of the loaded scene (not a prefab, not destroyed): scripts run only then.
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                GameObject g = this;
                while (true)
                {
                    if (!g.m_ActiveSelf) return false;
                    Transform p = g.m_Transform.m_Parent;
                    if ((object)p == null) return !g.m_IsPrefab;
                    g = p.gameObject;
                }
            }
        }
        internal GameObject Root { get { Transform t = m_Transform; while ((object)t.m_Parent != null) t = t.m_Parent; return t.gameObject; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            EngineInternal.LiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform)) return m_Transform;
                return EngineInternal.ReplaceTransform(this, type);
            }
            // As in Unity, an object takes one Rigidbody: a second is refused with an error.
            if (type == typeof(Rigidbody) && GetComponent(type) != null)
            {
                Debug.LogError("Can't add component 'Rigidbody' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            EngineInternal.FillDefaults(c);
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineInternal.AddBehaviour(mb, IsLive);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in m_Components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
            {
                T t = GetComponent<T>();
                if (t != null) return t;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T t = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components) if (c is T t) l.Add(t);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.gameObject, includeInactive, l);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform p = m_Transform; (object)p != null; p = p.m_Parent)
            {
                if (!p.gameObject.activeInHierarchy) continue;
                T t = p.gameObject.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // Only an exact name match is tested in this stub, so a path such as "Parent/Child",
            // which Unity's Find resolves, finds nothing.
            foreach (GameObject go in EngineInternal.s_All) if (go.name == name && go.IsLive) return go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply finds nothing in this stub, unlike Unity, which
            // throws.
            foreach (GameObject go in EngineInternal.s_All) if (go.m_Tag == tag && go.IsLive) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in EngineInternal.s_All) if (go.m_Tag == tag && go.IsLive) l.Add(go);
            return l.ToArray();
        }
    }
}

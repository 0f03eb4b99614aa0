// Stand-in for Unity's UnityEngine.Object: name, "destroyed equals null", Instantiate (copies the
// hierarchy, see EngineInternal.Clone), Destroy (end of frame), DestroyImmediate, DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_InstanceID; }
        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        internal Object CloneShallow()
        {
            Object c = (Object)MemberwiseClone();
            c.m_InstanceID = ++s_NextId;
            c.name = name + "(Clone)";
            return c;
        }

        public static Object Instantiate(Object original) { return EngineInternal.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineInternal.Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineInternal.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineInternal.Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineInternal.Clone(original, null, null, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineInternal.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineInternal.DestroyNow(obj); }

        // Only root GameObjects (or components on them) are kept, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (IsNull(go)) return;
            if ((object)go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_DontDestroy = true;
        }

        // Active objects of the loaded scene only (disabled components on active objects are found).
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineInternal.s_All)
            {
                if (!go.IsLive) continue;
                // For a type that both match, such as Object, only the GameObject is returned
                // here, while Unity also returns its components.
                if (type.IsInstanceOfType(go)) found.Add(go);
                else foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array a = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineInternal.s_All)
            {
                if (!go.IsLive) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }
}

// Stand-in for Unity's Object.Instantiate: copies a GameObject hierarchy as Unity's serializer would.
// Stand-in types (this assembly): every instance field but [NonSerialized] ones. Game scripts: public or
// [SerializeField] fields of a serializable type, not readonly. Lists, arrays and [Serializable] classes
// are copied deeply; references to objects inside the copied hierarchy point at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // the Serializable/NonSerialized flags are what Unity reads

namespace UnityEngine
{
    internal static partial class EngineInternal
    {
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)srcRoot == null) return original.CloneShallow();

            var map = new Dictionary<Object, Object>();
            List<GameObject> src = Subtree(srcRoot);
            foreach (GameObject s in src)
            {
                GameObject g = new GameObject(s.name, (Transform)Activator.CreateInstance(s.transform.GetType(), true));
                g.tag = s.tag;
                g.layer = s.layer;
                g.m_ActiveSelf = s.m_ActiveSelf;
                map[s] = g;
                map[s.transform] = g.transform;
                if (s != srcRoot)
                {
                    Transform pt = (Transform)map[s.transform.m_Parent];
                    g.transform.m_Parent = pt;
                    pt.m_Children.Add(g.transform);
                }
                for (int i = 1; i < s.m_Components.Count; i++)
                {
                    Component c = s.m_Components[i], n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = g;
                    g.m_Components.Add(n);
                    map[c] = n;
                }
            }
            foreach (GameObject s in src)
                foreach (Component c in s.m_Components)
                {
                    CopyFields(c, map[c], typeof(Component), map, 0);
                    FillDefaults((Component)map[c]);
                }

            GameObject root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";
            Transform rt = root.transform, st = srcRoot.transform;
            if ((object)parent != null) rt.SetParent(parent, false);
            else if ((object)st.m_Parent != null) { rt.position = st.position; rt.rotation = st.rotation; }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }

            foreach (GameObject s in src)
                foreach (Component c in s.m_Components)
                    if (map[c] is MonoBehaviour mb) AddBehaviour(mb, false);
            LiveChanged(root, false);
            return map[original];
        }

        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static bool IsSystem(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
        // Whether Unity would serialize a field of this type in a game script.
        static bool Serializable(Type t)
        {
            if (s_Serializable.TryGetValue(t, out bool r)) return r;
            // Arrays and Lists count as serializable when their element type does, so a field
            // holding an array or List of arrays or Lists passes here and is copied to the clone.
            // Unity does not serialize such nested containers. Its Instantiate would leave that
            // field as the clone's own field initializer sets it.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
            else if (t.IsArray) r = t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) r = Serializable(t.GetGenericArguments()[0]);
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || IsSystem(t)) r = false;
            else r = t.Assembly == s_Stubs || (t.Attributes & TypeAttributes.Serializable) != 0;
            return s_Serializable[t] = r;
        }

        static readonly Dictionary<(Type, Type), List<FieldInfo>> s_Fields = new Dictionary<(Type, Type), List<FieldInfo>>();
        static List<FieldInfo> Fields(Type type, Type stop)
        {
            if (s_Fields.TryGetValue((type, stop), out List<FieldInfo> l)) return l;
            l = new List<FieldInfo>();
            for (Type t = type; t != null && t != stop && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (t.Assembly == s_Stubs || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) l.Add(f);
                }
            return s_Fields[(type, stop)] = l;
        }

        // Unity's serializer never leaves a serialized string, array, list or serializable class field of a script null.
        internal static void FillDefaults(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType(), typeof(Component)))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == s_Stubs || typeof(Object).IsAssignableFrom(t) || t.IsValueType || f.GetValue(c) != null) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else try { f.SetValue(c, Activator.CreateInstance(t, true)); } catch (MissingMethodException) { }
            }
        }

        static void CopyFields(object from, object to, Type stop, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType(), stop)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || depth > 10) return v;
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (IsSystem(t))
            {
                // other collections (only stand-ins keep them in copied fields): a shallow copy of their own
                if (!t.IsValueType && t.IsGenericType && v is IEnumerable)
                    try { return Activator.CreateInstance(t, v); } catch (Exception) { }
                return v;
            }
            if (t.IsValueType && t.Assembly == s_Stubs) return v;
            object c = v;   // a boxed struct is already a copy
            if (!t.IsValueType)
            {
                try { c = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { c = RuntimeHelpers.GetUninitializedObject(t); }
            }
            CopyFields(v, c, typeof(object), map, depth + 1);
            return c;
        }
    }
}

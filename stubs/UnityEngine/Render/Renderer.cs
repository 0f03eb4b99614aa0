// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: enabled, materials
// (`material` gives the renderer its own copy), and isVisible from the main camera's view, with
// OnBecameVisible/OnBecameInvisible sent to the object's scripts when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly List<Renderer> s_All = new List<Renderer>();

        bool m_Enabled = true;
        Material[] m_Materials = new Material[0]; // replaced, never changed in place (clones share it)
        [NonSerialized] Material m_Instance;      // the copy `material` made for this renderer
        [NonSerialized] bool m_Visible;

        public Renderer() { s_All.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Visible; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] m = new Material[Math.Max(1, m_Materials.Length)];
                Array.Copy(m_Materials, m, m_Materials.Length);
                m[0] = value;
                m_Materials = m;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity: the first read copies the shared material and the renderer uses the copy from then on.
        public Material material
        {
            get
            {
                Material s = sharedMaterial;
                if (s == null) return null;
                if (!ReferenceEquals(s, m_Instance))
                {
                    m_Instance = new Material(s);
                    m_Instance.name = s.name + " (Instance)";
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { sharedMaterial = value; }
        }

        // Called by the engine once per frame after LateUpdate.
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            HashSet<GameObject> scene = new HashSet<GameObject>(EngineInternal.SceneObjects());
            for (int i = 0; i < s_All.Count; i++)
            {
                Renderer r = s_All[i];
                GameObject go = (object)r == null ? null : r.gameObject;
                if (r == null || (!ReferenceEquals(go, null) && go == null)) { s_All.RemoveAt(i--); continue; }
                if (ReferenceEquals(go, null) || !scene.Contains(go)) continue;
                bool vis = cam != null && r.m_Enabled && go.activeInHierarchy && cam.InView(r.transform.position);
                if (vis == r.m_Visible) continue;
                r.m_Visible = vis;
                EngineInternal.SendMessage(go, vis ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }

        internal static void ResetState()
        {
            s_All.Clear();
            RenderSettings.ResetState();
            Graphic.ResetState();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}

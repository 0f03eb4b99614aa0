// Stand-in for Unity's UnityEngine.Mesh, MeshFilter and CombineInstance: vertices and triangles per
// submesh, and CombineMeshes that really joins meshes (moved by each instance's matrix).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        // All submeshes' triangles; setting makes a single submesh.
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
            // Indices are not checked against the vertex count; Unity refuses triangles that point
            // past the last vertex and logs an error.
            set { m_SubMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
        }

        public int[] GetTriangles(int submesh)
        {
            // A submesh index out of range gives an empty array here with no message, while Unity
            // logs an error.
            return submesh >= 0 && submesh < m_SubMeshes.Count ? (int[])m_SubMeshes[submesh].Clone() : new int[0];
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                foreach (Vector3 v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                int[] tris = ci.mesh.GetTriangles(ci.subMeshIndex);
                for (int i = 0; i < tris.Length; i++) tris[i] += offset;
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
            }
            m_Vertices = verts.ToArray();
            if (mergeSubMeshes) subs.Add(merged.ToArray());
            if (subs.Count == 0) subs.Add(new int[0]);
            m_SubMeshes = subs;
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.m_Vertices = m_Vertices;
            m.m_SubMeshes = new List<int[]>(m_SubMeshes);
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] Mesh m_Own; // the copy `mesh` made for this filter

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // As in Unity: reading gives the filter its own copy (a new empty mesh when it has none).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || !ReferenceEquals(m_Mesh, m_Own))
                {
                    m_Own = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
                    m_Mesh = m_Own;
                }
                return m_Own;
            }
            set { m_Mesh = value; }
        }
    }
}

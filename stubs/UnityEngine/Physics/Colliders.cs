// Stand-in for Unity's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider): enabled,
// isTrigger and a plain world-space shape taken from the transform (position, rotation, lossyScale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();
        [System.NonSerialized] internal int m_SeenStep = -10, m_ActiveStep = -10;
        [System.NonSerialized] internal bool m_JustEnabled;

        public Collider() { s_All.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // Plain base shape: a unit box of the object (MeshCollider uses it).
        internal virtual PhysShape Shape() { return PhysShape.Box(transform, Vector3.zero, Vector3.one); }

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override PhysShape Shape() { return PhysShape.Box(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override PhysShape Shape()
        {
            Vector3 s = transform.lossyScale;
            return PhysShape.Sphere(transform.TransformPoint(center), radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // 0 x, 1 y, 2 z
        internal override PhysShape Shape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? Mathf.Abs(s.x) : direction == 2 ? Mathf.Abs(s.z) : Mathf.Abs(s.y);
            float r = radius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float half = Mathf.Max(0f, height * along * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
            return PhysShape.Capsule(c - d, c + d, r);
        }
    }

    // Plain: the shape is the object's unit box (scaled by the transform), not the mesh.
    public class MeshCollider : Collider
    {
    }
}

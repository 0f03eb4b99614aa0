// Stand-in for Unity's physics geometry (internal to the stand-in): a collider as a world-space shape, that is a
// core (point, segment or oriented box) grown by a radius, with overlap, closest-point and ray tests.
namespace UnityEngine
{
    internal sealed class PhysShape
    {
        const float Eps = 1e-4f;
        public Collider col;
        public Rigidbody body;
        public int kind;                         // 0 sphere (point core), 1 capsule (segment core), 2 box
        public Vector3 c, b;                     // point / segment ends (c..b) / box centre (c)
        public readonly Vector3[] ax = new Vector3[3];
        public readonly float[] e = new float[3];
        public float r;
        public Vector3 bc;                       // bounding sphere
        public float br;

        public static PhysShape Sphere(Vector3 centre, float radius)
        {
            var s = new PhysShape { kind = 0, c = centre, r = radius };
            return s.Done();
        }

        public static PhysShape Capsule(Vector3 a, Vector3 b, float radius)
        {
            if ((b - a).sqrMagnitude < 1e-12f) return Sphere(a, radius);
            var s = new PhysShape { kind = 1, c = a, b = b, r = radius };
            return s.Done();
        }

        public static PhysShape Box(Transform t, Vector3 centre, Vector3 size)
        {
            var s = new PhysShape { kind = 2, c = t.TransformPoint(centre) };
            Quaternion q = t.rotation;
            Vector3 ls = t.lossyScale;
            s.ax[0] = q * Vector3.right; s.ax[1] = q * Vector3.up; s.ax[2] = q * Vector3.forward;
            s.e[0] = Mathf.Abs(size.x * ls.x) * 0.5f;
            s.e[1] = Mathf.Abs(size.y * ls.y) * 0.5f;
            s.e[2] = Mathf.Abs(size.z * ls.z) * 0.5f;
            return s.Done();
        }

        PhysShape Done()
        {
            if (kind == 0) { bc = c; br = r; }
            else if (kind == 1) { bc = (c + b) * 0.5f; br = (b - c).magnitude * 0.5f + r; }
            else { bc = c; br = Mathf.Sqrt(e[0] * e[0] + e[1] * e[1] + e[2] * e[2]); }
            return this;
        }

        // Closest point of the core to p.
        public Vector3 Closest(Vector3 p)
        {
            if (kind == 0) return c;
            if (kind == 1)
            {
                Vector3 d = b - c;
                return c + d * Mathf.Clamp01(Vector3.Dot(p - c, d) / d.sqrMagnitude);
            }
            Vector3 v = p - c, q = c;
            for (int i = 0; i < 3; i++) q += ax[i] * Mathf.Clamp(Vector3.Dot(v, ax[i]), -e[i], e[i]);
            return q;
        }

        public float Dist(Vector3 p) { return (p - Closest(p)).magnitude - r; }

        // Whether two shapes touch; point is a point between their surfaces, normal points from b to a.
        public static bool Overlap(PhysShape a, PhysShape b, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            float rr = a.br + b.br + Eps;
            if ((a.bc - b.bc).sqrMagnitude > rr * rr) return false;
            bool flip = false;
            if (a.kind > b.kind) { var t = a; a = b; b = t; flip = true; }
            Vector3 pa, pb;
            if (a.kind == 2)
            {
                if (!BoxBox(a, b)) return false;
                pa = a.Closest(b.c); pb = b.Closest(pa);
            }
            else if (a.kind == 0) { pa = a.c; pb = b.Closest(pa); }
            else
            {
                // distance to a convex core is convex along the segment: ternary search
                float lo = 0f, hi = 1f;
                Vector3 d = a.b - a.c;
                for (int i = 0; i < 40; i++)
                {
                    float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                    Vector3 p1 = a.c + d * m1, p2 = a.c + d * m2;
                    if ((p1 - b.Closest(p1)).sqrMagnitude < (p2 - b.Closest(p2)).sqrMagnitude) hi = m2; else lo = m1;
                }
                pa = a.c + d * ((lo + hi) * 0.5f); pb = b.Closest(pa);
            }
            float dist = (pb - pa).magnitude;
            if (a.kind != 2 && dist > a.r + b.r + Eps) return false;
            if (dist > 1e-6f)
            {
                Vector3 n = (pb - pa) / dist;
                point = pa + n * ((a.r + dist - b.r) * 0.5f);
                normal = flip ? n : -n;
            }
            else { point = pa; normal = flip ? Vector3.up : Vector3.down; }
            return true;
        }

        static bool BoxBox(PhysShape a, PhysShape b)
        {
            Vector3 d = b.c - a.c;
            for (int i = 0; i < 3; i++)
            {
                if (Sep(a, b, d, a.ax[i]) || Sep(a, b, d, b.ax[i])) return false;
                for (int j = 0; j < 3; j++)
                {
                    Vector3 l = Vector3.Cross(a.ax[i], b.ax[j]);
                    if (l.sqrMagnitude > 1e-6f && Sep(a, b, d, l.normalized)) return false;
                }
            }
            return true;
        }

        static bool Sep(PhysShape a, PhysShape b, Vector3 d, Vector3 l)
        {
            return Mathf.Abs(Vector3.Dot(d, l)) > Proj(a, l) + Proj(b, l) + Eps;
        }

        static float Proj(PhysShape s, Vector3 l)
        {
            float p = 0f;
            for (int i = 0; i < 3; i++) p += Mathf.Abs(Vector3.Dot(s.ax[i], l)) * s.e[i];
            return p;
        }

        // Ray from o along unit dir; a ray starting inside the shape does not hit it (as in Unity).
        public bool Ray(Vector3 o, Vector3 dir, float max, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            Vector3 off = bc - o;
            float along = Vector3.Dot(off, dir);
            if (along < -br || along > max + br || (off - dir * along).sqrMagnitude > br * br) return false;
            if (kind == 2)
            {
                // slab test in the box's frame
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity, sign = 0f;
                int axis = -1;
                Vector3 v = o - c;
                for (int i = 0; i < 3; i++)
                {
                    float p = Vector3.Dot(v, ax[i]), dd = Vector3.Dot(dir, ax[i]);
                    if (Mathf.Abs(dd) < 1e-9f) { if (Mathf.Abs(p) > e[i]) return false; continue; }
                    float ta = (-e[i] - p) / dd, tb = (e[i] - p) / dd, s = -1f;
                    if (ta > tb) { float x = ta; ta = tb; tb = x; s = 1f; }
                    if (ta > t0) { t0 = ta; axis = i; sign = s; }
                    if (tb < t1) t1 = tb;
                    if (t0 > t1) return false;
                }
                if (axis < 0 || t0 < 0f || t0 > max) return false;
                t = t0; n = ax[axis] * sign;
                return true;
            }
            // sphere tracing against the rounded core
            if (Dist(o) <= 0f) return false;
            for (int k = 0; k < 128 && t <= max; k++)
            {
                Vector3 p = o + dir * t;
                float d = Dist(p);
                if (d < Eps) { n = (p - Closest(p)).normalized; return true; }
                t += d;
            }
            return false;
        }
    }
}

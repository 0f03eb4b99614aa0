// Stand-in for Unity's UnityEngine.Physics (with RaycastHit, Collision, ContactPoint): ray, line and sphere queries
// against the enabled colliders of active scene objects, and the plain fixed step that the engine stand-in runs:
// bodies move, and OnTriggerEnter/OnTriggerExit/OnCollisionEnter go to the scripts. No collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                if (rb != null) return rb.transform;
                return collider != null ? collider.transform : null;
            }
        }
    }

    /// <summary>
    /// Unlike Unity's ContactPoint, which also gives thisCollider, otherCollider and separation,
    /// this stub has only point and normal.
    /// </summary>
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // What a receiver collided with: the other collider (and its body).
    public class Collision
    {
        /// <summary>
        /// Only the other collider, its body and a single contact are kept. Unity's Collision also
        /// reports relativeVelocity, impulse and contactCount, which this stub lacks.
        /// </summary>
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal ContactPoint[] m_Contacts;
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Body; } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : m_Collider.gameObject; } }
        public Transform transform { get { return m_Body != null ? m_Body.transform : m_Collider.transform; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        sealed class Pair { public Collider a, b; public bool trigger; }
        static Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>();
        static int s_Step;

        static bool Alive(Component c) { return c != null && c.gameObject != null; }
        static bool On(Collider c) { return Alive(c) && c.enabled && c.gameObject.activeInHierarchy; }
        static bool Dead(Object o) { return o.m_Destroyed; }   // pruned only when destroyed (not while being set up)

        static HashSet<GameObject> Scene()
        {
            return new HashSet<GameObject>(EngineInternal.SceneObjects(), ReferenceEqualityComparer.Instance);
        }

        // Enabled colliders of active scene objects; marks the steps they were seen (for "just enabled").
        static List<Collider> Active(int mask, bool mark)
        {
            var scene = Scene();
            Collider.s_All.RemoveAll(Dead);
            var list = new List<Collider>();
            foreach (Collider c in Collider.s_All)
            {
                GameObject go = c.gameObject;
                if ((object)go == null || !scene.Contains(go)) continue;
                bool on = c.enabled && go.activeInHierarchy && (mask & (1 << go.layer)) != 0;
                if (mark)
                {
                    c.m_JustEnabled = on && c.m_SeenStep == s_Step - 1 && c.m_ActiveStep != s_Step - 1;
                    c.m_SeenStep = s_Step;
                    if (on) c.m_ActiveStep = s_Step;
                }
                if (on) list.Add(c);
            }
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            foreach (Collider c in Active(layerMask, false))
            {
                float t; Vector3 n;
                if (c.Shape().Ray(origin, dir, found ? hitInfo.distance : maxDistance, out t, out n))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            PhysShape s = PhysShape.Sphere(position, radius);
            var hits = new List<Collider>();
            foreach (Collider c in Active(layerMask, false))
            {
                Vector3 p, n;
                if (PhysShape.Overlap(s, c.Shape(), out p, out n)) hits.Add(c);
            }
            return hits.ToArray();
        }

        internal static void ResetState()
        {
            s_Pairs.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            Collider.s_All.RemoveAll(Dead);
            Rigidbody.s_All.RemoveAll(Dead);
        }

        static bool Moving(Rigidbody rb)
        {
            return rb != null && (rb.velocity.sqrMagnitude > 1e-8f ||
                (rb.m_LastStep == s_Step - 1 && (rb.transform.position - rb.m_LastPos).sqrMagnitude > 1e-8f));
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        internal static void Simulate(float dt)
        {
            s_Step++;
            var scene = Scene();
            Rigidbody.s_All.RemoveAll(Dead);
            var bodies = new List<Rigidbody>();
            foreach (Rigidbody rb in Rigidbody.s_All)
                if ((object)rb.gameObject != null && scene.Contains(rb.gameObject) && rb.gameObject.activeInHierarchy) bodies.Add(rb);
            foreach (Rigidbody rb in bodies) rb.Integrate(dt, rb.m_SupportStep == s_Step - 1);

            var shapes = new List<PhysShape>();
            // Every layer takes part in the step. Unlike Unity, there is no layer collision
            // matrix, so colliders on any two layers can collide or trigger.
            foreach (Collider c in Active(AllLayers, true))
            {
                PhysShape s = c.Shape();
                s.col = c; s.body = c.attachedRigidbody;
                shapes.Add(s);
            }
            shapes.Sort((p, q) => (p.bc.x - p.br).CompareTo(q.bc.x - q.br));

            var now = new Dictionary<long, Pair>();
            var events = new List<(GameObject go, string msg, object arg)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                PhysShape a = shapes[i];
                float maxX = a.bc.x + a.br + 1e-3f;
                for (int j = i + 1; j < shapes.Count && shapes[j].bc.x - shapes[j].br <= maxX; j++)
                {
                    PhysShape b = shapes[j];
                    if (ReferenceEquals(a.col.gameObject, b.col.gameObject) || (a.body != null && ReferenceEquals(a.body, b.body))) continue;
                    Vector3 point, normal;
                    if (!PhysShape.Overlap(a, b, out point, out normal)) continue;
                    bool trig = a.col.isTrigger || b.col.isTrigger;
                    long key = Key(a.col, b.col);
                    Pair old;
                    bool fresh = !s_Pairs.TryGetValue(key, out old) || old.trigger != trig;
                    now[key] = new Pair { a = a.col, b = b.col, trigger = trig };
                    if (!trig)
                    {
                        // plain support: a dynamic body touching a static or kinematic solid stops falling next step
                        if (Dynamic(a.body) && !Dynamic(b.body)) a.body.m_SupportStep = s_Step;
                        if (Dynamic(b.body) && !Dynamic(a.body)) b.body.m_SupportStep = s_Step;
                    }
                    if (!fresh) continue;
                    if (trig)
                    {
                        // Plain host rule: unlike Unity, trigger messages do not need a Rigidbody on either side.
                        Queue(events, a, "OnTriggerEnter", b.col);
                        Queue(events, b, "OnTriggerEnter", a.col);
                    }
                    else if ((Dynamic(a.body) || Dynamic(b.body)) &&
                             (Moving(a.body) || Moving(b.body) || a.col.m_JustEnabled || b.col.m_JustEnabled))
                    {
                        // Only the entering step sends a collision message. Unlike Unity, no
                        // OnCollisionStay or OnCollisionExit is ever queued, and triggers get no
                        // OnTriggerStay.
                        Queue(events, a, "OnCollisionEnter", Hit(b, point, normal));
                        Queue(events, b, "OnCollisionEnter", Hit(a, point, -normal));
                    }
                }
            }
            // Trigger pairs that parted get OnTriggerExit; as in Unity, pairs ended by deactivating, disabling or
            // destroying a collider are forgotten without one.
            foreach (var kv in s_Pairs)
            {
                Pair p = kv.Value, n;
                if (!p.trigger || (now.TryGetValue(kv.Key, out n) && n.trigger)) continue;
                if (!On(p.a) || !On(p.b)) continue;
                Queue(events, p.a, "OnTriggerExit", p.b);
                Queue(events, p.b, "OnTriggerExit", p.a);
            }
            s_Pairs = now;
            foreach (Rigidbody rb in bodies)
                if (Alive(rb)) { rb.m_LastPos = rb.transform.position; rb.m_LastStep = s_Step; }

            foreach (var ev in events)
                if (ev.go != null && ev.go.activeInHierarchy) EngineInternal.SendMessage(ev.go, ev.msg, ev.arg);
        }

        static Collision Hit(PhysShape other, Vector3 point, Vector3 normal)
        {
            return new Collision
            {
                m_Collider = other.col, m_Body = other.body,
                m_Contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
        }

        static void Queue(List<(GameObject go, string msg, object arg)> events, PhysShape s, string msg, object arg)
        {
            Queue(events, s.col, msg, arg, s.body);
        }

        static void Queue(List<(GameObject go, string msg, object arg)> events, Collider c, string msg, object arg, Rigidbody rb = null)
        {
            // to the collider's object, and to its body's object when that is another one (as Unity does)
            if (rb == null && Alive(c)) rb = c.attachedRigidbody;
            events.Add((c.gameObject, msg, arg));
            if (rb != null && !ReferenceEquals(rb.gameObject, c.gameObject)) events.Add((rb.gameObject, msg, arg));
        }
    }
}

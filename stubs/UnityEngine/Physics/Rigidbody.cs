// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: a plain body. Forces collect until the next physics step
// (Physics.Simulate), which applies gravity, forces and drag, then moves and turns the transform. No collision response;
// the rotational inertia is plainly taken as the mass.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();
        const float MaxAngularVelocity = 7f;   // Unity's default maxAngularVelocity

        [System.NonSerialized] Vector3 m_Velocity, m_AngularVelocity, m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;
        [System.NonSerialized] internal Vector3 m_LastPos;
        [System.NonSerialized] internal int m_LastStep = -10, m_SupportStep = -10;

        public Rigidbody() { s_All.Add(this); }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / mass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / mass; break;
                default: m_DeltaV += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            switch (mode)
            {
                case ForceMode.Force: m_AngAccel += torque / mass; break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: m_DeltaW += torque / mass; break;
                default: m_DeltaW += torque; break;
            }
        }

        // Pushes away from the explosion (seen upwardsModifier lower), fading to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 p = transform.position;
            float dist = (p - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            // Distance and direction are taken from the transform's position, and no torque is
            // added; Unity measures to the nearest point on the body's colliders and applies the
            // force there, which can also spin the body.
            Vector3 dir = p - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f)), mode);
        }

        /// <summary>
        /// The rotation is set at once here, while Unity applies MoveRotation during the next
        /// physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        internal void Integrate(float dt, bool supported)
        {
            Vector3 a = m_Accel, dv = m_DeltaV, aw = m_AngAccel, dw = m_DeltaW;
            m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
            if (isKinematic) return;
            Vector3 v = m_Velocity + a * dt + dv;
            if (useGravity && !supported) v += Physics.gravity * dt;
            if (supported && v.y < 0f) v.y = 0f;   // plain rest on a solid collider: no sinking
            v *= Mathf.Clamp01(1f - drag * dt);
            Vector3 w = freezeRotation ? Vector3.zero : (m_AngularVelocity + aw * dt + dw) * Mathf.Clamp01(1f - angularDrag * dt);
            if (w.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            m_Velocity = v; m_AngularVelocity = w;
            if (v.sqrMagnitude > 0f) transform.position += v * dt;
            float wm = w.magnitude;
            if (wm > 1e-9f) transform.rotation = Quaternion.AngleAxis(wm * dt * Mathf.Rad2Deg, w / wm) * transform.rotation;
        }
    }
}

// Stand-in for Unity's UnityEngine.NavMeshAgent (Unity 5 namespace): keeps its destination and
// settings; there is no navmesh, so the desired velocity points straight at the destination.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        [NonSerialized] bool m_HasDestination;
        Vector3 m_Destination;

        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public float speed { get; set; } = 3.5f;

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasDestination = true;
            return true;
        }

        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 d = m_Destination - transform.position;
                return m_HasDestination && d.magnitude > 1e-4f ? d.normalized * speed : Vector3.zero;
            }
        }
    }
}

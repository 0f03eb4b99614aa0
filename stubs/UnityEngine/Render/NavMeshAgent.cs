// Stand-in for Unity's UnityEngine.NavMeshAgent (Unity 5 namespace): keeps its destination and
// settings; there is no navmesh.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public float speed { get; set; } = 3.5f;

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            return true;
        }
    }
}

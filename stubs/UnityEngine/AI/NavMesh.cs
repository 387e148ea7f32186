// Stand-in for the Unity engine (AI): a straight-line NavMeshAgent. There is no navigation mesh:
// the path is the straight line from the agent to its destination, followed at speed each frame.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float radius = 0.5f;
        public bool updatePosition = true;
        public bool updateRotation = true;
        [System.NonSerialized] bool m_Stopped, m_HasPath, m_Placed;
        [System.NonSerialized] Vector3 m_Destination, m_Position, m_Velocity;

        // The agent's simulated position; it starts where the transform is.
        public Vector3 nextPosition
        {
            get { Place(); return m_Position; }
            set { Place(); m_Position = value; if (updatePosition) transform.position = value; }
        }
        void Place() { if (!m_Placed) { m_Placed = true; m_Position = transform.position; } }

        public Vector3 destination { get => m_HasPath ? m_Destination : nextPosition; set => SetDestination(value); }
        /// <summary>
        /// The stub always accepts the target and returns true, unlike Unity, which returns false
        /// when the agent is not on a NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target) { Place(); m_Destination = target; m_HasPath = true; return true; }
        public bool isStopped { get => m_Stopped; set { m_Stopped = value; if (value) m_Velocity = Vector3.zero; } }
        public float remainingDistance => m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f;
        public NavMeshPath path => new NavMeshPath { corners = m_HasPath ? new[] { nextPosition, m_Destination } : new Vector3[0] };
        /// <summary>
        /// The stub always returns true, unlike Unity, which fails when no NavMesh is near the
        /// position.
        /// </summary>
        public bool Warp(Vector3 position)
        {
            m_Placed = true; m_Position = position; m_HasPath = false; m_Velocity = Vector3.zero;
            transform.position = position;
            return true;
        }

        internal override void EngineUpdate()
        {
            Place();
            float dt = Time.deltaTime;
            if (updatePosition) m_Position = transform.position; // the transform may have been moved by others
            if (!m_HasPath || m_Stopped || dt <= 0f) { m_Velocity = Vector3.zero; return; }
            Vector3 to = m_Destination - m_Position;
            float step = Mathf.Min(speed * dt, to.magnitude);
            Vector3 move = to.normalized * step;
            m_Velocity = move / dt;
            m_Position += move;
            if (updatePosition) transform.position = m_Position;
            Vector3 flat = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}

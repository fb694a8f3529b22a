// Stand-in for UnityEngine.AI.NavMeshAgent (with OffMeshLink, OffMeshLinkData and NavMeshObstacle): at each physics
// step an enabled agent walks straight towards its destination at its speed until it is within the stopping distance,
// where its path ends. Paths are straight lines worked out at once, so none is pending and no agent is on a link.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool hasDestination, stopped;
        Vector3 target;
        float remaining;

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity { get; set; }

        NavMeshAgent() { Physics.Register(this); }

        public bool hasPath { get { return hasDestination; } }
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
        public float remainingDistance { get { return remaining; } }
        public Vector3 desiredVelocity { get { return hasDestination && !stopped ? (target - transform.position).normalized * speed : Vector3.zero; } }
        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (hasDestination) NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, p);
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            this.target = target;
            hasDestination = true;
            remaining = Vector3.Distance(transform.position, target);
            return true;
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path); }
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasDestination = false;
            velocity = Vector3.zero;
            return true;
        }
        public void Stop() { stopped = true; velocity = Vector3.zero; }

        // The point maxDistance along the path; true when the path ends before it.
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            Vector3 pos = transform.position, to = hasDestination ? target - pos : Vector3.zero;
            bool ends = to.magnitude <= maxDistance;
            hit = new NavMeshHit { position = ends ? pos + to : pos + to.normalized * maxDistance };
            return ends;
        }

        // One physics step; a disabled agent is off the navmesh: it loses its path and is no longer stopped.
        internal void Walk(float dt)
        {
            if (!enabled) hasDestination = stopped = false;
            if (!hasDestination || stopped) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position, to = target - pos;
            float distance = to.magnitude, step = Mathf.Min(speed * dt, Mathf.Max(0f, distance - stoppingDistance));
            Vector3 move = distance > 0f ? to * (step / distance) : Vector3.zero, flat = new Vector3(move.x, 0f, move.z);
            transform.position = pos + move;
            velocity = move / dt;
            remaining = distance - step;
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            if (remaining <= stoppingDistance + 1e-4f) hasDestination = false;
        }
    }

    public struct OffMeshLinkData
    {
        public OffMeshLink offMeshLink { get { return null; } }
    }

    public class OffMeshLink : Behaviour { }

    public class NavMeshObstacle : Behaviour { }
}

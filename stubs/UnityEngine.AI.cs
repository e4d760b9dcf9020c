// Stand-in for the Unity engine's navigation (UnityEngine.AI): agents move straight on flat ground.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public float acceleration = 8;
        public Vector3 velocity;
        bool stopped = false;
        bool hasPath = false;
        Vector3 target;

        public Vector3 destination { get { return hasPath ? target : transform.position; } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0; } }
        public Vector3 desiredVelocity { get { return hasPath ? (target - transform.position).normalized * speed : Vector3.zero; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void Stop()
        {
            stopped = true;
        }

        public void Resume()
        {
            stopped = false;
        }

        internal override void Advance(float deltaTime)
        {
            if (stopped || !hasPath)
                return;
            velocity = desiredVelocity;
            transform.position += (target - transform.position).normalized * System.Math.Min(speed * deltaTime, remainingDistance);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// Always succeeds, ignores maxDistance and areaMask, and sets y to 0, whereas Unity
        /// returns false when no NavMesh point lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return true;
        }
    }
}

// Part of the plain stand-in for the Unity engine's API (Unity is not here): a navigation agent that
// walks straight to its destination at its speed each frame; there is no navigation mesh.
namespace UnityEngine
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public class NavMeshAgent : Behaviour, IFrameStep
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        Vector3 target;

        public bool hasPath { get; private set; }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 position)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            target = position; hasPath = true;
            return true;
        }
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        /// <summary>
        /// Moves straight toward the target at full speed each frame, with no mesh, acceleration or
        /// obstacle avoidance, whatever obstacleAvoidanceType holds; Unity's agent follows a path
        /// on a baked navigation mesh and speeds up gradually.
        /// </summary>
        void IFrameStep.Step(float deltaTime)
        {
            velocity = Vector3.zero;
            if (!hasPath || isStopped || remainingDistance <= stoppingDistance) return;
            Vector3 from = transform.position, to = Vector3.MoveTowards(from, target, speed * deltaTime);
            transform.position = to;
            if (deltaTime > 0f) velocity = (to - from) / deltaTime;
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
        internal override void EngineDisable() { hasPath = false; velocity = Vector3.zero; }
    }
}

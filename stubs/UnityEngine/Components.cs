// Stand-in for the Unity engine's Animator, Collider and navigation agent (UnityEngine.AI). Not
// Unity: the animator only keeps its parameters, and the agent walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }
    }

    public class Collider : Component
    {
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathInvalid
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;

        private Vector3 destination;
        private bool hasPath;

        public NavMeshPathStatus pathStatus
        {
            get { return hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; }
        }

        // The path is computed at once, so it is never pending.
        public bool pathPending
        {
            get { return false; }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; }
        }

        /// <summary>
        /// Always stores the target and returns true without any NavMesh check, whereas Unity's
        /// agent returns false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        private void Update()
        {
            float left = remainingDistance;
            if (hasPath && !isStopped && left > 0f)
            {
                // stoppingDistance is never read here, so the agent goes all the way to the
                // destination, unlike Unity's agent, which halts within stoppingDistance.
                float step = System.Math.Min(speed * Time.deltaTime, left);
                transform.position = transform.position + (destination - transform.position) / left * step;
            }
        }
    }
}

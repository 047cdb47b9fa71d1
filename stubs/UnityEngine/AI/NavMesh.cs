// Stand-in for UnityEngine.AI (Unity is absent): no mesh is baked; an agent walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { points = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole world is walkable: the path is the straight line from source to target.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // The area mask is ignored and nothing blocks the way, so this stub always gives the
            // two-point straight line with PathComplete and returns true; Unity returns false, or
            // a partial or invalid path, when the mesh offers no route.
            path.points = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>Carves the mesh for agents while enabled (nothing is carved here).</summary>
    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
    }

    /// <summary>Walks straight to destination at speed, turning toward its way at angularSpeed; stops at stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        static NavMeshAgent()
        {
            EngineLoop.OnEngineUpdate += StepAll;
            EngineLoop.OnReset += agents.Clear;
        }

        public NavMeshAgent() { agents.Add(this); }
        protected override void OnCloned() { agents.Add(this); }

        Vector3 target;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false here, since SetDestination sets the path at once; in Unity it is true while
        /// a path is still being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 value)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            target = value;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }

        /// <summary>Distance left to the destination along the (straight) path; 0 without a path.</summary>
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

        static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in agents.ToArray())
            {
                if (a == null || a.gameObject == null) { agents.Remove(a); continue; }
                a.Step(dt);
            }
        }

        void Step(float dt)
        {
            // A disabled agent loses its path, as in Unity.
            if (!isActiveAndEnabled) { ResetPath(); return; }
            if (!hasPath || isStopped || dt <= 0f) { velocity = Vector3.zero; return; }
            Vector3 from = transform.position;
            float left = Vector3.Distance(from, target);
            if (left <= stoppingDistance && stoppingDistance > 0f) { velocity = Vector3.zero; return; }
            bool arrives = stoppingDistance <= 0f && left <= speed * dt;
            Vector3 to = arrives ? target : Vector3.MoveTowards(from, target, Mathf.Min(speed * dt, left - stoppingDistance));
            transform.position = to;
            velocity = (to - from) / dt;
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            if (arrives) { hasPath = false; velocity = Vector3.zero; }
        }
    }
}

// Stand-in for Obi Rope (the plug-in is absent): no rope is simulated; a touch the host reports becomes a solver contact.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oni
{
    /// <summary>A particle's contact with a collider: other is the collider's id in ObiColliderBase.idToCollider.</summary>
    public struct Contact
    {
        public float distance;
        public int particle;
        public int other;
    }
}

namespace Obi
{
    [Flags]
    public enum ParticleData
    {
        NONE = 0, POSITIONS = 1, VELOCITIES = 2, ALL = ~0
    }

    /// <summary>Holds the particles of its actors and reports their contacts with colliders.</summary>
    public class ObiSolver : MonoBehaviour
    {
        public class ParticleInActor
        {
            public ObiActor actor;
            public int indexInActor;
        }

        public class ObiCollisionEventArgs : EventArgs
        {
            public List<Oni.Contact> contacts = new List<Oni.Contact>();
        }

        public delegate void CollisionCallback(object sender, ObiCollisionEventArgs contacts);
        public event CollisionCallback OnCollision;

        /// <summary>Solver particle index → the actor that owns it.</summary>
        public ParticleInActor[] particleToActor = new ParticleInActor[0];
        readonly List<ObiActor> actors = new List<ObiActor>();

        internal void AddActor(ObiActor actor)
        {
            if (!actors.Contains(actor)) { actors.Add(actor); Rebuild(); }
        }

        internal void RemoveActor(ObiActor actor)
        {
            if (actors.Remove(actor)) { actor.solverIndices = new int[0]; Rebuild(); }
        }

        void Rebuild()
        {
            var map = new List<ParticleInActor>();
            foreach (ObiActor a in actors)
            {
                a.solverIndices = new int[Mathf.Max(a.particleCount, 1)];
                for (int i = 0; i < a.solverIndices.Length; i++)
                {
                    a.solverIndices[i] = map.Count;
                    map.Add(new ParticleInActor { actor = a, indexInActor = i });
                }
            }
            particleToActor = map.ToArray();
        }

        /// <summary>Raises OnCollision with the given contacts, as a solver step that found them would.</summary>
        public void RaiseCollision(List<Oni.Contact> contacts)
        {
            OnCollision?.Invoke(this, new ObiCollisionEventArgs { contacts = contacts });
        }

        /// <summary>Two objects touch: when one side is a rope (an ObiActor in a solver) and the other an ObiCollider,
        /// that rope's solver reports a contact at distance 0 between the rope's first particle and the collider.</summary>
        static ObiSolver() { Physics.touched += (a, b, isTrigger, phase) => { if (phase != "exit") NotifyTouch(a, b); }; }

        public static void NotifyTouch(GameObject a, GameObject b)
        {
            if (a == null || b == null) return;
            if (!Touch(a, b)) Touch(b, a);
        }

        static bool Touch(GameObject ropeSide, GameObject colliderSide)
        {
            ObiActor actor = ropeSide.GetComponentInParent<ObiActor>();
            ObiColliderBase collider = colliderSide.GetComponentInParent<ObiColliderBase>();
            if (actor == null || collider == null) return false;
            if (actor.solverIndices.Length == 0 && actor.isActiveAndEnabled) actor.Join();
            if (actor.solver == null || actor.solverIndices.Length == 0) return false;
            if (!ObiColliderBase.idToCollider.ContainsKey(collider.id) && collider.isActiveAndEnabled) collider.Register();
            if (!ObiColliderBase.idToCollider.ContainsKey(collider.id)) return false;
            var contact = new Oni.Contact { distance = 0f, particle = actor.solverIndices[0], other = collider.id };
            actor.solver.RaiseCollision(new List<Oni.Contact> { contact });
            return true;
        }
    }

    /// <summary>Particles in a solver: joins the solver above it (or the scene's) while enabled.</summary>
    public class ObiActor : MonoBehaviour
    {
        public ObiSolver solver;
        public int particleCount = 1;
        [NonSerialized] public int[] solverIndices = new int[0];

        protected virtual void OnEnable() { Join(); }

        internal void Join()
        {
            if (solver == null) solver = GetComponentInParent<ObiSolver>() ?? FindObjectOfType<ObiSolver>();
            if (solver != null) solver.AddActor(this);
        }

        protected virtual void OnDisable() { if (solver != null) solver.RemoveActor(this); }

        /// <summary>Takes the actor's particles out of its solver.</summary>
        public virtual void OnDestroy() { if (solver != null) solver.RemoveActor(this); }
    }

    public class ObiDistanceConstraints
    {
        public float stretchingScale = 1f;
        /// <summary>The value the solver uses, as last pushed.</summary>
        public float solverStretchingScale { get; private set; } = 1f;

        public void PushDataToSolver(ParticleData data) { solverStretchingScale = stretchingScale; }
    }

    /// <summary>A rope; tearable lets it break when stretched past tearResistance.</summary>
    public class ObiRope : ObiActor
    {
        public bool tearable;
        ObiDistanceConstraints distanceConstraints;
        public ObiDistanceConstraints DistanceConstraints { get { return distanceConstraints ?? (distanceConstraints = new ObiDistanceConstraints()); } }
    }

    /// <summary>A collider the particles collide with; it registers its Unity collider under its id while enabled.</summary>
    public class ObiColliderBase : MonoBehaviour
    {
        public static Dictionary<int, Component> idToCollider = new Dictionary<int, Component>();

        static ObiColliderBase() { EngineLoop.OnReset += () => idToCollider.Clear(); }

        public int id { get; private set; }

        protected virtual void OnEnable() { Register(); }

        internal void Register()
        {
            Component unityCollider = GetComponent<Collider>();
            if (unityCollider == null) return;
            id = unityCollider.GetInstanceID();
            idToCollider[id] = unityCollider;
        }

        protected virtual void OnDisable() { idToCollider.Remove(id); }
    }

    public class ObiCollider : ObiColliderBase { }

    /// <summary>Rigidbody coupling for particles; kinematicForParticles makes the body unmoved by the particles.</summary>
    public class ObiRigidbody : MonoBehaviour
    {
        public bool kinematicForParticles;
    }
}

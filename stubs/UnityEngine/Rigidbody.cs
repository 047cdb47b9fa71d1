// Stand-in for UnityEngine.Rigidbody (Unity is absent): forces, gravity and drag change the velocity, each physics step moves the body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>Touches are the host's to tell; the one contact the step finds itself is ground below a falling body.</summary>
    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> live = new List<Rigidbody>();
        Vector3 acceleration;
        Vector3? movePosition;
        Quaternion? moveRotation;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        static Rigidbody()
        {
            EngineLoop.OnFixedStep += StepAll;
            EngineLoop.OnReset += () => live.Clear();
        }
        public Rigidbody() { live.Add(this); }
        protected override void OnCloned() { live.Add(this); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / m; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        static void StepAll(float dt)
        {
            live.RemoveAll(b => b.destroyed);
            foreach (Rigidbody b in live.ToArray()) if (b.go != null && b.go.activeInHierarchy) b.Step(dt);
        }

        void Step(float dt)
        {
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { transform.rotation = moveRotation.Value; moveRotation = null; }
            if (isKinematic) { acceleration = Vector3.zero; return; }
            Vector3 v = velocity + acceleration * dt + (useGravity ? Physics.gravity * dt : Vector3.zero);
            acceleration = Vector3.zero;
            v *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            Vector3 move = v * dt;
            // Only downward motion meets colliders in this stub, and sideways and upward moves
            // pass through anything, unlike Unity, whose solver resolves contacts in every
            // direction and raises collision events.
            if (move.y < 0f) Land(ref move, ref v, dt);
            velocity = v;
            transform.position += move;

            Vector3 w = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            angularVelocity = w;
            if (w.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }

        /// <summary>A body that moves down stops on the first solid collider below its own colliders. Resting there with gravity,
        /// it turns back toward level on it at 20° a second at most while it tilts less than 45° (a tip-over stays,
        /// and a faster forced roll wins).</summary>
        void Land(ref Vector3 move, ref Vector3 v, float dt, bool settled = false)
        {
            Collider[] own = go.GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger && c.attachedRigidbody == this).ToArray();
            Bounds box = new Bounds(transform.position, Vector3.zero);
            if (own.Length > 0) { box = own[0].bounds; foreach (Collider c in own) box.Encapsulate(c.bounds); }
            float fall = -move.y;
            var ray = new Ray(box.center, Vector3.down);
            List<RaycastHit> hits = Physics.Hits(ray, box.extents.y + fall, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore, c => c.attachedRigidbody == this);
            if (hits.Count == 0) return;
            Vector3 n = hits[0].normal;
            if (useGravity && !settled && Vector3.Angle(transform.up, n) is > 0f and < 45f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Vector3.ProjectOnPlane(transform.forward, n), n), 20f * dt);
                Land(ref move, ref v, dt, true);
                return;
            }
            move.y = box.extents.y - hits[0].distance;
            v.y = 0f;
        }
    }
}

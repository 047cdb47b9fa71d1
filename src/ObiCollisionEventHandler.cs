/*
 * Listens to the ObiSolver on the same object. For each contact closer than 0.01 it posts an
 * OnCallObiCollision event carrying the actor that owns the particle and the Unity collider it
 * touched. The subscription follows OnEnable and OnDisable, and Awake fetches the solver before
 * OnEnable runs.
 */
using UnityEngine;
using Obi;
using Oni;

public struct ObiCollision
{
    public ObiActor obiActor;
    public Collider unityCollider;
    public ObiCollision(ObiActor _actor, Collider _collider)
    {
        obiActor = _actor;
        unityCollider = _collider;
    }
}

[RequireComponent(typeof(ObiSolver))]
public class ObiCollisionEventHandler : MonoBehaviour
{
    ObiSolver solver;

    void Awake()
    {
        solver = GetComponent<ObiSolver>();
    }

    void OnEnable()
    {
        solver.OnCollision += Solver_OnCollision;
    }

    void OnDisable()
    {
        solver.OnCollision -= Solver_OnCollision;
    }

    private void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {
        foreach (Contact contact in e.contacts)
        {
            if (contact.distance < 0.01)
            {
                // contact.other is looked up as a collider id and contact.particle as a solver
                // particle index.
                Collider collider = ObiColliderBase.idToCollider[contact.other] as Collider;
                ObiSolver.ParticleInActor emiter = solver.particleToActor[contact.particle];
                this.PostEvent(EventID.OnCallObiCollision, new ObiCollision(emiter.actor, collider));
            }
        }
    }

}

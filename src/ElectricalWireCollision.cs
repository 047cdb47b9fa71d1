/*
 * Listens for Obi collision events and, when an ObiCollider-tagged collider touches an
 * ElectricalWire-tagged rope, latches isCollisonWire, makes that rope tearable with a 0.7
 * stretching scale and plays this object's sound.
 */
using UnityEngine;
using Obi;

public class ElectricalWireCollision : MonoBehaviour
{
    public bool isCollisonWire;
    private AudioSource source;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        this.RegisterListener(EventID.OnCallObiCollision, (obj) => CheckCollisionWire((ObiCollision)obj));
    }

    private void CheckCollisionWire(ObiCollision _collision)
    {
        if (_collision.unityCollider.gameObject.tag == "ObiCollider" && _collision.obiActor.tag == "ElectricalWire")
        {
            isCollisonWire = true;
            ActivityCollisionWire(_collision.obiActor);
        }
    }

    private void ActivityCollisionWire(ObiActor _rope)
    {
        ObiRope rope = _rope.gameObject.GetComponent<ObiRope>();
        rope.tearable = true;
        rope.DistanceConstraints.stretchingScale = 0.7f;
        // Pushes the changed distance constraints to the solver, so the new stretching scale is
        // used by the simulation.
        rope.DistanceConstraints.PushDataToSolver(ParticleData.NONE);

        //active sound
        source.Play();
    }

    public void DisableActivityCollision()
    {
        source.Stop();
    }

}

using UnityEngine;

/// <summary>
/// Sets wasPickUp when an object tagged "Shovel" enters this trigger; it never clears it, so
/// callers reset it.
/// </summary>
public class CheckCollisionShovel : MonoBehaviour
{
    public bool wasPickUp;

    public CheckCollisionShovel()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Shovel")
        {
            wasPickUp = true;
        }
    }
}

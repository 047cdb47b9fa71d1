using UnityEngine;

/// <summary>
/// Flags that the rock has touched a "PlaneSurface" collider; it never clears it, so the step sets
/// it back to false.
/// </summary>
public class RockControl : MonoBehaviour
{

    public bool wasIntoPlaneTruck;

    public RockControl()
    {

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("PlaneSurface"))
        {
            wasIntoPlaneTruck = true;
        }
    }

}

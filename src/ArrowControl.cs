using UnityEngine;

/// <summary>
/// Points the guide arrow from the vehicle toward the current object tagged Target and flags when
/// that target is reached.
/// </summary>
public class ArrowControl : MonoBehaviour
{
    public GameObject volvo;
    GameObject target;
    GoToGoalPoint gotopoint;
    public bool is_trigger = false;
    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindWithTag("Target");
    }

    // Update is called once per frame
    void Update()
    {
        if (is_trigger)
        {
            target = GameObject.FindWithTag("Target");
        }
        if (target != null)
        {
            is_trigger = false;
            Vector3 direction = target.transform.position - volvo.transform.position;
            Quaternion toRotation = Quaternion.LookRotation(direction);
            // Adds a fixed offset so the arrow model's own axis lines up with the look direction.
            toRotation *= Quaternion.Euler(90, 0, 180);
            transform.rotation = toRotation;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Target")
        {
            // The flag makes Update find the next Target; it is cleared once one is found. Hidden
            // at once, the reached target is not found again before Destroy takes it.
            is_trigger = true;
            target.SetActive(false);
            Destroy(target);
        }
    }
}

using UnityEngine;

/// <summary>
/// Turns this object to face the target every frame; the target must be set.
/// </summary>
public class lookat : MonoBehaviour
{
    public Transform target;

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target.position);
    }
}

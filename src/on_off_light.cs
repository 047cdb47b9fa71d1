/*
 * Each press of keyboard flips every light's own state, so lights that differ stay opposite.
 */
using UnityEngine;

public class on_off_light : MonoBehaviour
{
    public Light[] lights;
    public KeyCode keyboard;

    void Update()
    {
        foreach (Light light in lights)
        {
            if (Input.GetKeyDown(keyboard))
            {
                light.enabled = !light.enabled;
            }
        }
    }
}

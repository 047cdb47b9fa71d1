/*
 * Each press and each release of either key toggles every light, so lights flip while a key is
 * held and flip back on release.
 */
using UnityEngine;

public class brake_light : MonoBehaviour
{
    public Light[] lights;
    public KeyCode keyboard;
    public KeyCode keyboard2;

    void Update()
    {
        foreach (Light light in lights)
        {
            if (Input.GetKeyDown(keyboard))
            {
                light.enabled = !light.enabled;
            }

            // Holding both keys toggles twice, e.g. off lights go on with the first key and off
            // with the second.
            if (Input.GetKeyDown(keyboard2))
            {
                light.enabled = !light.enabled;
            }

            if (Input.GetKeyUp(keyboard))
            {
                light.enabled = !light.enabled;
            }

            if (Input.GetKeyUp(keyboard2))
            {
                light.enabled = !light.enabled;
            }
        }
    }
}

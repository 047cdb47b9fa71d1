using UnityEngine;

/// <summary>
/// On the truck: the soil-pouring effect over its bed.
/// </summary>
public class TruckControl : MonoBehaviour
{
    public GameObject soilEffect;

    public void ActiveTruckSoilEffect(bool isActive)
    {
        soilEffect.SetActive(isActive);
        foreach (ParticleSystem particle in soilEffect.GetComponentsInChildren<ParticleSystem>())
        {
            if (isActive)
            {
                particle.Play();
            }
            else
            {
                particle.Stop();
            }
        }
    }
}

/*
 * Shrinks a dirt pile once per digging stroke. Each time BucketShaveSoil starts shaving, the local
 * z scale drops by ratio_scale and the pile sinks by ratio_pos. canDigging is set again only after
 * shaving stops.
 */
using UnityEngine;

public class SetEffectDirtPile : MonoBehaviour
{
    public float ratio_pos;
    public float ratio_scale;
    public BucketShaveSoil bucketScript;
    private bool canDigging;

    private void Update()
    {
        EffectDigDirtPile();
    }

    public void EffectDigDirtPile()
    {
        if (bucketScript.isShaveSoil && canDigging)
        {
            // Example: a z scale of 1 and a ratio_scale of 0.1 give 0.9 after one stroke.
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - ratio_scale);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - ratio_pos, transform.localPosition.z);
            canDigging = false;

        }

        if (!bucketScript.isShaveSoil)
        {
            canDigging = true;
        }
    }


}

/*
 * A digging step. While the bucket collider's center lies inside the dirt pile's bounds and the
 * bucket is open, BucketShaveSoil is marked as digging; the step passes once it reports
 * isShaveSoil. OnStart must run first, because it caches every component and puts the bucket into
 * soil mode.
 */
using UnityEngine;


public class Ver2DiggingSoil : NextStepCondition
{
    float _dis;
    float time;
    GameObject volvo;
    GameObject bucket;
    GameObject dirtPile;
    GameObject alertText;
    Collider bucketCollider;
    Collider dirtPileCollider;
    Vector3 bucketCenter;
    Excavator exScript;
    BucketShaveSoil bucketScript;
    public Ver2DiggingSoil(GameObject _volvo, GameObject _bucket, GameObject _dirtPile)
    {
        volvo = _volvo;
        bucket = _bucket;
        dirtPile = _dirtPile;
    }

    public override void OnStart()
    {
        exScript = volvo.GetComponent<Excavator>();
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
		bucketScript.changeIsBucketSoil(true);
		bucketCollider = bucket.GetComponent<Collider>();
        dirtPileCollider = dirtPile.GetComponent<Collider>();
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage2.digging_soil");
        TextManager.SetText(DynamicTextName.InfoState, "ver2.stage2.info.pour_soil_3_times");
    }

    public override bool CheckSuccess()
    {
        if (IsDigging())
        {
            bucketScript.isDigging = true;
        }
        if (bucketScript.isShaveSoil)
        {
            return true;
        }
        return false;
    }

	public override void OnComplete()
	{
        bucketScript.isDigging = true;
    }

	public bool IsDigging()
    {
        bucketCenter = bucketCollider.bounds.center;
        // Bounds are axis-aligned boxes, so a rotated pile covers a wider area than its mesh. Only
        // the bucket's center point is tested, not its whole volume.
        if (dirtPileCollider.bounds.Contains(bucketCenter) && bucketScript.isOpenBucket)
        {
            return true;
        }
        return false;
    }
}

/*
 * Makes the excavator bucket's box colliders into triggers while it digs into a dirt pile and sets
 * BucketShaveSoil.isDigging. When contact ends, it makes them solid again and clears that flag.
 * Entry is caught by this object's own trigger. Exit is read from the flag of a separate
 * CheckCollisonDirPile. In Unity, trigger colliders get no physical response, so the bucket can
 * move into the pile instead of being stopped by it.
 */
using System;
using UnityEngine;

public class DiggingDirPile:MonoBehaviour
{
    public CheckCollisonDirPile scriptCheckCollisonDirPile;
    private GameObject bucket;
    private BoxCollider[] bucketColliders;
    private BucketShaveSoil bucketScript;

    /// <summary>
    /// Mirrors the current isTrigger state of the bucket colliders, so the loop in
    /// ChangeTriggerBucket only runs when the state changes.
    /// </summary>
    private bool bucketTrigger;

    public DiggingDirPile()
    {
    }

    void Awake()
    {
        bucket = GameObject.Find("bucketBody");
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
    }

    // Start is called before the first frame update
    void Start()
    {
        bucketColliders = bucket.GetComponentsInChildren<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!scriptCheckCollisonDirPile.isCollisonDirtPile)
        {
            if (bucketTrigger)
            {
                ChangeTriggerBucket(false);
            }
            bucketScript.isDigging = false;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag.Equals("DirtPile"))
        {
            if (!bucketTrigger)
            {
                ChangeTriggerBucket(true);
            }
            bucketScript.isDigging = true;
        }
    }

    void ChangeTriggerBucket(bool _value)
    {
        bucketTrigger = _value;
        foreach (BoxCollider coll in bucketColliders)
        {
            coll.isTrigger = _value;
        }
    }


}

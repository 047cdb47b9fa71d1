/*
 * A dumping step that raises the soil shown in the truck. Each check that finds the bucket's
 * center inside the dumper collider, while BucketShaveSoil allows soil to fall, grows truckSoil by
 * one step and passes. Digging detection at the dirt pile keeps running while the step waits, so
 * the bucket can be refilled first. MAX_DUMPING_SOIL sets how many dumps add up to the full
 * height.
 */
using UnityEngine;


public class Ver2DumpingSoil : NextStepCondition
{
    int MAX_DUMPING_SOIL;
    float timeShowSuccess;
    float alertTime;
    GameObject volvo;
    GameObject truck;
    GameObject truckSoil;
    GameObject dirtPile;
    GameObject DumperColliderGO;
    GameObject bucket;
    UnityEngine.UI.Text guideText;
    UnityEngine.UI.Text txtInfo;
    UnityEngine.UI.Text alertText;
    Collider dumperCollider;
    Collider bucketCollider;
    Collider dirtPileCollider;
    BucketShaveSoil bucketScript;
    Vector3 bucketCenter;
    Excavator ex;
    TruckControl truckControl;
    private bool isLastStep;

    public Ver2DumpingSoil(GameObject _volvo, GameObject _truck, GameObject _dirtPile, GameObject _truckSoil, GameObject _DumperColliderGO, GameObject _bucket, bool _isLastStep, int _max_dumping_soil)
    {
        volvo = _volvo;
        truck = _truck;
        dirtPile = _dirtPile;
        truckSoil = _truckSoil;
        DumperColliderGO = _DumperColliderGO;
        bucket = _bucket;
        isLastStep = _isLastStep;
        MAX_DUMPING_SOIL = _max_dumping_soil;
    }

    public override void OnStart()
    {
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage2.dumping_soil");
        TextManager.SetText(DynamicTextName.InfoState, "ver2.stage2.info.pour_soil_3_times");
        ex = volvo.GetComponent<Excavator>();

        dumperCollider = DumperColliderGO.GetComponent<Collider>();
        bucketCollider = bucket.GetComponent<Collider>();
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
        dirtPileCollider = dirtPile.GetComponent<Collider>();
        truckControl = truck.GetComponent<TruckControl>();
        // Hiding truckSoil keeps its scale, so a height built up earlier reappears when the next
        // dump activates it.
        truck.SetActive(true);
        truckSoil.SetActive(false);
    }

    public override bool CheckSuccess()
    {
        if (IsDigging())
        {
            bucketScript.isDigging = true;
        }
        return checkFallSoil();
    }

    public override void OnComplete()
    {
        // The poured soil stays in the truck, so the next dump adds to what shows.
        truckSoil.SetActive(true);
        truckControl.ActiveTruckSoilEffect(false);
        // FindGameObjectsWithTag returns only active objects, and each one it finds is
        // deactivated, which hides every full-fill warning still on screen.
        GameObject[] areaFullSoil = GameObject.FindGameObjectsWithTag("FullFillWarningArea");
        foreach (GameObject area in areaFullSoil)
        {
            area.SetActive(false);
        }
    }

    bool checkFallSoil()
    {
        bucketCenter = bucketCollider.bounds.center;

        if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
        {
            // For example, with MAX_DUMPING_SOIL of 3, each dump adds about 0.0533 to the y scale,
            // so three dumps add 0.16 in total. A value of zero gives an infinite step.
            float heightSoilStep = 0.16f / MAX_DUMPING_SOIL;
            truckSoil.SetActive(true);
            // The growth is added to the current scale, so the y scale truckSoil starts with is
            // the base the steps build on.
            truckSoil.transform.localScale = truckSoil.transform.localScale + new Vector3(0f, heightSoilStep, 0f);
            truckControl.ActiveTruckSoilEffect(true);
            return true;
        }
        return false;
    }

    public bool IsDigging()
    {
        bucketCenter = bucketCollider.bounds.center;
        if (dirtPileCollider.bounds.Contains(bucketCenter) && bucketScript.isOpenBucket)
        {
            return true;
        }
        return false;
    }
}

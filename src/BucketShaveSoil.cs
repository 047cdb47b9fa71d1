/*
 * Each frame, measures the bucket's tilt as the world-height difference between two marker points
 * and compares it with fixed thresholds. From that it decides whether soil appears in the bucket
 * (shaving while digging), whether the soil falls out (particle effect, plus a success event when
 * inside the dumper), and whether the bucket counts as open. While digging, it slows the excavator
 * found by the name "Yumbo" and holds back its turning and straight driving according to a dig
 * level. Trigger scripts on the bucket set that level through the public digLevel flags. Update's
 * fixed call order matters because later checks read values written by earlier ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BucketShaveSoil : MonoBehaviour
{
    /// <summary>
    /// These thresholds are compared with bucketAngle, the world-Y component of the vector from
    /// bucketPoint1 to bucketPoint2, so they are distances in world units, not degrees: open above
    /// 0.1, diggable above 0.16, closed below -0.3.
    /// </summary>
    private const double OPEN_ANGLE = 0.1f;
    private const double DIG_ANGLE = 0.16f;
    private const double CLOSE_ANGLE = -0.3f;
    private const double MID_ANGLE = -0.1f;
	public GameObject bucketSoil;
	public GameObject fallSoilParticle;
	public GameObject bucketPoint1;
	public GameObject bucketPoint2;
	public GameObject fallSoilPoint;

    [HideInInspector]
    public float bucketAngle;
    [HideInInspector]
    public bool isDigging;
    [HideInInspector]
    public bool isCanFallSoil;
    [HideInInspector]
    public bool isOpenBucket;
    [HideInInspector]
    public bool isShaveSoil;
    [HideInInspector]
    public bool digLevel1;
    [HideInInspector]
    public bool digLevel2;
    [HideInInspector]
    public bool digLevel3;
    [HideInInspector]
    public bool isRevertDigging;
    [HideInInspector]
    public bool isBucketSoil = true;

    private float timeRotateFail = 0;
    /// <summary>
    /// Seconds a turn or straight drive has been held during digging, compared with the per-level
    /// wait in RotateWhenDigging and MoveWhenDigging; RevertBeforeDigging zeroes them.
    /// </summary>
    private float timeRotateLeft = 0;
    private float timeRotateRight = 0;
    private float timeForward = 0;
    private float timeReverse = 0;
    private int levelDigging;
    private bool isInsideDumper;

    private Vector3 pointFallSoilEffect = Vector3.zero;
	private Vector3 normalVec = new Vector3 (0f,1f,0f);
    private Excavator exScript;
    private List<Setting.SettingValue> listSetting = new List<Setting.SettingValue>(); 
    /// <summary>
    /// This is the upper bound for shaving: the tilt must be below it. It is not const because
    /// ChangeShavelAngle replaces it at run time.
    /// </summary>
    private double SHAVEL_ANGLE = 0.3f;

	void Awake()
	{
        // An object named "Yumbo" carrying an Excavator must exist when this component awakes, or
        // this line has nothing to call GetComponent on.
        exScript = GameObject.Find("Yumbo").GetComponent<Excavator>();
        listSetting = Singleton<SettingConfig>.Instance.listSetting;
    }

    // Use this for initialization
    void Start()
    {
        isCanFallSoil = false;
        isInsideDumper = false;
        if (fallSoilParticle != null)
            fallSoilParticle.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The angle is computed first because every later check reads it. CalculateDiggingLevel
        // runs last, so ChangeDriveAndMotionWhenDigging uses the previous frame's level. On the
        // first digging frame that level is still 0, and no speed change is applied.
        CalculateBucketAngle();
        CheckOpenBucket();
        CheckShaveSoil();
        CheckFallSoil();
        ChangeDriveAndMotionWhenDigging();
        CalculateDiggingLevel();
    }

    public void ChangeShavelAngle(double _value)
    {
        SHAVEL_ANGLE = _value;
    }

    public void ChangeIsInsideDumper(bool _isInsideDumper)
    {
        isInsideDumper = _isInsideDumper;
    }

    public void changeIsBucketSoil(bool _value)
    {
        isBucketSoil = _value;
    }

    public bool CanDiging()
    {
        return DIG_ANGLE < bucketAngle;
    }

    public bool IsCloseBucket()
    {
        return CLOSE_ANGLE > bucketAngle;
    }

    public bool IsOpenBucket()
    {
        return OPEN_ANGLE < bucketAngle;
    }

    public bool CanFallSoil()
    {
        // Soil can fall only when soil is visible in the bucket and the bucket is tilted open past
        // 0.1.
        return bucketSoil.activeSelf && OPEN_ANGLE < bucketAngle;
    }

    public bool CanShaveSoil()
    {
        // Shaving needs an empty bucket tilted below SHAVEL_ANGLE. With the default 0.3, a tilt of
        // 0.2 qualifies and 0.35 does not.
        return !bucketSoil.activeSelf && SHAVEL_ANGLE > bucketAngle;
    }

    private void CalculateDiggingLevel()
    {
        // Outside digging the level is 0, which matches no case in
        // ChangeDriveAndMotionWhenDigging.
        if (!isDigging)
        {
            levelDigging = 0;
            return;
        }
        // Levels are checked from deepest to shallowest, so level 3 wins over level 2. Digging
        // with only digLevel1 set, or with no flag set, gives level 1.
        if (digLevel3)
        {
            levelDigging = 3;
        }
        else if (digLevel2)
        {
            levelDigging = 2;
        }
        else
        {
            levelDigging = 1;
        }
    }

    private void ChangeDriveAndMotionWhenDigging()
    {
        if (!isDigging)
        {
            RevertBeforeDigging();
            return;
        }
        // Clearing the latch here means the first frame without digging restores the default
        // speeds.
        isRevertDigging = false;
        switch (levelDigging)
        {
            case 1: ChangeDiggingLevel1(); break;
            case 2: ChangeDiggingLevel2(); break;
            case 3: ChangeDiggingLevel3(); break;
        }
    }

    private void RevertBeforeDigging()
    {
        if (!isRevertDigging)
        {
            timeRotateLeft = timeRotateRight = timeForward = timeReverse = 0;
            // Speeds are re-read from SettingConfig rather than saved values, and all four track
            // directions are re-enabled.
            exScript.ChangeMoveSpeed(Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.MOVE_SPEED));
            exScript.ChangeMotionSpeed(YUMBO_SPEED.ROTATE_SPEED, Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.ROTATE_SPEED));
            exScript.canForLeft = exScript.canForRight = exScript.canBackLeft = exScript.canBackRight = true;
            isRevertDigging = true;
        }
    }

    private void ChangeDiggingLevel1()
    {
        // Level 1: move speed 0.4, rotation speed 0.2, and a held turn issues its rotation call
        // only after more than 2 seconds.
        exScript.ChangeMoveSpeed(0.4f);
        exScript.ChangeMotionSpeed(YUMBO_SPEED.ROTATE_SPEED, 0.2f);
        RotateWhenDigging(2);
    }

    private void ChangeDiggingLevel2()
    {
        exScript.ChangeMoveSpeed(0.3f);
        exScript.ChangeMotionSpeed(YUMBO_SPEED.ROTATE_SPEED, 0.2f);
        // Level 2 also delays straight driving. Both forward or both reverse levers must be held
        // for more than 1.5 s before the tracks are allowed to move.
        MoveWhenDigging(1.5f);
        RotateWhenDigging(1.5f);
    }

    private void ChangeDiggingLevel3()
    {
        exScript.ChangeMoveSpeed(0.2f);
        exScript.ChangeMotionSpeed(YUMBO_SPEED.ROTATE_SPEED, 0.2f);
        // Level 3 blocks straight forward and straight reverse outright, and nothing here
        // re-enables them until RevertBeforeDigging runs. Turns wait only 0.1 s.
        if (exScript.isPressForLeft && exScript.isPressForRight)
            exScript.canForLeft = exScript.canForRight = false;
        if (exScript.isPressBackLeft && exScript.isPressBackRight)
            exScript.canBackLeft = exScript.canBackRight = false;
        RotateWhenDigging(0.1f);
    }

    private void RotateWhenDigging(float timeWatting)
    {
        // A left turn is s, forward-right or back-left with neither opposing lever pressed; a
        // right turn is w, forward-left or back-right. Holding one direction zeroes the other
        // timer. Past timeWatting, the rotation call is made every frame with -50 or +50 on Z.
        // With no turn input neither timer resets, so held time carries over to the next press.
        if ((exScript.s || exScript.isPressForRight || exScript.isPressBackLeft) &&
            !exScript.isPressForLeft && !exScript.isPressBackRight)
        {
            timeRotateLeft += Time.deltaTime;
            timeRotateRight = 0;
            if (timeRotateLeft > timeWatting)
                exScript.changeRotationYumbo(Quaternion.Euler(0, 0, -50));
        }
        else if ((exScript.w || exScript.isPressForLeft || exScript.isPressBackRight) &&
            !exScript.isPressForRight && !exScript.isPressBackLeft)
        {
            timeRotateRight += Time.deltaTime;
            timeRotateLeft = 0;
            if (timeRotateRight > timeWatting)
                exScript.changeRotationYumbo(Quaternion.Euler(0, 0, 50));
        }
    }

    private void MoveWhenDigging(float timeWatting)
    {
        // Each frame the forward tracks are disabled first and re-enabled only once held longer
        // than timeWatting. At 60 fps with a 1.5 s wait, that is after about 90 frames. Releasing
        // does not reset timeForward; only pressing reverse or leaving digging does.
        if (exScript.isPressForRight && exScript.isPressForLeft)
        {
            exScript.canForLeft = exScript.canForRight = false;
            timeForward += Time.deltaTime;
            timeReverse = 0;
            if (timeForward > timeWatting)
                exScript.canForLeft = exScript.canForRight = true;
        }
        if (exScript.isPressBackLeft && exScript.isPressBackRight)
        {
            exScript.canBackLeft = exScript.canBackRight = false;
            timeReverse += Time.deltaTime;
            timeForward = 0;
            if (timeReverse > timeWatting)
                exScript.canBackLeft = exScript.canBackRight = true;
        }
    }

	private void CalculateBucketAngle()
	{
		if (bucketPoint1 != null && bucketPoint2 != null) {
			// The dot product with (0,1,0) keeps only the world-Y difference. The value grows as
			// bucketPoint2 rises above bucketPoint1 and scales with the distance between them.
			// Missing points give 0, which is neither open nor closed but is below the default
			// shave bound.
			Vector3 vecBucket = bucketPoint2.transform.position - bucketPoint1.transform.position;
			bucketAngle = Vector3.Dot (normalVec, vecBucket);
		} else {
			bucketAngle = 0;
		}

	}

    private void CheckOpenBucket()
    {
        isOpenBucket = IsOpenBucket();
    }

	private void CheckShaveSoil()
	{
		// Shaving runs before the visibility check, so soil shown this frame sets isShaveSoil at
		// once.
		if (CanShaveSoil ()) 
			ShaveSoil ();
		if (bucketSoil.activeSelf)
        {
            isShaveSoil = true;
        }
        else
        {
            isShaveSoil = false;
        }
		
	}

	private void CheckFallSoil()
	{
        if (CanFallSoil())
        {
            pointFallSoilEffect = fallSoilPoint.transform.position;
            FallSoil(pointFallSoilEffect);
            isCanFallSoil = true;
        }
        else
        {
            isCanFallSoil = false;
        }
			
	}

    private void FallSoil(Vector3 point)
	{
        
        // Soil drops only when not digging; while isDigging is true, an open bucket keeps its
        // soil.
        if (!isDigging && bucketSoil.activeInHierarchy)
        {
            bucketSoil.SetActive(false);
            fallSoilParticle.SetActive(true);
            PlayEffectFallSoil();
            fallSoilParticle.transform.position = point;
            isDigging = false;
            // The success event is posted only while the bucket is inside the dumper.
            if(isInsideDumper)
                this.PostEvent(EventID.OnFallSoilSuccess, true);
        }
	}

    private void ShaveSoil()
    {
        if (isDigging && isBucketSoil)
        {
            bucketSoil.SetActive(true);
            fallSoilParticle.SetActive(false);
        }
    }

    private void PlayEffectFallSoil()
    {

        // Particle systems are gathered from the fall-soil object and its children each time soil
        // drops, and every one is restarted.
        ParticleSystem[] fallSoilEffect = fallSoilParticle.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem effect in fallSoilEffect)
        {
            effect.Play();
        }
    }
}

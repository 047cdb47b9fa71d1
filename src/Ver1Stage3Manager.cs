/*
 * Runs the drum-carrying stage as four NextStepCondition steps: reach a start point, reach a stop
 * point, pick the drum up, and move it through the cones to the finish point. Update polls the
 * current step each frame. After the last step succeeds, NextStep freezes the excavator animation,
 * hides the rope and posts the success result, guarded by isComplete so it happens once. Public
 * Alert methods gate driving and rotating on the drum's height above terrain and on whether it is
 * in its area. When timeDrumOutside passes 5 seconds, PutDrumUpAgain locks the excavator, and a
 * coroutine then restores the cones saved in Awake, puts the drum back and restarts the pick-up
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using InControl;

/// <summary>
/// Snapshot of one cone's local position and rotation, stored by child index so the cones can be
/// put back after a drum reset.
/// </summary>
struct ConeTransform
{
    public Vector3 localPosition;
    public Vector3 localEulerAngles;

    public ConeTransform(Vector3 _pos, Vector3 _rot)
    {
        localPosition = _pos;
        localEulerAngles = _rot;
    }
}

public class Ver1Stage3Manager : MonoBehaviour
{
    #region Unity Editor
    public GameObject yumbo, drum;
    public GameObject[] bars;
    public GameObject goalPoint, bigGoalPoint, finishGoalPoint;
    public GameObject rope;
    public GameObject bucket;
    public GameObject colliderBucket;
    public GameObject arrow, arrow2, line019, startPointArrow, condition;
    public Transform RoadPart2;

    [HideInInspector]
    public float timeDrumOutside;
    /// <summary>
    /// isResetDrum marks a drum reset in progress, so PutDrumUpAgain acts once per reset.
    /// isComplete keeps the finish branch of NextStep to a single run.
    /// </summary>
    public bool isComplete, isFinished, isNearBar, isResetDrum;
    #endregion

    #region Variables
    private int index;
    private float waitTimeNextStep, timeWaitting, timeSinceStart;
    private Animator exAnim;
    private DrumControl drumScript;
    private Excavator exScript;
    private GameObject infoboard, exitButton, successTitles, Stopwatch, exitCollider;
    private BoxCollider bucketBoxCollider;
    private List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    private Dictionary<int, ConeTransform> listTrafficCone = new Dictionary<int, ConeTransform>();
    private bool isUpdate = true;
    /// <summary>
    /// Allowed drum height above terrain. Values above MAX_DRUM are HIGH, values below MIN_DRUM are
    /// LOW, and the two bounds themselves count as GOOD.
    /// </summary>
    private const float MAX_DRUM = 2.2f;
    private const float MIN_DRUM = 1.26f;
    #endregion

    private enum POSITION_DRUM
    {
        HIGH = 1,
        LOW = 2,
        GOOD = 3
    }

    private void Awake()
    {
        CacheObjects();
        // Cone transforms are captured in Awake, before any play, so a reset restores the starting
        // layout.
        SaveLocationCone();

        TextManager.SetText(DynamicTextName.Guide, "stage3.go_to_road");
        TextManager.SetText(DynamicTextName.InfoState, "stage3.infodetail.go_to_road");
    }

    private void Start()
    {
        rope.SetActive(true);

        // Set volvo follow some animations
        exScript.SetDefaultAnimationShovel();

        // Step order matters: ActivityDrumOutSide restarts at index 2, which must remain the
        // PickDrumUp step.
        var gotoStartPoint = new GotoStartPoint(this, yumbo, drum, goalPoint, startPointArrow);
        tutorialSteps.Add(gotoStartPoint);

        var gotoStopPoint = new GotoStopPoint(yumbo, drum, rope, goalPoint);
        tutorialSteps.Add(gotoStopPoint);

        var pickDrumUp = new PickDrumUp(yumbo, drum, arrow, arrow2, rope, line019, condition);
        tutorialSteps.Add(pickDrumUp);

        var moveDrumThroughCone = new MoveDrumThroughCone(this, yumbo, drum, finishGoalPoint);
        tutorialSteps.Add(moveDrumThroughCone);

        tutorialSteps[0].OnStart();
    }

    public void NextStep()
    {
        // Before the last step, advancing does not re-check success because Update already did. On
        // the last step, isComplete limits the finish sequence to one run even though Update keeps
        // polling.
        if (index < tutorialSteps.Count - 1)
        {
            tutorialSteps[index].OnComplete();

            tutorialSteps[++index].OnStart();
            isUpdate = true;
        }
        // finish
        else if (!isComplete && tutorialSteps[index].CheckSuccess())
        {
            tutorialSteps[index].OnComplete();

            // Freeze animation
            exAnim.speed = 0;

            rope.SetActive(false);
            ShowFinishNotify();
        }
    }

    private void Update()
    {
        CheckYumboFalling();

        SetActiveColliderBucket();

        // Once the drum has been outside for more than 5 seconds, a reset starts. isResetDrum is
        // cleared only when timeDrumOutside is back between 0 and 5, which allows the next reset.
        if (timeDrumOutside > 5)
        {
            PutDrumUpAgain("stage3.Alert.DrumOutSideLongTime");
        }
        else if (timeDrumOutside > 0 && isResetDrum)
        {
            isResetDrum = false;
        }

        // Step polling continues during a reset and after completion; the finish guard lives in
        // NextStep.
        if (tutorialSteps[index].CheckSuccess())
        {
            // update end task
            if (isUpdate && index != tutorialSteps.Count - 1)
            {
                isUpdate = false;
            }

            NextStep();

        }

    }

    private void SetActiveColliderBucket()
    {
        // The bucket collider object and its BoxCollider are switched on once 0.8 seconds of frame
        // time have passed. They are switched on again on any later frame where they are off.
        timeSinceStart += Time.deltaTime;
        if (timeSinceStart > 0.8f)
        {
            if (!colliderBucket.activeInHierarchy) colliderBucket.SetActive(true);
            if (!bucketBoxCollider.enabled) bucketBoxCollider.enabled = true;
        }
    }

    public void AlertDrumHeight()
    {
        // CheckDrumHeight is evaluated again for the LOW branch. A distance of 2.5 blocks driving
        // and rotating with the too-high alert, 1.0 gives the too-low alert, and 1.5 restores both
        // and hides the dialog.
        if (CheckDrumHeight() == POSITION_DRUM.HIGH)
        {
            exScript.CanGoing = false;
            exScript.CanRotating = false;
            TextManager.SetText(DynamicTextName.Alert, "stage3.drum_too_high");
            GUIManager.ShowGUI(GUIName.AlertDialog);
        }
        else if (CheckDrumHeight() == POSITION_DRUM.LOW)
        {
            exScript.CanGoing = false;
            exScript.CanRotating = false;
            TextManager.SetText(DynamicTextName.Alert, "stage3.drum_too_low");
            GUIManager.ShowGUI(GUIName.AlertDialog);
        }
        else
        {
            exScript.CanGoing = true;
            exScript.CanRotating = true;
            TextManager.SetText(DynamicTextName.Alert, "null");
            GUIManager.HideGUI(GUIName.AlertDialog);
        }
    }

    private POSITION_DRUM CheckDrumHeight()
    {
        var curDist = DistanceTerrain.CalculateDistanceTerrain(drum);
        if (curDist > MAX_DRUM)
            return POSITION_DRUM.HIGH;
        else if (curDist < MIN_DRUM)
            return POSITION_DRUM.LOW;

        return POSITION_DRUM.GOOD;
    }

    public void AlertDrumOutside()
    {
        // The dialog is shown or hidden only when its state differs, so repeated calls do not
        // rewrite its text. When the drum is back in its area, the hide applies to whatever alert
        // is open.
        if (!drumScript.isInGoArea)
        {
            exScript.CanGoing = false;
            if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
            {
                TextManager.SetText(DynamicTextName.Alert, "stage3.check_drum_pos");
                GUIManager.ShowGUI(GUIName.AlertDialog);
            }
        }
        else
        {
            exScript.CanGoing = true;
            if (GUIManager.IsGUIActive(GUIName.AlertDialog))
            {
                TextManager.SetText(DynamicTextName.Alert, "null");
                GUIManager.HideGUI(GUIName.AlertDialog);
            }
        }
    }

    public void AlertCheckBar()
    {
        // Near a bar, a HIGH drum clears the alert and any other height asks for it to be raised.
        // Driving is allowed either way, and nothing happens when not near a bar.
        if (isNearBar)
        {
            if (CheckDrumHeight() == POSITION_DRUM.HIGH)
            {
                TextManager.SetText(DynamicTextName.Alert, "null");
                GUIManager.HideGUI(GUIName.AlertDialog);
            }
            else
            {
                TextManager.SetText(DynamicTextName.Alert, "stage3.high_drum_up");
                GUIManager.ShowGUI(GUIName.AlertDialog);
            }

            exScript.CanGoing = true;
        }
    }

    public void PutDrumUpAgain(string _alertText)
    {
        // Check if calling ActivityDrumOutSide continue
        if (!isResetDrum)
        {
            // Locks the excavator and flags the reset on both this manager and DrumControl; the
            // coroutine clears the lock and DrumControl's flag after 3 seconds.
            exScript.canWorking = false;

            GUIManager.ShowGUI(GUIName.AlertDialog);
            TextManager.SetText(DynamicTextName.Alert, _alertText);
            StartCoroutine(ActivityDrumOutSide());

            isResetDrum = true;
            drumScript.isResetDrum = true;
        }

    }

    private IEnumerator ActivityDrumOutSide()
    {
        // After the pause, input and DrumControl's reset flag are restored before the scene is put
        // back.
        yield return new WaitForSeconds(3f);

        exScript.canWorking = true;
        drumScript.isResetDrum = false;

        for (int i = 0; i < RoadPart2.childCount; i++)
        {
            ConeTransform trans;
            // Cones are matched by sibling index. A child with no saved entry is left where it is.
            if (listTrafficCone.TryGetValue(i, out trans))
            {
                RoadPart2.GetChild(i).localPosition = trans.localPosition;
                RoadPart2.GetChild(i).localEulerAngles = trans.localEulerAngles;
            }

        }

        // The drum is moved to a fixed world position and the rope hidden. index is then set
        // directly to 2 and PickDrumUp started again, without calling OnComplete on the step that
        // was running.
        drum.transform.position = new Vector3(151.79f, -46.1690025f, -23.4500008f);
        rope.SetActive(false);

        index = 2;
        tutorialSteps[index].OnStart();

        GUIManager.HideGUI(GUIName.AlertDialog);
    }

    private void SaveLocationCone()
    {
        for (int i = 0; i < RoadPart2.childCount; i++)
        {
            // Keys are the child indices 0 to childCount-1, so within one call Add never meets a
            // duplicate key.
            listTrafficCone.Add(i, new ConeTransform(RoadPart2.GetChild(i).localPosition, RoadPart2.GetChild(i).localEulerAngles));
        }
    }

    private void CacheObjects()
    {
        var configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
            HightScoreManager.Instance.Init();
        }

        InControlManager.Instance.Init();

        exAnim = yumbo.GetComponent<Animator>();
        exScript = yumbo.GetComponent<Excavator>();
        drumScript = drum.GetComponent<DrumControl>();
        bucketBoxCollider = bucket.GetComponent<BoxCollider>();
    }

    private void CheckYumboFalling()
    {
        if (!exScript.IsYumboFalling()) return;

        exScript.canWorking = false;
        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");

        // The drum collision counters are rewritten on every falling frame. The failure result is
        // posted once, on the frame timeWaitting first passes 3 seconds.
        ShowPrivatePropertiesNotify();

        timeWaitting += Time.deltaTime;
        if (timeWaitting > 3 && timeWaitting - Time.deltaTime <= 3)
        {
            this.PostEvent(EventID.FinishedNotify, false);
        }
    }

    private void ShowFinishNotify()
    {
        ShowPrivatePropertiesNotify();

        exScript.canWorking = false;
        // Setting isComplete here stops NextStep's finish branch from running again.
        isComplete = true;

        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");

        this.PostEvent(EventID.FinishedNotify, true);
    }

    private void ShowPrivatePropertiesNotify()
    {
        // Reuses the collision and drop rows to show the drum's collisions with cones and with
        // bars.
        TextManager.SetText(DynamicTextName.NumberCollisonTitle, "notify.NumberDrumCollisionsCone");
        TextManager.SetText(DynamicTextName.NumberDropTitle, "notify.NumberDrumCollisionsBar");
        TextManager.SetText(DynamicTextName.NumberCollision, drumScript.numberDrumCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, drumScript.numberCollisionBar.ToString());
        TextManager.SetText(DynamicTextName.EvaluationUnit, "null");
    }
}

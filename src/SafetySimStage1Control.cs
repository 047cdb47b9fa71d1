/*
 * Runs the first stage: an arrow is turned toward a goal point every frame, the excavator moves
 * only while both forward pedals are held, and its big arm cannot be lowered. When
 * ElectricalWireCollision reports a wire hit, the stage shows an alert and disables the excavator.
 * Five seconds later it shows the solution board and stores 1 under "SafetySimStage1" in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SafetySimStage1Control : MonoBehaviour
{

    //game Object need
    public GameObject Arrow;
    public GameObject GoalPoint;
    public GameObject yumbo;

    //script need
    public ElectricalWireCollision wireScript;

    //variable to control
    private bool isComplete;

    //instance script of other game object
    private Excavator exScript;

    // Use this for initialization
    private void Awake()
    {
        // check if have SettingController Script
        ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();

        if (configControllers.Length == 0)
        {
            Singleton<SettingConfig>.Instance.Init();
            Singleton<ConfigControllerSetting>.Instance.Init();
        }

        InControl.SingletonMonoBehavior<InControl.InControlManager>.Instance.Init();
    }

    // Use this for initialization
    void Start()
    {
        exScript = yumbo.GetComponent<Excavator>();

        TextManager.SetText(DynamicTextName.Guide, "safetysim.stage1.guide");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage1.infodetail");

        //disable Move big arm
        exScript.changeCanDownBigArm(false);
    }

    // Update is called once per frame
    void Update()
    {
        LookAtGoalPoint();

        if (exScript.isPressForLeft && exScript.isPressForRight)
        {
            exScript.CanGoing = true;
        }
        else
        {
            exScript.CanGoing = false;
        }

        //check ElectricalWire was collider and show Dialog 
        if (wireScript.isCollisonWire && !isComplete)
        {
            GUIManager.ShowGUI(GUIName.AlertDialog);
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage1.alert");
            exScript.canWorking = false;
            // Because the wire flag stays set, isComplete makes this branch run only once.
            isComplete = true;
            StartCoroutine(ShowSolution());
        }
    }

    IEnumerator ShowSolution()
    {
        yield return new WaitForSeconds(5f);
        GUIManager.ShowGUI(GUIName.SolutionBoard);
        TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage1.solution");
        PlayerPrefs.SetInt("SafetySimStage1", 1);
    }

    private void LookAtGoalPoint()
    {
        // The direction is recomputed every frame, so the arrow follows the goal or itself if
        // either moves.
        Vector3 destinationDirection = GoalPoint.transform.position - Arrow.transform.position;

        Quaternion gooalRotation = Quaternion.LookRotation(destinationDirection);

        // The look rotation is followed by a fixed local offset of 90 degrees about x and 180
        // about z, which sets which of the arrow's own axes faces the goal.
        gooalRotation *= Quaternion.Euler(90f, 0f, 180f);

        Arrow.transform.rotation = gooalRotation;
    }

}

/*
 * Runs the stage as an ordered list of four step conditions: picking up a rock, moving it, picking
 * up a second rock with a replacement rope, then a step with the shovel and the worker. Each frame
 * Update checks the current step, and NextStep completes it and starts the next. When the last
 * step succeeds, the stage plays the worker's clip, hides the second rock, the collision area and
 * the worker, and shows the solution board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SafetySim2;

public class SafetySim2Control : MonoBehaviour
{
    //GameObject needed
    public GameObject yumbo;
    public GameObject shovel;
    public GameObject rope;
    public GameObject ropeReplace;
    public GameObject arrow;
    public GameObject rock;
    public GameObject rock2;
    public GameObject worker;
    public GameObject checkCollArea;

    public Transform workerTarget;
    private bool isUpdate = true;

    // script needed
    private Excavator exScript;

    // audio
    private AudioSource workerSource;

    //variable for control step
    private List<NextStepCondition> tutorialSteps = new List<NextStepCondition>(); // list step need to complete
    private int index;
    private float waitTimeNextStep;
    private float timeWaitting;
    private bool isFinish;

    private void Awake()
    {
        // check if have SettingController Script
        ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();

        // The settings singletons are initialized here only when no ConfigControllerSetting exists
        // in the scene yet.
        if (configControllers.Length == 0)
        {
            Singleton<SettingConfig>.Instance.Init();
            Singleton<ConfigControllerSetting>.Instance.Init();
        }

        InControl.SingletonMonoBehavior<InControl.InControlManager>.Instance.Init();
        exScript = yumbo.GetComponent<Excavator>();
        workerSource = worker.GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        //disable controller
        exScript.canL = false;
        // canL above and canJ here are turned off before the steps start, and nothing in this
        // class turns them back on.
        exScript.canJ = false;

        //add all step in list
        tutorialSteps.Add( new PickRockUp(yumbo, rope, arrow, rock, worker,checkCollArea));
        tutorialSteps.Add(new MoveRockIntoPlaneTruck(rock,rope,worker,workerTarget));
        tutorialSteps.Add(new PickRockUp(yumbo, ropeReplace, arrow, rock2, worker, checkCollArea));
        tutorialSteps.Add(new MoveColliderWorker(yumbo,shovel,arrow,worker,rock2, ropeReplace));

        //execute step first
        tutorialSteps[0].OnStart();
    }

    public void NextStep()
    {
        // With four steps, indexes 0 to 2 advance to the next step, while at index 3 the branch
        // below ends the stage instead; OnComplete of the current step always runs before OnStart
        // of the next.
        if (index < tutorialSteps.Count - 1)
        {
            waitTimeNextStep += Time.deltaTime;
            // execute step and then call next step
            tutorialSteps[index].OnComplete();
            tutorialSteps[++index].OnStart();

            //reset variable
            waitTimeNextStep = 0;
            isUpdate = true;
        }
        else if (tutorialSteps[index].CheckSuccess())
        {
            // tell script state of game is finish
            isFinish = true;

            // Reached only on the last step once it succeeds; isFinish then stops Update from
            // checking any step again.
            workerSource.PlayOneShot(workerSource.clip);

            // execute step
            tutorialSteps[index].OnComplete();

            StartCoroutine(ShowSolution());
        }

    }

    private void Update()
    {
        if (!isFinish)
        {
            // NextStep is called only after the current step reports success, so each step stays
            // active until its condition holds.
            if (tutorialSteps[index].CheckSuccess())
            {
                if (isUpdate)
                {
                    if (index != tutorialSteps.Count - 1)
                    {
                        isUpdate = false;
                    }
                }

                NextStep();
            }
        }
    }

    IEnumerator ShowSolution()
    {
        yield return new WaitForSeconds(0f);
        HidesObject();
        GUIManager.ShowGUI(GUIName.SolutionBoard);
        TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage2.solution");
    }

    private void HidesObject()
    {
        rock2.SetActive(false);
        checkCollArea.SetActive(false);
        worker.SetActive(false);
    }

}

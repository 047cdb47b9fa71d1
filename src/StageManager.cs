/*
 * Base driver for a tutorial stage. Subclasses fill tutorialSteps and subscribe to OnFinish. Each
 * frame, Update polls the current step's CheckSuccess and moves through NextStep until the last
 * step succeeds, then Finish raises OnFinish once. Awake initialises the config singletons only
 * when the scene has no ConfigControllerSetting object. Nothing here calls OnStart on the first
 * step, so a subclass must.
 */
using DG.Tweening;
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    private int index;
    private bool wasFinish;

    protected event Action OnFinish;

    private float waitTimeNextStep;
    protected List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    private bool isUpdate = true;

    protected void Awake()
    {
        var configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            // Init game configs
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
        }


        InControlManager.Instance.Init();
    }

    protected void NextStep()
    {
        if (index < tutorialSteps.Count - 1)
        {
            waitTimeNextStep += Time.deltaTime;

            tutorialSteps[index].OnComplete();

            tutorialSteps[++index].OnStart();
            waitTimeNextStep = 0;
            isUpdate = true;
        }
        else if (tutorialSteps[index].CheckSuccess())
        {
            tutorialSteps[index].OnComplete();

            Finish();
        }


    }

    /// <summary>
    /// tutorialSteps must hold at least one step before the first frame, because index is read
    /// without a bounds check. Once wasFinish is set, polling stops for good.
    /// </summary>
    protected void Update()
    {
        if (!wasFinish && tutorialSteps[index].CheckSuccess())
        {

            // update end task
            if (isUpdate && index != tutorialSteps.Count - 1)
            {
                isUpdate = false;
            }

            NextStep();

        }
    }

    private void Finish()
    {
        if (OnFinish != null)
            OnFinish();

        wasFinish = true;
    }


}

using UnityEngine;


/// <summary>
/// A step that shows the question board and passes once its QuestionManager reports isSuccess. On
/// completion it hides the board and, when isRightResult is true, adds 16 to the stage percent.
/// </summary>
public class QuestionControl : NextStepCondition
{
    GameObject vovlo;
    GameObject questionBroad;

    UnityEngine.UI.Text txtGuide;

    Ver2Stage1Manager stage1Controler;

    QuestionManager questionManagerScript;

    bool addPercent = false;
    public QuestionControl(GameObject _vovlo, GameObject _quesBroad, Ver2Stage1Manager _stageControl)
    {
        vovlo = _vovlo;
        questionBroad = _quesBroad;
        stage1Controler = _stageControl;
    }

    public override bool CheckSuccess()
    {
        if (questionManagerScript.isSuccess)
        {
            return true;
        }
        return false;
    }

    public override void OnStart()
    {
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_down");
        GUIManager.ShowGUI(GUIName.QuestionBoard);
        questionManagerScript = questionBroad.GetComponent<QuestionManager>();
    }

    public override void OnComplete()
    {
        // addPercent is set whether or not the answer was right, so a repeated OnComplete can
        // never add the 16 later.
        if (!addPercent)
        {
            if (questionManagerScript.isRightResult)
            {
                stage1Controler.UpdatePercent(16);
            }  
            addPercent = true;
        }

        GUIManager.HideGUI(GUIName.QuestionBoard);
    }
}

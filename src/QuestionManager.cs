/*
 * A multiple-choice question panel. Init caches the report text's localizer and fills in the
 * question and answers through TextManager. Picking a button records it and recolours all buttons.
 * Update recomputes isRightResult every frame by comparing the picked button with the remembered
 * correct one. SubmitAnswer reports the outcome and swaps the submit button for the done button.
 * SubmitDone then raises isSuccess. OnShow and OnHide also show and hide the shared large board.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable so the answer entries can be edited as an inspector array.
/// </summary>
[Serializable]
public class AnswerButton
{
    public DynamicTextName answerName;
    public GameObject button;
    public string answerContent;
    public bool isCorrectAnswer;
}
public class QuestionManager : GUIControl 
{
    public string questionContent;
    public AnswerButton[] ListAnswer; //0-3
    public GameObject reportTxt, submitButton, doneButton;
    public bool isRightResult = false, isSuccess = false;


    private Transform largeBoardParent;
    private GameObject correctAnswer, chooseAnswer;
    DFTGames.Localization.LocalizeTM localizeReportText;
    // Tên Panel GUI
    public override GUIName NameGUI
    {
        get { return GUIName.QuestionBoard; }
    }

    // Init
    public override void Init()
    {
        localizeReportText = reportTxt.GetComponent<DFTGames.Localization.LocalizeTM>();
        largeBoardParent = this.transform.parent; //entranceBoard
        // Must run after reportTxt is assigned, since SubmitAnswer relies on the cached localizer.
        SetUpQuestion();
    }

    // OnShow
    public override void OnShow()
    {
        base.OnShow();
        LargeBoardControl.Instance.OnShow();
    }

    // OnHide
    public override void OnHide()
    {
        base.OnHide();
        LargeBoardControl.Instance.OnHide();
    }

    public void SetUpQuestion()
    {
        TextManager.SetText(DynamicTextName.Question_QuestionContent, questionContent);

        foreach (AnswerButton _ans in ListAnswer)
        {
            // The parent of each button is activated, so the container holding the button is shown
            // as well.
            _ans.button.transform.parent.gameObject.SetActive(true);
            TextManager.SetText(_ans.answerName, _ans.answerContent);

            // Only the first answer marked correct is kept; any later one marked correct counts as
            // wrong when chosen.
            if (_ans.isCorrectAnswer && correctAnswer == null) correctAnswer = _ans.button;
        }
    }
    void Update()
    {
        checkAnswer();
    }

    private void checkAnswer()
    {
        // Compared every frame, so changing the choice after submitting still changes
        // isRightResult.
        if (correctAnswer == chooseAnswer)
        {
            isRightResult = true;
        }
        else
        {
            isRightResult = false;
        }
    }

    public void setChooseAnswer(GameObject _answer)
    {
        chooseAnswer = _answer;
        changeAnswerCollor();
    }

    /// <summary>
    /// Every button is reset to white with a black label, then the chosen one becomes blue with a
    /// white label. The label is expected to be the button's first child, with a TextMeshProUGUI.
    /// </summary>
    public void changeAnswerCollor()
    {
        foreach (AnswerButton _ans in ListAnswer)
        {
            _ans.button.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            _ans.button.transform.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().color = Color.black;
            if (chooseAnswer == _ans.button)
            {
                _ans.button.GetComponent<UnityEngine.UI.Image>().color = Color.blue;
                _ans.button.transform.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
            }
        }
    }

    public void SubmitAnswer()
    {
        reportTxt.SetActive(true);

        // With nothing chosen, only the prompt message appears and the submit button stays, so the
        // user can pick and submit again.
        if (chooseAnswer == null)
        {
            localizeReportText.ChangeLocalizationKey("ver2.stage1.message.answer_null");
        }
        else
        {
            submitButton.SetActive(false);
            doneButton.SetActive(true);
            // On a right answer, the chosen button turns green. On a wrong one, the correct button
            // turns green while the chosen one keeps its blue highlight.
            if (chooseAnswer == correctAnswer)
            {
                localizeReportText.ChangeLocalizationKey("ver2.stage2.message.answer_correct");
                foreach (AnswerButton _ans in ListAnswer)
                {
                    if (chooseAnswer == _ans.button)
                    {
                        _ans.button.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                        _ans.button.transform.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
                    }
                }
            }
            else
            {
                localizeReportText.ChangeLocalizationKey("ver2.stage2.message.answer_fail");
                foreach (AnswerButton _ans in ListAnswer)
                {
                    if (correctAnswer == _ans.button)
                    {
                        _ans.button.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                        _ans.button.transform.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Marks the question finished; QuestionControl and ChoiceQuestion read this flag.
    /// </summary>
    public void SubmitDone()
    {
        isSuccess = true;
    }
}

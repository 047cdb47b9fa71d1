/*
 * A tutorial step that passes once the given QuestionManager reports isSuccess. Starting it swaps
 * the guide dialog for the question board and sets a guide text key. Completing it hides the board
 * again.
 */
using CustomUtils;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class ChoiceQuestion : NextStepCondition
{
	
	UnityEngine.UI.Text txtGuide;

	Excavator exScript;

	QuestionManager questionManagerScript;
	Ver1Stage4Manager stage4Controler;


	float localTime = 0f;


	public ChoiceQuestion(QuestionManager _questionManager)
	{

		questionManagerScript = _questionManager;
	}

	/// <summary>
	/// This only reads a flag from the manager passed to the constructor, so it works even before
	/// OnStart has run.
	/// </summary>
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
		GUIManager.HideGUI(GUIName.GuideDialog);
		TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_down");
		GUIManager.ShowGUI(GUIName.QuestionBoard);
	}

	public override void OnComplete()
	{

		GUIManager.HideGUI(GUIName.QuestionBoard);

	}
}

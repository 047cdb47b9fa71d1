/*
 * Puts the user back on foot with the excavator stopped, then waits for the solution board to be
 * opened and then closed. OnStart resets the sand bag to its stored pose, swaps the excavator
 * camera and controller for the human player, shows the solution button at once and outlines the
 * shovel. OnComplete removes the outline.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim3
{
	public class ControlHuman: NextStepCondition {
		private GameObject yumbo;
		private GameObject yumboCamera;
		private GameObject yumboController;
		private GameObject humanPlayer;
		private GameObject sandBag;
		private GameObject rope;
		private GameObject shovel;
		private GameObject solutionButton;
		private Image FadeImage;
		private Vector3 sandBagDefaultPos;
		private Quaternion sandBagDefaultRot;
		private Camera cam;
		private cakeslice.Outline highlightScript;
		private Excavator exScript;
		private bool IsShowingSolution;
		public ControlHuman(GameObject _yumbo, GameObject _yumboCamera, GameObject _yumboController, GameObject _humanPlayer, GameObject _rope, GameObject _shovel, GameObject _solutionButton, GameObject _sandBag, Vector3 _sandBagPos, Quaternion _sandBagRot, Image _fadeImage)
		{
			yumbo = _yumbo;
			yumboCamera = _yumboCamera;
			yumboController = _yumboController;
			humanPlayer = _humanPlayer;
			rope = _rope;
			shovel = _shovel;
			solutionButton = _solutionButton;
			sandBag = _sandBag;
			sandBagDefaultPos = _sandBagPos;
			sandBagDefaultRot = _sandBagRot;
			FadeImage = _fadeImage;
		}
		public override void OnStart()
		{
			exScript = yumbo.GetComponent<Excavator>();
			exScript.canWorking = false;
			sandBag.transform.position = sandBagDefaultPos;
			sandBag.transform.rotation = sandBagDefaultRot;
			yumboCamera.SetActive(false);
			yumboController.SetActive(false);
			humanPlayer.SetActive(true);
			cam = Camera.main;
			solutionButton.SetActive(true);
			GUIManager.HideGUI(GUIName.SolutionBoard);
			highlightScript = shovel.GetComponent<cakeslice.Outline>();
			highlightScript.enabled = true;
			IsShowingSolution = false;
		}
		public override bool CheckSuccess()
		{
			// The !IsShowingSolution guard sets the solution text only once, on the first call
			// after the fade-out that finds the board open.
			if (WasFadedOut(FadeImage, 2f) && GUIManager.IsGUIActive(GUIName.SolutionBoard) && !IsShowingSolution)
			{
				TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage3.solution");
				IsShowingSolution = true;
			}
			// Success comes on a later call that finds the board closed. For example, if the board
			// is opened on one call and found closed two calls later, that later call returns
			// true.
			if (IsShowingSolution)
				if (!GUIManager.IsGUIActive(GUIName.SolutionBoard))
					return true;
			return false;
		}
		public override void OnComplete()
		{
			highlightScript.enabled = false;
		}
	}
}

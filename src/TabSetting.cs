/*
 * Switches the settings panel between the Sound, Langguage, Controller and optional Speed tabs,
 * chosen by a name string. SetColorMenuTab highlights the chosen tab with white text and an opaque
 * image and dims the rest. SetActiveTab shows only that tab's content and tells
 * PatternGuideControl to show the guide for the selected controller pattern, or to hide it when
 * leaving the Controller tab.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TabSetting : MonoBehaviour {

	public GameObject SoundContent, LangguageContent, ControllerContent, SpeedContent; // content
	public TextMeshProUGUI txtSound, txtLangguage, txtController, txtSpeed; // text tab
	public Image imgSound, imgLangguage, imgController, imgSpeed; // image tab

	private PatternGuideControl patternScript;
	/// <summary>
	/// Text colour of the unselected tabs; the selected tab's text turns white.
	/// </summary>
	private Color lightBlue = new Color( 0.0f, 0.553f, 1.0f );

	private void Awake()
	{
		patternScript = GetComponentInParent<PatternGuideControl>();
	}
 
	void Start () 
	{
		// The panel starts on the Sound tab with no pattern guide button active.
		patternScript.ActiveGuideButton(PatternLayerID.None);
		SoundContent.SetActive(true);
		LangguageContent.SetActive(false);
		ControllerContent.SetActive(false);
		// The Speed tab is optional, so it is null-checked here. The switch cases reach it
		// only when "Speed" is passed.
		if(SpeedContent)
			SpeedContent.SetActive(false);
	}

	/// <summary>
	/// Re-enabling the panel while the Controller content is hidden also hides the pattern guide,
	/// keeping the guide tied to that tab.
	/// </summary>
	private void OnEnable() {
		if(!ControllerContent.activeInHierarchy)
		{
			patternScript.DisablePatternGuide();
		}
	}
	
	public void SetColorMenuTab(string menuTab)
	{
		SetColorTextMenuTab(menuTab);

		// All tab images go fully transparent first, and the switch then makes only the chosen one
		// opaque. An unknown name leaves them all transparent.
		imgSound.color = SetAlphaColor(imgSound.color, 0f);
		imgLangguage.color = SetAlphaColor(imgSound.color, 0f);
		imgController.color = SetAlphaColor(imgSound.color, 0f);

		if(imgSpeed)
			imgSpeed.color = SetAlphaColor(imgSpeed.color, 0f);

		switch (menuTab) 
		{
			case "Sound":
				imgSound.color = SetAlphaColor(imgSound.color, 1f);
				break;
			case "Langguage":
				imgLangguage.color = SetAlphaColor(imgSound.color, 1f);
				break;
			case "Controller":
				imgController.color = SetAlphaColor(imgSound.color, 1f);
				break;

			case "Speed":
				imgSpeed.color = SetAlphaColor(imgSpeed.color, 1f);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// The guide logic must run before the contents are deactivated, because it reads
	/// ControllerContent.activeInHierarchy to learn whether the Controller tab was open.
	/// </summary>
	public void SetActiveTab(string menuTab)
	{

		//status open Controller Tab
		if(ControllerContent.activeInHierarchy && menuTab != "Controller")
		{
			patternScript.DisablePatternGuide();
		}
		else if(menuTab == "Controller")
		{
			patternScript.ActiveGuideButton(ConfigControllerSetting.Instance.selectedPattern.patternID);
		}

		SoundContent.SetActive(false);
		LangguageContent.SetActive(false);
		ControllerContent.SetActive(false);

		if(SpeedContent)
		{
			SpeedContent.SetActive(false);
		}

		// An unmatched name leaves every content object hidden.
		switch (menuTab) 
		{
			case "Sound":
				SoundContent.SetActive(true);
				break;
			case "Langguage":
				LangguageContent.SetActive(true);
				break;
			case "Controller":
				ControllerContent.SetActive(true);
				break;
			case "Speed":
				SpeedContent.SetActive(true);
				break;
			default:
				break;
		}
	}	

	private void SetColorTextMenuTab(string menuTab)
	{
		txtSound.color = lightBlue;
		txtLangguage.color = lightBlue;
		txtController.color = lightBlue;
		if(txtSpeed)
			txtSpeed.color = lightBlue;

		switch (menuTab) 
		{
			case "Sound":
				txtSound.color = Color.white;
				break;
			case "Langguage":
				txtLangguage.color = Color.white;
				break;
			case "Controller":
				txtController.color = Color.white;
				break;
			case "Speed":
				txtSpeed.color = Color.white;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Color is a struct, so this edits a copy and returns it; callers must assign the result.
	/// </summary>
	private Color SetAlphaColor(Color color, float alpha)
	{
		Color setColor = color;
		setColor.a = alpha;
		
		return setColor;
	}

}

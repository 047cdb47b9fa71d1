/*
 * Lets the player pick answers by gaze. A ray along this object's forward hits colliders on the
 * Question layer, and holding it on one collider for longer than m_SelectionDuration acts on that
 * collider. A coroutine fills a bar to show progress, while Update keeps its own timer for the
 * same dwell. Colliders named submit and done call the board's QuestionManager; any other collider
 * becomes the chosen answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestionRaycat : MonoBehaviour
{
	public Image questionSelectionBar;
	public bool m_ShowDebugRay;

	QuestionManager questionManagerScript;

	RaycastHit hit;
	int questionLayer;
	string nameHit;
	float timer;
	Coroutine m_SelectionFillRoutine;
	string nameLastActive;
	[HideInInspector]
	public float m_SelectionDuration = 1;

	public bool isFill;
	public bool isSubmit;
	public bool isSuccess;

	public float m_RayLength = 500;
	// Start is called before the first frame update
	void Start()
	{
		questionLayer = LayerMask.GetMask("Question");
		var questionBroad = GUIManager.GetGUI(GUIName.QuestionBoard);
		if (questionBroad != null)
		{
			// The board is looked up only once, at Start, so questionManagerScript stays null if
			// that GUI is not registered by then.
			questionManagerScript = (QuestionManager)questionBroad;
		}
	}

	// Update is called once per frame
	void Update()
	{
		EyeRaycat();
	}

	void EyeRaycat()
	{
		if (m_ShowDebugRay)
		{
			Debug.DrawRay(gameObject.transform.position, gameObject.transform.forward * 20.0f, Color.blue, 1.0f);
		}
		Ray ray = new Ray(gameObject.transform.position, gameObject.transform.forward);

		
		if (Physics.Raycast(ray, out hit, m_RayLength, questionLayer))
		{
			nameHit = hit.collider.name;
			// A new collider name restarts the dwell from zero. Looking back at the same name
			// after a miss (isFill cleared, nameLastActive kept) only restarts the fill bar,
			// because the timer is already zero.
			if (nameHit != nameLastActive)
			{
				ResetFill();
				timer = 0;
				nameLastActive = nameHit;
				m_SelectionFillRoutine = StartCoroutine(fillSelectBar());
				isFill = true;
			}
			else if(!isFill)
			{
				m_SelectionFillRoutine = StartCoroutine(fillSelectBar());
				isFill = true;
			}
			
			// The timer is checked before it is incremented. With the default duration of 1, the
			// action fires on the first frame after a little over one second of unbroken gaze.
			if (timer > m_SelectionDuration)
			{
				if (nameHit == "submit")
				{
					questionManagerScript.SubmitAnswer();
					isSubmit = true;
				}
				else if(nameHit == "done")
				{
					isSuccess = true;
					questionManagerScript.SubmitDone();
				}
				else if(!isSubmit)
				{
					// Ordinary answers are ignored once isSubmit is set, so the choice is locked
					// after submitting.
					questionManagerScript.setChooseAnswer(hit.collider.gameObject);
				}
				
				// isFill stays true after this reset, so the bar stays hidden; the timer starts again
				// from zero, so a steady gaze acts once per dwell, not every frame.
				ResetFill();
				timer = 0;
			}
			else
			{
				timer += Time.deltaTime;
			}
		}
		else
		{
			isFill = false;
			ResetFill();
			timer = 0.0f;
		}
	}

	private IEnumerator fillSelectBar()
	{
		float time = 0;
		questionSelectionBar.gameObject.SetActive(true);
		questionSelectionBar.fillAmount = 0;
		while (time < m_SelectionDuration)
		{
			time += Time.deltaTime;
			questionSelectionBar.fillAmount = time / m_SelectionDuration;

			yield return null;
		}
	}

	private void ResetFill()
	{
		questionSelectionBar.fillAmount = 0;
		questionSelectionBar.gameObject.SetActive(false);
		if (m_SelectionFillRoutine != null)
		{
			StopCoroutine(m_SelectionFillRoutine);
		}
	}
}

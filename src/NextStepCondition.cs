/*
 * Base for tutorial steps: subclasses override OnStart, CheckSuccess and OnComplete and can use
 * these frame-based timers for fades and waits.
 */
using UnityEngine;
using UnityEngine.UI;


public class NextStepCondition : MonoBehaviour
{
	protected float fadedTime;
	float fadedInTime;
	float localTime;



	public NextStepCondition()	{}


    public virtual void OnStart() {}

	public virtual bool CheckSuccess() { return false; }

	public virtual void OnComplete() {}


	/// <summary>
	/// Keeps its own time, so a fade-in after WasFadedOut in the same step still fades.
	/// </summary>
	public bool WasFadedIn(Image FadeImage, float duration)
	{
		FadeImage.enabled = true;

		if(fadedInTime <= duration)
		{
			FadeImage.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, fadedInTime / duration);
			fadedInTime += Time.deltaTime;
			return false;
		}
		else
			return true;
	}


	/// <summary>
	/// Counts fadedTime up from its current value and hides the image once the time passes
	/// duration. Nothing here resets fadedTime, so a call after finishing returns true at once.
	/// </summary>
	public bool WasFadedOut(Image FadeImage, float duration)
	{
		if(fadedTime <= duration)
		{
			FadeImage.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), fadedTime / duration);
			fadedTime += Time.deltaTime;
			return false;
		}
		
        FadeImage.enabled = false;
        return true;
    }
	
	
	/// <summary>
	/// Returns true on the frame the accumulated time reaches duration and then resets, so repeated
	/// polling fires once per duration. For example, 1 second at 60 fps takes about 60 calls.
	/// </summary>
	public bool WaitForSeconds(float duration)
	{
		localTime += Time.deltaTime;

		if(localTime >= duration)
		{
			localTime = 0;
			return true;
		}
		else
			return false;
	}

}

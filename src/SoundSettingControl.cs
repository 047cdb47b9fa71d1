using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GardeLin;
using CustomUtils;

/// <summary>
/// Handles the volume slider, the on and off indicators, and applying or reverting the sound
/// setting.
/// </summary>
public class SoundSettingControl : MonoBehaviour {

	public Slider soundSlider;
	public GameObject OnSound, OffSound;
	
	private List<AudioSource> list_sound;

	// gameObject to change text be On/Off Sound
	private ActiveGUIVR onSoundScript;
	private ActiveGUIVR offSoundScript;

	//temp sound value
	private float tempSoundValue = 0.0f;

	// check config has been applied
	private bool WasRegisterApply;

	void Awake()
	{
		// AudioSource objects are collected once in Awake, so sources created later are not
		// affected by SetSound.
		list_sound = GameObjectUtils.FindObjectsOfTypeAll<AudioSource>();
		soundSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.SOUND);
	}

	// Use this for initialization
	void Start () 
	{
		if( OnSound != null)
		{
			onSoundScript = OnSound.GetComponent<ActiveGUIVR>();
		}

		if(OffSound != null)
		{
			offSoundScript = OffSound.GetComponent<ActiveGUIVR>();
		}

		// Exactly 0 counts as muted. Any other value shows the on indicator.
		if(soundSlider.value == 0)
		{
			SetActiveSound(false);
		}
		else
		{
			SetActiveSound(true);
		}
	}

	private void OnEnable()
	{		
		if (!WasRegisterApply)
		{
			SettingConfig.Instance.OnApplySetting += ApplySoundSetting;
			SettingConfig.Instance.OnRevertSetting += RevertSoundSetting;
			WasRegisterApply = true;
		}
	}

	private void OnDestroy()
	{
		UnRegisterSetting();
	}

	/// <summary>
	/// Plus 10% sound
	/// </summary>
	public void PlusSound()
	{							
		// The slider clamps the value to its range, so adding at the top has no effect.
		soundSlider.value += 0.1f;	
		
		if(OffSound.activeInHierarchy)
		{
			OffSound.SetActive(false);
			OnSound.SetActive(true);
		}
	}

	/// <summary>
	/// Minus 10% sound
	/// </summary>
	public void MinusSound()
	{			
		soundSlider.value -= 0.1f;

		// An exact comparison with 0. It holds after repeated 0.1 steps only because the slider
		// clamps at its minimum.
		if(soundSlider.value == 0)
		{
			OffSound.SetActive(true);
			OnSound.SetActive(false);
		}
	}

	/// <summary>
	/// Set Off Sound
	/// </summary>
	public void SetOffSound()
	{
		// Remembers the current level so SetOnSound can bring it back.
		tempSoundValue = soundSlider.value;
		soundSlider.value = 0;
		onSoundScript.enabled = false;
		offSoundScript.enabled = true;
		OffSound.SetActive(true);
		OnSound.SetActive(false);
	}

	/// <summary>
	/// Set On Sound
	/// </summary>
	public void SetOnSound()
	{
		// A remembered level of 0.1 or less is treated as too quiet, and sound comes back at full
		// volume (1) instead.
		if(tempSoundValue > 0.1f)
		{
			soundSlider.value = tempSoundValue;
		}
		else
		{
			soundSlider.value = 1f;
		}

		onSoundScript.enabled = true;
		offSoundScript.enabled = false;
		OffSound.SetActive(false);
		OnSound.SetActive(true);
	}

	/// <summary>
	/// Set Active Sound
	/// </summary>
	private void SetActiveSound(bool isOnSound)
	{
		if(isOnSound)
		{
			onSoundScript.enabled = true;
			OnSound.SetActive(true);

			offSoundScript.enabled = false;
			OffSound.SetActive(false);
		}
		else
		{
			onSoundScript.enabled = false;
			OnSound.SetActive(false);

			offSoundScript.enabled = true;
			OffSound.SetActive(true);
		}
	}

	/// <summary>
	/// Set audio's sound
	/// </summary>
	private void SetSound(float _volume)
	{		
		if(list_sound.Count > 0)
		{
			foreach(AudioSource audio in list_sound)
			{
				// Inactive sources are set too, so they play at this volume when they are
				// activated again.
				audio.volume = _volume;
			}
		}
	}

	/// <summary>
	/// Apply Sound Setting from Deletgate
	/// </summary>
	private void ApplySoundSetting()
	{		
		SettingConfig.Instance.SetValue(Setting.SettingID.SOUND, soundSlider.value);
		SetSound(soundSlider.value);
		UnRegisterSetting();
	}

	/// <summary>
	/// Revert Sound Setting from Deletgate
	/// </summary>
	private void RevertSoundSetting()
	{		
		soundSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.SOUND);		
		SetSound(soundSlider.value);
		UnRegisterSetting();
	}

	/// <summary>
	/// unRegister function to deletgate
	/// </summary>
	private void UnRegisterSetting()
	{
		WasRegisterApply = false;
		SettingConfig.Instance.OnApplySetting -= ApplySoundSetting;
		SettingConfig.Instance.OnRevertSetting -= RevertSoundSetting;
	}
}

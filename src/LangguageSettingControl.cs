/*
 * Subscribes once to SettingConfig's apply and revert events when enabled. Applying stores
 * MenuManager's current language and sets it, reverting restores the saved language, and either
 * one unsubscribes so the next enable subscribes again.
 */
using UnityEngine;

public class LangguageSettingControl : MonoBehaviour{

	private bool WasRegisterApply;

	private void OnEnable()
	{		
		if (!WasRegisterApply)
		{
			SettingConfig.Instance.OnApplySetting += ApplyLangguageSetting;
			SettingConfig.Instance.OnRevertSetting += RevertLangguageSetting;
			WasRegisterApply = true;
		}
	}

	private void ApplyLangguageSetting()
	{
		SettingConfig.Instance.SetValue(Setting.SettingID.LANGGUAGE, (int)MenuManager.Instance.currentLangguage);
		MenuManager.Instance.SetLangguage(MenuManager.Instance.currentLangguage);
		UnRegisterSetting();
	}

	private void RevertLangguageSetting()
	{		
		// The language is stored as a float, so it is cast through int to reach the enum.
		MenuManager.Instance.SetLangguage((SystemLanguage) (int) SettingConfig.Instance.GetValue(Setting.SettingID.LANGGUAGE));
		UnRegisterSetting();
	}

	private void UnRegisterSetting()
	{
		WasRegisterApply = false;
		SettingConfig.Instance.OnApplySetting -= ApplyLangguageSetting;
		SettingConfig.Instance.OnRevertSetting -= RevertLangguageSetting;
	}
}

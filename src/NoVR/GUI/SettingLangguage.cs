/*
 * Previews a language choice through MenuManager, reverts it from SettingConfig on cancel, and
 * writes the current language into SettingConfig on apply.
 */
using UnityEngine;
using UnityEngine.UI;
namespace NoVR.GUI
{
    public class SettingLangguage : MonoBehaviour
    {
        void Start()
        {

        }
        /// <summary>
        /// Set language for default language when awake()
        /// </summary>
        /// <param name="language"></param>
        public void SetLangguage(string language)
        {
            // Only "English" and "Japanese" are recognised; any other string leaves the language
            // as it is.
            if (language == "English")
            {
                MenuManager.Instance.SetLangguage(SystemLanguage.English);
            }
            else if (language == "Japanese")
            {
                MenuManager.Instance.SetLangguage(SystemLanguage.Japanese);
            }
        }
        /// <summary>
        /// Reset langguage to default
        /// </summary>
        public void CancelLangguage()
        {
            // The stored value is an int cast back to SystemLanguage, the same form that
            // ApplyLangguage writes.
            SystemLanguage curLang = (SystemLanguage)SettingConfig.Instance.GetValue(Setting.SettingID.LANGGUAGE);
            if (MenuManager.Instance.currentLangguage != curLang)
            {
                // The language is reapplied only when the preview differs from the stored one.
                MenuManager.Instance.SetLangguage(curLang);
            }
        }
        /// <summary>
        /// Update value to SettingConfig
        /// </summary>
        public void ApplyLangguage()
        {
            SettingConfig.Instance.SetValue(Setting.SettingID.LANGGUAGE, (int)MenuManager.Instance.currentLangguage);
        }
    }
}

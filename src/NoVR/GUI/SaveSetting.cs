/*
 * Passes settings-panel buttons on: one makes SettingConfig apply its values, and the other raises
 * OnApplyYumboSetting for any listening speed sliders.
 */
using UnityEngine;
using UnityEngine.UI;
namespace NoVR.GUI
{
    public class SaveSetting : MonoBehaviour
    {
        public event System.Action OnApplyYumboSetting;
        public void SaveSettingConfig()
        {
            SettingConfig.Instance.ApplySetting();
        }
        public void ApplyYumboSetting()
        {
            if (OnApplyYumboSetting != null)
            {
                OnApplyYumboSetting();
            }
        }
    }
}

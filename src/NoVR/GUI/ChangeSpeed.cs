/*
 * Binds one excavator speed slider to the stored settings. At Awake the slider is filled from the
 * value stored for its speedID. The parent SettingSpeed's apply event writes the slider back, and
 * its cancel event reloads the stored value. The optional parent SaveSetting's apply event pushes
 * the value to the machine once.
 */
using UnityEngine;
using UnityEngine.UI;
namespace NoVR.GUI
{
    public class ChangeSpeed : MonoBehaviour
    {
        //============<Public Variable>==============
        public YUMBO_SPEED speedID;
        public Slider speedSlider;
        //============<Private Variable>=============
        private SettingSpeed speedScript;
        private Excavator exScript;
        private SaveSetting saveSettingScript;
        //============<MonoFunc>=============
        private void Awake()
        {
            // If there is no "Yumbo" object, exScript stays null, and ChangeSpeedValue then has no
            // machine to call.
            GameObject yumbo = GameObject.Find("Yumbo");
            if (yumbo)
            {
                exScript = yumbo.GetComponent<Excavator>();
            }
            speedScript = GetComponentInParent<SettingSpeed>();
            saveSettingScript = GetComponentInParent<SaveSetting>();
            if (!speedScript)
            {
                Debug.LogError(name + " don't have a SettingSpeed instance in it's parents");
            }
            // The speedID enum value is used as the sub-index inside the YUMBO_SPEED setting.
            speedSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.YUMBO_SPEED, (int)speedID);
        }
        private void OnEnable()
        {
            // A SettingSpeed parent is required here; Awake only logs when it is missing.
            speedScript.OnApplySpeed += ApplySpeed;
            speedScript.OnCancelSpeed += CancelSpeed;
            if (saveSettingScript)
            {
                saveSettingScript.OnApplyYumboSetting += ApplyYumbo;
            }
        }
        private void OnDisable()
        {
            speedScript.OnApplySpeed -= ApplySpeed;
            speedScript.OnCancelSpeed -= CancelSpeed;
            if (saveSettingScript)
            {
                saveSettingScript.OnApplyYumboSetting -= ApplyYumbo;
            }
        }
        //============<Self Func>=============
        /// <summary>
        /// When applying speed =====> save value (periodically)
        /// </summary>
        private void ApplySpeed()
        {
            SettingConfig.Instance.SetValue(Setting.SettingID.YUMBO_SPEED, speedSlider.value, (int)speedID);
        }
        /// <summary>
        /// Render yumbo when press apply yumbo setting.
        /// </summary>
        private void ApplyYumbo()
        {
            ChangeSpeedValue(speedSlider.value);
            // The handler removes itself, so one enable gets at most one machine update. It is
            // added again only on the next OnEnable.
            saveSettingScript.OnApplyYumboSetting -= ApplyYumbo;
        }
        /// <summary>
        /// When cancel speed =====> back to old value
        /// </summary>
        private void CancelSpeed()
        {
            speedSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.YUMBO_SPEED, (int)speedID);
        }
        private void ChangeSpeedValue(float _multiplySpeed)
        {
            // The move speed has its own method, and every other speedID is passed as a motion
            // type along with the multiplier.
            if (speedID == YUMBO_SPEED.MOVE_SPEED)
            {
                exScript.ChangeMoveSpeed(_multiplySpeed);
            }
            else
            {
                exScript.ChangeMotionSpeed(speedID, _multiplySpeed);
            }
        }
    }
}

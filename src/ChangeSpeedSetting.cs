/*
 * Binds one speed slider of the Yumbo excavator to the stored setting chosen by speedID. Start
 * loads the stored value into the slider, the plus and minus buttons move it in steps of 0.1, and
 * the percent label follows. OnEnable subscribes to the shared apply and revert events. Apply
 * saves the slider value and pushes it to the Excavator, revert reloads the stored value, and
 * either one then unsubscribes until the next enable.
 */
using UnityEngine;
using Setting;
using UnityEngine.UI;
using TMPro;

public class ChangeSpeedSetting : MonoBehaviour
{
    public YUMBO_SPEED speedID;
    public Slider speedSlider;
    public TextMeshProUGUI txtPercent;
    private Excavator exScript;
    bool WasRegisterApply;

    void Start()
    {
        GameObject ex = GameObject.Find("Yumbo");
        if (ex)
        {
            exScript = ex.GetComponent<Excavator>();
        }

        speedSlider.value = SettingConfig.Instance.GetValue(SettingID.YUMBO_SPEED, (int)speedID);
        // The label is the value times 100, padded to two digits: 0.75 shows "75" and 0.05 shows
        // "05".
        txtPercent.text = (speedSlider.value * 100).ToString("00");
    }

    void OnEnable()
    {
        // The flag keeps a repeated enable from adding the same handlers twice.
        if (!WasRegisterApply)
        {
            SettingConfig.Instance.OnApplySetting += ApplySpeedSetting;
            SettingConfig.Instance.OnRevertSetting += RevertSpeedSetting;
            WasRegisterApply = true;
        }

    }

    void OnDestroy()
    {
        UnRegisterSetting();
    }

    public void PlusSpeed()
    {
        speedSlider.value += 0.1f;
        txtPercent.text = (speedSlider.value * 100).ToString("00");
    }

    public void MinusSpeed()
    {
        speedSlider.value -= 0.1f;
        txtPercent.text = (speedSlider.value * 100).ToString("00");
    }

    private void ApplySpeedSetting()
    {
        SettingConfig.Instance.SetValue(SettingID.YUMBO_SPEED, speedSlider.value, ((int)speedID));
        ChangeSpeed(speedSlider.value);
        UnRegisterSetting();
    }

    private void RevertSpeedSetting()
    {
        speedSlider.value = SettingConfig.Instance.GetValue(SettingID.YUMBO_SPEED, (int)speedID);
        txtPercent.text = (speedSlider.value * 100).ToString("00");
        UnRegisterSetting();
    }

    private void ChangeSpeed(float _value)
    {
        if (!exScript)
            return;

        // MOVE_SPEED sets the move speed; every other id is passed on with the value as a motion
        // speed.
        if (speedID == YUMBO_SPEED.MOVE_SPEED)
            exScript.ChangeMoveSpeed(_value);
        else
            exScript.ChangeMotionSpeed(speedID, _value);
    }

    private void UnRegisterSetting()
    {
        WasRegisterApply = false;
        SettingConfig.Instance.OnApplySetting -= ApplySpeedSetting;
        SettingConfig.Instance.OnRevertSetting -= RevertSpeedSetting;
    }
}

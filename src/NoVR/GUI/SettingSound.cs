/*
 * Ties a volume slider and mute toggle to every AudioSource found in the scene. At Start the
 * sources are collected and the slider is filled from SettingConfig. Apply stores the slider value
 * and sets every source's volume, and Cancel reloads the stored value and applies it. Update
 * switches the on/off icons based on whether the slider is at zero. Muting only moves the slider;
 * volumes change on Apply or Cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CustomUtils;
using UnityEngine.EventSystems;
namespace NoVR.GUI
{
    public class SettingSound : MonoBehaviour
    {
        //==========<Public Variable>=================
        public GameObject OnSound;
        public GameObject OffSound;
        public Slider soundSlider;
        //==========<Private Variable>=================
        private float tempSoundValue;

        private List<AudioSource> list_sound;

        //==========<MonoFunc>=================
        void Start()
        {
            // The list is taken once at Start, so sources created later are not covered.
            list_sound = GameObjectUtils.FindObjectsOfTypeAll<AudioSource>();
            soundSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.SOUND);
        }

        // Update is called once per frame
        void Update()
        {
            // The icons follow the slider every frame, so a drag to zero shows the off icon at
            // once.
            if (soundSlider.value == 0)
            {
                OffSound.SetActive(true);
                OnSound.SetActive(false);
            }
            else
            {
                OffSound.SetActive(false);
                OnSound.SetActive(true);
            }
        }
        //=============<Self Func>================
        public void CancelSound()
        {
            soundSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.SOUND);
            SetSound(soundSlider.value);
        }
        public void ApplySound()
        {
            SettingConfig.Instance.SetValue(Setting.SettingID.SOUND, soundSlider.value);
            SetSound(soundSlider.value);
        }
        public void MuteSound(bool isMute)
        {
            if (isMute)
            {
                // The slider value is saved so that unmuting can bring it back.
                tempSoundValue = soundSlider.value;
                soundSlider.value = 0;
            }
            else
            {
                // A saved value of 0.1 or less (for example 0.05, or 0 if muted twice) falls back
                // to the stored setting rather than restoring near-silence.
                if (tempSoundValue > 0.1f)
                {
                    soundSlider.value = tempSoundValue;
                }
                else
                {
                    soundSlider.value = SettingConfig.Instance.GetValue(Setting.SettingID.SOUND);
                }
            }
            
        }
        private void SetSound(float _volume)
        {
            // With no sources found, the call does nothing.
            if (list_sound.Count > 0)
            {
                foreach (AudioSource sound in list_sound)
                {
                    sound.volume = _volume;
                }
            }
        }
    }
}

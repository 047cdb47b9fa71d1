/*
 * Raises OnApplySpeed or OnCancelSpeed from the speed panel's buttons so that each ChangeSpeed
 * slider can save or revert its value.
 */
using UnityEngine;

namespace NoVR.GUI
{
    public class SettingSpeed : MonoBehaviour
    {
        public event System.Action OnApplySpeed;
        public event System.Action OnCancelSpeed;

        public void CancelSpeed()
        {
            if (OnCancelSpeed != null)
            {
                OnCancelSpeed();
            }
        }
        public void ApplySpeed()
        {
            if (OnApplySpeed != null)
            {
                OnApplySpeed();
            }
        }
    }
}

using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.UI;

namespace GardeLin
{
    //this script ics attach in warning circle objec
    public class ActiveWarningCircle : MonoBehaviour
    {
        public Image fillFullImg; //component image of the warning circle component UI

        private ItselfSelectionRadial m_SelectionRadial; // custom of VR.. has CompleteFillWarningCircle event

        private void Awake()
        {
            // Needs an ItselfSelectionRadial under the main camera when this object wakes.
            m_SelectionRadial = Camera.main.GetComponentInChildren<ItselfSelectionRadial>();
        }

        public void CompleteFillWarningCircle()
        {
            // this checker not active at beginning
            if (!fillFullImg.gameObject.activeInHierarchy)
            {
                m_SelectionRadial.addNumberCheck();
                fillFullImg.gameObject.SetActive(true);
            }
        }
    }
}

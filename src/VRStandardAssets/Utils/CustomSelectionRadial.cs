/*
 * Drives a gaze selection radial that uses one of three Images, picked by the section name given
 * to SetSection. The four speed and sound names use the sound image, which spins at half fill and
 * completes each time the frame time summed over HandleDown calls passes 1 s. Any other name uses
 * the default image, whose fill rises over m_SelectionDuration in a coroutine and whose Animator
 * IsShow flag is set by Show and Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public class CustomSelectionRadial : DefaultSelectionRadial
    {
        private Animator anim;
        public bool isSoundSection;
        public string m_nameSection;
        [SerializeField]
        private Image m_soundSelection;                             //section tuong ung voi am thanh
        [SerializeField]
        private Image m_defaultSelection;                           //section mac dinh
        [SerializeField]
        private Image m_nullSelection;                              //section null
        float soundTime;

        /// <summary>
        /// The sound branch leaves the image's fill and visibility alone; only the default branch
        /// resets fill, and HandleDown sets the sound image's fill on each press.
        /// </summary>
        public void SetSection(string nameSection)
        {
            m_nameSection = nameSection;
            switch (nameSection)
            {
                case "plusSpeed":
                    isSoundSection = true;
                    m_Selection = m_soundSelection;
                    break;
                case "minusSpeed":
                    isSoundSection = true;
                    m_Selection = m_soundSelection;
                    break;
                case "plusSound":
                    isSoundSection = true;
                    m_Selection = m_soundSelection;
                    break;
                case "minusSound":
                    isSoundSection = true;
                    m_Selection = m_soundSelection;
                    break;
                default:
                    isSoundSection = false;
                    m_Selection = m_defaultSelection;
                    m_Selection.fillAmount = 0f;

                    break;
            }
        }

        private void Start()
        {
            // Runs after Awake and OnEnable and overwrites any image chosen earlier, so SetSection
            // has to be called after Start for a section to take effect.
            m_Selection = m_nullSelection;
            if (m_HideOnStart)
                Hide();
        }

        public override void Show()
        {
            m_Selection.gameObject.SetActive(true);
            if (m_Selection == m_defaultSelection)
            {
                anim = m_Selection.gameObject.GetComponent<Animator>();
                anim.SetBool("IsShow", true);
            }
            m_IsSelectionRadialActive = true;
        }

        public override void Hide()
        {
            // Sound sections ignore Hide and stay visible until HandleUp deactivates their image
            // and clears isSoundSection.
            if (isSoundSection)
                return;
            if (m_Selection == m_defaultSelection)
            {
                anim = m_Selection.gameObject.GetComponent<Animator>();
                anim.SetBool("IsShow", false);
            }
            m_IsSelectionRadialActive = false;
            m_Selection.fillAmount = 0f;
        }

        private IEnumerator FillSelectionRadial()
        {
            m_RadialFilled = false;
            float timer = 0f;
            m_Selection.fillAmount = 0f;
            // Fill is elapsed time over duration: with the default 5 s, 2.5 s in gives 0.5. A stop
            // flag from HandleUp ends the loop early.
            while (timer < m_SelectionDuration)
            {
                if (isStopFill)
                    break;
                m_Selection.fillAmount = timer / m_SelectionDuration;
                timer += Time.deltaTime;
                yield return null;
            }

            // Completion runs once per press: isComplete stays true until HandleUp clears it, so
            // HandleDown cannot restart the fill meanwhile, and the radial is emptied afterwards.
            if (!isStopFill && !isComplete)
            {
                m_Selection.fillAmount = 1f;
                m_IsSelectionRadialActive = false;
                isComplete = true;
                m_RadialFilled = true;
                SelectionComplete();
                DisableSection();
                m_Selection.fillAmount = 0f;
            }
        }

        public override void SelectionComplete()
        {
            base.SelectionComplete();
        }

        private void DisableSection()
        {
            if (m_Selection == m_defaultSelection)
            {
                anim = m_Selection.gameObject.GetComponent<Animator>();
                anim.SetBool("IsShow", false);
            }
            m_IsSelectionRadialActive = false;
            m_Selection.fillAmount = 0f;

        }

        protected override void HandleDown()
        {
            if (isSoundSection)
            {

                m_Selection.gameObject.SetActive(true);
                m_Selection.fillAmount = 0.5f;
                // Each call turns the image by 200 degrees per second times the frame time and
                // adds that frame time to soundTime, which is not reset on release and so carries
                // across presses.
                m_Selection.transform.Rotate(Vector3.forward * Time.deltaTime * 200f);
                soundTime += Time.deltaTime;
                if (soundTime > 1f)
                {
                    SelectionComplete();
                    soundTime = 0f;
                }
            }
            // A timed fill starts only after Show has made the radial active and while no
            // completed fill is waiting for release.
            if (m_IsSelectionRadialActive && !isSoundSection && !isComplete)
            {
                isStopFill = false;
                m_SelectionFillRoutine = StartCoroutine(FillSelectionRadial());
            }
        }

        protected override void HandleUp()
        {
            if (!isSoundSection)
            {
                isComplete = false;
                if (m_SelectionFillRoutine != null)
                {
                    isStopFill = true;
                    StopCoroutine(m_SelectionFillRoutine);
                }
                m_Selection.fillAmount = 0f;
            }
            else
            {
                m_Selection.gameObject.SetActive(false);
                // From here until SetSection runs again, presses take the timed-fill path while
                // m_Selection still refers to the sound image.
                isSoundSection = false;
            }
        }
    }
}

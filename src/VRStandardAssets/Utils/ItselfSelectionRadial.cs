using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    /// <summary>
    /// Radial that fills only when its current image is tagged "Target".
    /// </summary>
    public class ItselfSelectionRadial : DefaultSelectionRadial
    {                        
        public int numberCheck;
        public Image defaultSection;
        /// <summary>
        /// Switches which image is filled. The new image's tag decides whether HandleDown starts a
        /// fill.
        /// </summary>
        public void SetSection(Image imgSection)
        {
            m_Selection = imgSection;
        }
        

        private void Start()
        {
            m_Selection = defaultSection;
            m_Selection.fillAmount = 0f;
            if (m_HideOnStart)
                Hide();
        }


        // Do nothing when show
        public override void Show()
        {
            
        }


        // When hide, must stop all coroutine and reset
        public override void Hide()
        {
            // Uses StopAllCoroutines, so every coroutine on this component stops, not just the
            // fill.
            if (m_SelectionFillRoutine != null)
            {
                isStopFill = true;
                StopAllCoroutines();
            }
            m_Selection.fillAmount = 0f;
        }


        // When hit object, radial time up and selection complete
        private IEnumerator FillTargetSelectionRadial()
        {
            m_RadialFilled = false;
            float timer = 0f;
            m_Selection.fillAmount = 0f;
            // The stop check comes after the timer advances but before the yield, so release takes
            // effect within the same frame.
            while (timer < m_SelectionDuration)
            {
                m_Selection.fillAmount = timer / m_SelectionDuration;
                timer += Time.deltaTime;
                if (isStopFill)
                    break;
                yield return null;
            }

            if (!isStopFill)
            {
                // The fill is emptied here, not shown full, before completion fires.
                m_Selection.fillAmount = 0f;
                m_IsSelectionRadialActive = false;
                m_RadialFilled = true;
                // isComplete is never set in this class, so completion fires on every finished
                // fill.
                if (!isComplete)
                    SelectionComplete();
            }
        }


        // Call this function when selection complete
        public override void SelectionComplete()
        {
            base.SelectionComplete();
        }


        // New input come, start fill section
        protected override void HandleDown()
        {
            // Only images tagged "Target" start a fill. Other tags ignore the press.
            if (m_Selection.gameObject.tag == "Target")
            {
                isStopFill = false;
                m_SelectionFillRoutine = StartCoroutine(FillTargetSelectionRadial());
            }
        }


        // Release input, reset all
        protected override void HandleUp()
        {
            // While isComplete is set the coroutine is left running and only the image is cleared.
            if (m_SelectionFillRoutine != null && !isComplete)
            {
                isStopFill = true;
                StopCoroutine(m_SelectionFillRoutine);
            }
            m_Selection.fillAmount = 0f;
        }
        public void addNumberCheck()
        {
            numberCheck++;
        }
    }
}

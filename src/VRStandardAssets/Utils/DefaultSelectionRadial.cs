/*
 * Base for selection radials. It finds VRInput on the main camera in Awake and routes its OnDown
 * and OnUp events to the subclass's HandleDown and HandleUp only while the component is enabled.
 * It raises OnSelectionComplete when SelectionComplete runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public abstract class DefaultSelectionRadial : MonoBehaviour
    {
        // Performed when the radial has completed.
        public event Action OnSelectionComplete;                    


        /// <summary>
        /// Seconds a held press takes to fill the radial in subclasses that time the fill; 5 s by
        /// default.
        /// </summary>
        [SerializeField] protected float m_SelectionDuration = 5f;  
        [SerializeField] protected bool m_HideOnStart = true;       


        protected Image m_Selection;                                
        protected Coroutine m_SelectionFillRoutine;                 
        protected bool m_IsSelectionRadialActive;                   
        protected bool m_RadialFilled;                              
        protected bool isStopFill;                                  
        protected bool isComplete;                                  
        private VRInput m_VRInput;                                  


        public float SelectionDuration                              
        {
            get { return m_SelectionDuration; }
        }

        public abstract void Show();                                
        public abstract void Hide();                                


        protected abstract void HandleDown();                       
        protected abstract void HandleUp();                         


        private void Awake()
        {
            // Needs a camera tagged MainCamera carrying VRInput at this point; without one, this
            // line or the subscriptions in OnEnable fail with a null reference.
            m_VRInput = Camera.main.GetComponent<VRInput>();
        }


        private void OnEnable()
        {
            m_VRInput.OnDown += HandleDown;
            m_VRInput.OnUp += HandleUp;
        }


        private void OnDisable()
        {
            // Unsubscribing on disable keeps a disabled or destroyed radial from reacting to
            // presses.
            m_VRInput.OnDown -= HandleDown;
            m_VRInput.OnUp -= HandleUp;
        }


        public virtual void SelectionComplete()
        {
            // If there is an event running, call it.
            if (OnSelectionComplete != null)
                OnSelectionComplete();
            
        }
    }
}

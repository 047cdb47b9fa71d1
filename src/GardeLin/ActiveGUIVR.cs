/*
 * Fires a UnityEvent when the VR gaze rests on an interactive item long enough for a selection
 * radial to complete. Awake picks the radial under the main camera by kind, OnEnable hooks the
 * item's over and out events and the radial's completion event, and OnDisable unhooks them. The
 * gaze flag, set on over and cleared on out, decides whether a completion counts.
 */
using UnityEngine;
using UnityEngine.Events;
using VRStandardAssets.Utils;

namespace GardeLin
{
    //manage GUI Active in VR
    public class ActiveGUIVR : MonoBehaviour
    {
        [SerializeField] private VRInteractiveItem m_InteractiveItem;       // Reference of the interactive item.

        // Determine the value might use for sellect
        public KIND_SELECTION_RADIAL kind_selection;

        [Tooltip("this properties check it can call HandleSelectionComplete continuously when over this object")]
        public bool canWorkContinuously;

        public UnityEvent ActivityEvent;

        /// <summary>
        /// Set by HandleOver and cleared by HandleOut or by a one-shot completion.
        /// </summary>
        private bool m_GazeOver; //When Mouse over
        private DefaultSelectionRadial m_SelectionRadial; //Identify time before active object

        private Camera mainCam;

        private void Awake()
        {
            // Awake runs before OnEnable, so the radial found here is ready when OnEnable
            // subscribes to it.
            mainCam = Camera.main;

            SetKindSelection();
        }

        private void OnEnable()
        {
            m_InteractiveItem.OnOver += HandleOver;
            m_InteractiveItem.OnOut += HandleOut;
            m_SelectionRadial.OnSelectionComplete += HandleSelectionComplete;
        }

        private void OnDisable()
        {
            m_InteractiveItem.OnOver -= HandleOver;
            m_InteractiveItem.OnOut -= HandleOut;
            m_SelectionRadial.OnSelectionComplete -= HandleSelectionComplete;
        }

        // Handle the Over event.
        private void HandleOver()
        {
            m_SelectionRadial.Show();
            m_GazeOver = true;
        }

        // Handle the Out event.
        private void HandleOut()
        {
            m_SelectionRadial.Hide();
            m_GazeOver = false;
        }

        /// <summary>
        /// A completion counts only while the gaze is on this item; outside continuous mode the
        /// flag is cleared, so the event fires once until the gaze leaves and comes back.
        /// </summary>
        private void HandleSelectionComplete()
        {
            if (m_GazeOver)
            {
                if (canWorkContinuously)
                {
                    ActivityEvent.Invoke();
                }
                else
                {
                    ActivityEvent.Invoke();
                    m_GazeOver = false;
                }
            }
        }

        private void SetKindSelection()
        {
            switch (kind_selection)
            {
                // Default and Continuous both use the CustomSelectionRadial.
                case KIND_SELECTION_RADIAL.Default:
                    m_SelectionRadial = mainCam.GetComponentInChildren<CustomSelectionRadial>();
                    break;
                case KIND_SELECTION_RADIAL.Itself:
                    m_SelectionRadial = mainCam.GetComponentInChildren<ItselfSelectionRadial>();
                    break; 
                case KIND_SELECTION_RADIAL.Simplest:
                    m_SelectionRadial = mainCam.GetComponentInChildren<SimplestSelectionRadial>();
                    break;
                case KIND_SELECTION_RADIAL.Continuous:
                    m_SelectionRadial = mainCam.GetComponentInChildren<CustomSelectionRadial>();
                    break;
            }
        }
    
    }
}

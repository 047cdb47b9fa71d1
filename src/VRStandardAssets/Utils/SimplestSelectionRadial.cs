/*
 * Completes a selection the moment input goes down, with no fill or timing: each VRInput press
 * raises OnSelectionComplete at once, while releasing, showing and hiding do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public class SimplestSelectionRadial : DefaultSelectionRadial
    {
        protected override void HandleDown()
        {
            SelectionComplete();
        }

        
        protected override void HandleUp()
        {
            
        }


        // Do nothing when show
        public override void Show()
        {
            
        }


        public override void Hide()
        {
            
        }


        // Call this function when selection complete
        public override void SelectionComplete()
        {
            
            base.SelectionComplete();
            
        }
    }
}

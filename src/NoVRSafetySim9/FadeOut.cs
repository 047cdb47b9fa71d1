/*
 * Shows the GoStraight guide and info text on start and completes when WasFadedOut(FadeImage, 1)
 * reports true; OnComplete does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim9
{
    public class FadeOut : NextStepCondition
    {
        private Image FadeImage;
        public FadeOut(Image _fadeImage)
        {
            FadeImage = _fadeImage;
        }
        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoStraight");
        }
        public override bool CheckSuccess()
        {
            return WasFadedOut(FadeImage, 1);
        }
        public override void OnComplete() { }
    }
}

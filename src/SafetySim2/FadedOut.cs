using UnityEngine.UI;
/// <summary>
/// A state that wait until the screen was faded out
/// </summary>
namespace SafetySim2
{
    public class FadedOut : NextStepCondition
    {
        private Image FadeImage;
        public FadedOut(Image _fadeImage)
        {
            FadeImage = _fadeImage;
        }

        public override void OnStart() {
        }
        public override bool CheckSuccess() {
            // Ends the stage once WasFadedOut reports done. No other condition is checked.
            return WasFadedOut(FadeImage, 2f);
        }
        public override void OnComplete() {
        }
    }
}

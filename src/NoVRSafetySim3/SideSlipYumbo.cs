/*
 * A step in which the excavator slides sideways off its footing. Until the sandbag collision flag
 * is set, a hidden rope is switched back on whenever WaitForSeconds(0.25f) reports true. Once the
 * flag is set, the machine slides left until its x reaches -26.5. The rope is then hidden and a
 * falling message is shown, and after 5 seconds the step completes when WasFadedIn reports true.
 * OnStart saves the machine's pose and OnComplete restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using SafetySim3;

namespace NoVRSafetySim3
{
    public class SideSlipYumbo : NextStepCondition
    {

        GameObject yumbo;
        GameObject rope;
        CheckColliderSandBag sandBagScript;
        Image FadeImage;

        Vector3 defaultYumboPos;
        Quaternion defaultYumboRot;

        Excavator exScript;
        Animator yumboAnim;

        bool isComplete;
        /// <summary>
        /// Counts only frames spent at the slide's end, so the 5 second wait starts when x first
        /// reaches -26.5.
        /// </summary>
        float localTime;


        public SideSlipYumbo(GameObject _yumbo, GameObject _rope, CheckColliderSandBag _sandBagScript, Image _FadeImage)
        {
            yumbo = _yumbo;
            rope = _rope;
            sandBagScript = _sandBagScript;
            FadeImage = _FadeImage;
        }


        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            yumboAnim = yumbo.GetComponent<Animator>();

            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage3.guide");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage3.guide");

            defaultYumboPos = yumbo.transform.position;
            defaultYumboRot = yumbo.transform.rotation;
        }

        public override bool CheckSuccess()
        {
            // This check only matters before the sandbag collision flag is set.
            if (!rope.activeInHierarchy && !sandBagScript.isCollisionSandBag)
            {
                if (WaitForSeconds(0.25f))
                    rope.SetActive(true);
            }


            if (sandBagScript.isCollisionSandBag)
            {
                if (yumbo.transform.position.x > -26.5f)
                {
                    // Vector3.left is taken in the machine's local axes, so it moves 1 unit per
                    // second along its own left. The x test below reads world position.
                    yumbo.transform.Translate(Vector3.left * 1 * Time.deltaTime);
                }
                else
                {
                    rope.SetActive(false);

                    TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");

                    localTime += Time.deltaTime;

                    if (localTime > 5.0f)
                    {
                        if (WasFadedIn(FadeImage, 1f))
                        {
                            // Latches true, so every later call also returns true.
                            isComplete = true;
                        }
                    }
                }
            }

            return isComplete;

        }

        public override void OnComplete()
        {
            base.OnComplete();

            yumbo.transform.position = defaultYumboPos;
            yumbo.transform.rotation = defaultYumboRot;

            // Plays state hash 0 on layer 5 from its start and on layer 1 from halfway through.
            yumboAnim.Play(0, 5, 0);
            yumboAnim.Play(0, 1, 0.5f);
        }
    }
}

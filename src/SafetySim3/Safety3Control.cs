using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SafetySim3
{
    /// <summary>
    /// Once the shovel touches the sand bag, the excavator slides along negative x until it passes
    /// -26.5, then the screen flashes and the solution is shown.
    /// </summary>
    public class Safety3Control : MonoBehaviour
    {
        // gameObject needed
        public GameObject yumbo;
        public GameObject rope;
        public CheckColliderSandBag sandBagScript;

        //light control
        [SerializeField]
        private Color m_FadeColor; // The color that the HUD fades to (set this to white for the fade out, and then back to black for the fade in)
        [SerializeField]
        private Image m_FadeImage; // Reference to the overlay Image that is used to fade in/out
        [SerializeField]
        private Color m_FadeOutColor; // default color of image for light control
        private bool m_IsFading; // Whether the HUD is currently fading in or out
        private bool isFinish;

        // position and rotation of yumbo before change
        private Vector3 defaultYumboPos;
        private Quaternion defaultYumboRot;

        //script need to access
        private Excavator exScript;

        private void Awake()
        {
            // check if have SettingController Script
            ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();

            // Same guard as the other stages, so the scene also runs when opened on its own.
            if (configControllers.Length == 0)
            {
                Singleton<SettingConfig>.Instance.Init();
                Singleton<ConfigControllerSetting>.Instance.Init();
            }

            InControl.SingletonMonoBehavior<InControl.InControlManager>.Instance.Init();
        }

        // Use this for initialization
        void Start()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage3.guide");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage3.infodetail");

            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;
            exScript.canL = false;
            exScript.canJ = false;
            exScript.canS = false;
            defaultYumboPos = yumbo.transform.position;
            defaultYumboRot = yumbo.transform.rotation;
            // Same colour as m_FadeColor with alpha 0, so the fade starts fully transparent in the
            // chosen colour.
            m_FadeOutColor = new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, 0);

            StartCoroutine(SetActiveRope());
        }

        // Update is called once per frame
        void Update()
        {
            if (sandBagScript.isCollisionSandBag && !isFinish)
            {
                // Slides 1 unit per second, so from x = -20 it takes about 6.5 seconds to reach
                // the stop point.
                if (yumbo.transform.position.x > -26.5f) // range need to stop move
                {
                    yumbo.transform.Translate(Vector3.left * 1f * Time.deltaTime);
                }
                else
                {
                    rope.SetActive(false);
                    exScript.canWorking = false;
                    TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
                    StartCoroutine(Fade(m_FadeOutColor, m_FadeColor));
                    // Set in the same frame as starting Fade, so the coroutine is started only
                    // once.
                    isFinish = true;
                }
            }
        }

        void ShowSolution()
        {
            // Restores the pose saved in Start so the solution is shown with the excavator back in
            // place.
            yumbo.transform.position = defaultYumboPos;
            yumbo.transform.rotation = defaultYumboRot;
            TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage3.solution");
            GUIManager.ShowGUI(GUIName.SolutionBoard);
        }

        private IEnumerator SetActiveRope()
        {
            // Rope is switched on a quarter second after Start rather than in the first frame.
            yield return new WaitForSeconds(0.25f);
            rope.SetActive(true);
        }

        private IEnumerator Fade(Color startCol, Color endCol)
        {
            // Total time before the solution: 4 s wait, 2.5 s fade in and 2 s fade out, about 8.5
            // s.
            yield return new WaitForSeconds(4f);

            // Enable fade image when start fadding
            m_FadeImage.enabled = true;
            m_IsFading = true;
            float timer = 0f;

            while (timer <= 2.5f)
            {
                m_FadeImage.color = Color.Lerp(startCol, endCol, timer / 2.5f); // Lerp the colour of the texture between itself and transparent.

                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0;

            while (timer <= 2)
            {
                // Reverses the same colours to fade back to transparent.
                m_FadeImage.color = Color.Lerp(endCol, startCol, timer / 2);

                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0;
            m_IsFading = false;

            ShowSolution();
        }
    }

}

/*
 * Runs the on-foot part of stage 9: the player leaves the excavator, talks to the instructor, then
 * gets back in. OnStart swaps the cab camera and controls for the on-foot player and hooks the
 * choose panel's OK event. CheckSuccess is polled and checks each condition only after the one
 * before it holds. The OK handler rewires itself from talking to entering, and OnComplete puts the
 * player back in the cab.
 */
using cakeslice;
using CustomUtils;
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim9
{
    public class RequestInstructor : NextStepCondition
    {
        readonly GameObject Yumbo;
        readonly GameObject Instructor;
        readonly GameObject yumboCamera;
        readonly GameObject yumboController;
        readonly GameObject humanPlayer;
        readonly Image FadeImage;
        readonly GameObject TalkButton;
        readonly GameObject GoInYumboButton;  //按下進入挖土機按鈕
        readonly GameObject choosePanel;
        readonly Transform humanPlayerTarget;
        /// <summary>
        /// Cached in OnStart once the on-foot player is active, and used by both view checks.
        /// </summary>
        Camera mainCam;
        ChoosePanelSetting chooseGUIScript;
        InstructorManager instructorScript;
        InteractiveOutlineEffect outlineScript;
        /// <summary>
        /// Both flags start false and are set only by the OK-button callbacks.
        /// </summary>
        bool isTalkInstructor;
        bool isGoInYumbo;

        public RequestInstructor(GameObject _Yumbo,
                                                    GameObject _Instructor,
                                                    GameObject _yumboCamera,
                                                    GameObject _yumboController,
                                                    GameObject _humanPlayer,
                                                    Transform _humanPlayerTarget,
                                                    GameObject _TalkButton,
                                                    GameObject _GoInYumboButton,
                                                    GameObject _choosePanel,
                                                    Image _FadeImage)
        {
            this.Yumbo = _Yumbo;
            this.Instructor = _Instructor;
            this.yumboCamera = _yumboCamera;
            this.yumboController = _yumboController;
            this.humanPlayer = _humanPlayer;
            this.humanPlayerTarget = _humanPlayerTarget;
            this.TalkButton = _TalkButton;
            this.GoInYumboButton = _GoInYumboButton;
            this.choosePanel = _choosePanel;
            this.FadeImage = _FadeImage;
        }

        public override void OnStart()
        {
            yumboCamera.SetActive(false);
            yumboController.SetActive(false);
            humanPlayer.SetActive(true);
            Instructor.SetActive(true);
            // Read after yumboCamera is deactivated, so a camera on that object cannot be the one
            // Camera.main returns.
            mainCam = Camera.main;
            instructorScript = Instructor.GetComponent<InstructorManager>();
            // The instructor's own script stays off until the player talks to them.
            instructorScript.enabled = false;
            outlineScript = Instructor.GetComponent<InteractiveOutlineEffect>();
            outlineScript.ActiveOutline(true);
            humanPlayer.transform.position = humanPlayerTarget.position;
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            // The same panel's OK later means entering the excavator; TalkInstructor swaps the
            // handler.
            chooseGUIScript.OnOK += TalkInstructor;
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.RequireInstructor");
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits: the talk check runs only once the fade-out reports
        /// done, the excavator check only after the talk, and the fade-in only after entering.
        /// </summary>
        public override bool CheckSuccess()
        {
            // 1f / 0.5f is a duration of 2 s, so the fade-out takes twice as long as the fade-in below.
            if (WasFadedOut(FadeImage, 1f / 0.5f)
                && IsTalkInstructor()
                && IsGoInYumbo()
                && WasFadedIn(FadeImage, 1f)
            )
                return true;

            return false;
        }

        bool IsTalkInstructor()
        {
            // The talk button is shown while the instructor is in view, but it is not hidden here
            // when the instructor leaves view.
            if (CameraUtils.IsInView(mainCam, Instructor))
            {
                TalkButton.SetActive(true);
            }
            return isTalkInstructor;
        }

        void TalkInstructor()
        {
            isTalkInstructor = true;

            outlineScript.ActiveOutline(false);
            instructorScript.enabled = true;
            // Swapping handlers makes the next OK press call GoInYumbo instead of talking again.
            chooseGUIScript.OnOK -= TalkInstructor;
            chooseGUIScript.OnOK += GoInYumbo;
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
        }

        bool IsGoInYumbo()
        {
            // Once talking is done, the talk button is hidden on every poll.
            TalkButton.SetActive(false);
            if (CameraUtils.IsInView(mainCam, Yumbo))
            {
                GoInYumboButton.SetActive(true);
            }
            return isGoInYumbo;
        }

        void GoInYumbo()
        {
            isGoInYumbo = true;
            // Unhooking stops later OK presses from reaching this step.
            chooseGUIScript.OnOK -= GoInYumbo;
        }

        public override void OnComplete()
        {
            yumboCamera.SetActive(true);
            yumboController.SetActive(true);
            humanPlayer.SetActive(false);
            // The enter button is hidden here because IsGoInYumbo only ever shows it.
            GoInYumboButton.SetActive(false);
            outlineScript.ActiveOutline(false);
        }
    }
}

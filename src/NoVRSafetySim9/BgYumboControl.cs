/*
 * Animates a background excavator from its own Update loop. While animator layer 5's normalized
 * time is 1 or less it turns the body; after that it calls DriverForward and then DriverBack for a
 * little over 3 seconds each before turning again. Tread motion comes from scrolling the main
 * texture offset of the two tread materials, and U and V pick which texture axes scroll.
 * rotateTime, sampled from layer 5, is the switch between turning and driving.
 */
using UnityEngine;

namespace NoVRSafetySim9
{
    public class BgYumboControl : MonoBehaviour
    {
        [SerializeField]
        private float moveSpeed = 0.75f;
        [SerializeField]
        private float scrollSpeed = 0.5f;
        [SerializeField]
        private float rotateSpeed = 0.5f;
        /// <summary>
        /// Together with U, selects the texture axes that UpdateCrawler scrolls; with V true and U
        /// false, only the Y offset moves.
        /// </summary>
        private bool V = true;
        public GameObject TreadsL;
        public GameObject TreadsR;
        private Material matL;
        private Material matR;
        private bool U = false;
        private float offsetL;
        private float offsetR;
        Animator animator;
        /// <summary>
        /// Normalized time of animator layer 5, sampled only in RotateBody; a value above 1 means
        /// at least one full pass of that state.
        /// </summary>
        private float rotateTime;
        private float localTime;

        private bool wasDriverForward;
        private bool wasDriverBack;


        void Start()
        {
            animator = GetComponent<Animator>();
            SetDefaultAnimation();
            // Renderer.material gives each renderer its own material instance, so the offsets
            // change only these treads.
            matL = TreadsL.GetComponent<Renderer>().material;
            matR = TreadsR.GetComponent<Renderer>().material;
        }

        public void SetDefaultAnimation()
        {
            // Sets layer 1 to normalized time 1 and layer 2 to a fixed fraction of its state.
            animator.Play(0, 1, 1);
            animator.Play(0, 2, 0.3628319f);
        }
        void Update()
        {
            // Once rotateTime is over 1, the rotate speed is zeroed and layer 5 restarted on every
            // Update of the driving phase. rotateTime stays unchanged until RotateBody runs at the
            // end of DriverBack.
            if(rotateTime > 1.0f){
                animator.SetFloat("RotateSpeed", 0);
                animator.Play(0, 5, 0);

                if(!wasDriverForward){
                    DriverForward();
                    localTime += Time.deltaTime;
                    if(localTime > 3){
                        localTime = 0;
                        wasDriverForward = true;
                    }
                }else{
                    DriverBack();
                    localTime += Time.deltaTime;
                    if(localTime > 3){
                        localTime = 0;
                        wasDriverForward = false;
                        // Refreshes rotateTime from layer 5; if the new value is 1 or less, the
                        // next Update goes back to turning.
                        RotateBody();
                    }
                }

            }else{
                RotateBody();
            }
            UpdateCrawler();
        }

        private void DriverForward(){
            transform.position -= transform.forward * moveSpeed * Time.deltaTime;
            // Example: Time.time 5 with scrollSpeed 0.5 gives 2.5 % 1 = 0.5.
            offsetR = Time.time * scrollSpeed % 1;
            offsetL = Time.time * scrollSpeed % 1;
        }

        private void DriverBack(){
            transform.position += transform.forward * moveSpeed * Time.deltaTime;
            // C#'s % keeps the sign of the dividend, so these offsets lie in (-1, 0]; for example,
            // -2.5 % 1 = -0.5.
            offsetR = (Time.time * -scrollSpeed % 1);
            offsetL = (Time.time * -scrollSpeed % 1);
        }

        private void RotateBody(){
            animator.SetFloat("RotateSpeed", rotateSpeed);
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(5);
            rotateTime = stateInfo.normalizedTime;
        }

        private void UpdateCrawler()
        {
            // When U and V are both false, no offset is written.
            if (U && V)
            {
                matL.mainTextureOffset = new Vector2(offsetL, offsetL);
                matR.mainTextureOffset = new Vector2(offsetR, offsetR);
            }
            else if (U)
            {
                matL.mainTextureOffset = new Vector2(offsetL, 0);
                matR.mainTextureOffset = new Vector2(offsetR, 0);
            }
            else if (V)
            {
                matL.mainTextureOffset = new Vector2(0, offsetL);
                matR.mainTextureOffset = new Vector2(0, offsetR);
            }
        }
    }
}

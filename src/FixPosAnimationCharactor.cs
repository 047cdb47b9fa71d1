/*
 * Once the Animator's isFall bool is true, accumulates time and lowers the object to fixPosY below
 * its starting height, only within a 0.4 to 1 second window.
 */
using UnityEngine;

public class FixPosAnimationCharactor : MonoBehaviour
{
    public float fixPosY;
    private Animator anim;
    private Vector3 firstPos;
    private float localTime;
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        firstPos = transform.position;
    }

    void Update()
    {
        if (anim.GetBool("isFall"))
        {
            localTime += Time.deltaTime;
            if (localTime > 0.4f && localTime < 1f)
            {
                transform.position = new Vector3(transform.position.x, firstPos.y - fixPosY, transform.position.z);
                // Jumping localTime to 5 moves it past the window, so the drop is applied once. A
                // frame that skips the window entirely applies none.
                localTime = 5f;
            }
        }
    }
}

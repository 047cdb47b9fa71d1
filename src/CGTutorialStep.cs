/*
 * Runs a two-step keyboard tutorial on the ps3 Image: a net 3 s of holding S plays the
 * drag-right-joystick clip, then a net 3 s of holding W removes the Image and disables this
 * script.
 */
using UnityEngine;
using CustomUtils;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CGTutorialStep : MonoBehaviour
{
    float time;
    Animator anim;
    bool isCompleteLastCondition;
    public Image ps3;
    // Use this for initialization
    void Start()
    {
        time = 0;
        anim = ps3.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.S))
        {
            time += Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.W))
        {
            time -= Time.deltaTime;
        }
        // S and W share one counter, so holding both cancels out; holding W first drives it below
        // -3 with no effect, e.g. to -5, after which S needs 8 s.
        if (time > 3)
        {
            isCompleteLastCondition = true;
            ps3.sprite.name = "DragRightJoystick_0";
            anim.Play("DragRightJoystick_0");
            time = 0;

        }
        else if (time < -3 && isCompleteLastCondition)
        {
            time = 0;
            Debug.Log("done tutorial");
            Destroy(ps3);
            enabled = false;
        }

    }
}

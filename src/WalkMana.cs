/*
 * Every frame sets the Animator's Aiming bool to false and its Speed float to 0.5.
 */
using UnityEngine;

public class WalkMana : MonoBehaviour
{
    private Animator animator;
    float localTime = 0f;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        localTime += Time.deltaTime;
        animator.SetBool("Aiming", false);
        animator.SetFloat("Speed", 0.5f);
    }
}

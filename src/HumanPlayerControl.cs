using UnityEngine;

public class HumanPlayerControl : MonoBehaviour
{
    private const float PLAYER_HEIGHT = 2f;
    public GameObject Cam;
    public LayerMask ConstraintLayer;
    public float rotSpeed = 5f;
    public float moveSpeed = 5f;
    private Animator animator;
    private Quaternion targetRotation;
    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The body follows only the camera's yaw. Pitch and roll are dropped, so looking up or
        // down never tilts the player.
        transform.rotation = Quaternion.Euler(0, Cam.transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// IsMove is set on every call and stays true until StopMove clears it, even on frames where an
    /// obstacle blocks the step.
    /// </summary>
    public void Move(Vector2 _joystickValue)
    {
        animator.SetBool("IsMove", true);
        // Joystick x maps to local x (sideways) and joystick y to local z (forward).
        Vector3 direction = new Vector3(_joystickValue.x, 0, _joystickValue.y);
        if (!WasDetectObstacle(direction))
        {
            // Translate works in self space here, so a blocked direction means no movement at all
            // on this frame, not a slide along the obstacle.
            transform.Translate(direction * moveSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Casts from the feet upward in 0.1 steps to about PLAYER_HEIGHT, so obstacles anywhere along
    /// the body's height block the step. Each ray reaches PLAYER_HEIGHT (2 units) no matter how far
    /// the stick is pushed, because Ray normalizes its direction.
    /// </summary>
    private bool WasDetectObstacle(Vector3 localDirection)
    {
        Vector3 pos = gameObject.transform.position;

        Vector3 worldDirection = transform.TransformVector(localDirection); //Convert a direction from local space to world space

        //we need raycast many times because player can't be allowed to leave obstacle top and bottom
        for (float y = 0; y <= PLAYER_HEIGHT; y += 0.1f)
        {
            pos.y = gameObject.transform.position.y + y;

            RaycastHit hit;
            Ray ray = new Ray(pos, worldDirection);
            Debug.DrawRay(pos, worldDirection, Color.red, 2f);
            if (Physics.Raycast(ray, out hit, PLAYER_HEIGHT, ConstraintLayer))
            {
                return true;
            }
        }
        return false;
    }

    public void StopMove()
    {
        animator.SetBool("IsMove", false);
    }
}

/*
 * Moves a Rigidbody character sideways from horizontal input, flips it by the sign of its x scale,
 * and sets Animator bools for run, idle, attack and guard. Update checks the ground, reads input
 * and only flags a jump. FixedUpdate spends that flag on the physics step as one upward impulse.
 * Holding a mouse button sets speed to zero until both buttons are released.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float speed = 5.0f;
    public float jumpPower = 5.0f;

    private Rigidbody rigdbody;
    private Animator animator;

    private bool isJumping;
    private bool grounded;

    void Awake()
    {
        rigdbody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        CheckGround();

        float moveX = Input.GetAxis("Horizontal");

        // Computed before the mouse checks below change speed, so stopping for attack or guard
        // takes effect next frame; speed 5 with a 0.02 s step and full axis moves 0.1 units.
        float moveForce = speed * Time.smoothDeltaTime;

        if (moveX > 0)
        {
            Vector3 k = transform.localScale;
            // Only the sign of x changes and its size is kept, so the character faces the way it
            // moves.
            k.x = Mathf.Abs(k.x);
            transform.localScale = k;

            transform.Translate(Vector3.right * moveForce * moveX);

            animator.SetBool("isAttack", false);
            animator.SetBool("isRunning", true);
            animator.SetBool("isIdle", false);
            animator.SetBool("isGaurd", false);
        }
        else if (moveX < 0)
        {
            Vector3 k = transform.localScale;
            k.x = -Mathf.Abs(k.x);
            transform.localScale = k;

            transform.Translate(Vector3.right * moveForce * moveX);

			animator.SetBool("isAttack", false);
            animator.SetBool("isRunning", true);
            animator.SetBool("isIdle", false);
			animator.SetBool("isGaurd", false);
        }
        else
        {
			animator.SetBool("isAttack", false);
            animator.SetBool("isRunning", false);
            animator.SetBool("isIdle", true);
			animator.SetBool("isGaurd", false);
        }

        // The grounded value used here comes from CheckGround at the top of this same Update.
        if (Input.GetButtonDown("Jump") && grounded == true)
        {
            isJumping = true;
        }

        if (Input.GetMouseButton(0))
        {
            animator.SetBool("isAttack", true);
            animator.SetBool("isRunning", false);
            animator.SetBool("isIdle", false);
            animator.SetBool("isGaurd", false);
            speed = 0;
        }
        else if (Input.GetMouseButton(1))
        {
            animator.SetBool("isAttack", false);
            animator.SetBool("isRunning", false);
            animator.SetBool("isIdle", false);
            animator.SetBool("isGaurd", true);
            speed = 0;
        }
        else
        {
            // Releasing both buttons always restores 5, whatever value speed held before.
            speed = 5.0f;
        }
    }

    void FixedUpdate()
    {
        Jump();
    }

    void Jump()
    {
        // Clearing the flag after one impulse makes each accepted press give exactly one jump.
        if (!isJumping) return;

        rigdbody.AddForce(Vector3.up * this.jumpPower, ForceMode.Impulse);
        isJumping = false;
    }

    void CheckGround()
    {
        Debug.DrawRay(transform.position, Vector3.down * 0.9f, Color.red);

        RaycastHit hit;
        // The ray starts at the object's position; a hit within 0.9 units on anything not tagged
        // Ground still counts as airborne.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 0.9f))
        {
            if (hit.transform.tag == "Ground")
            {
                grounded = true;
            }
            else
            {
                grounded = false;
            }
        }
        else
        {
            grounded = false;
        }
    }
}

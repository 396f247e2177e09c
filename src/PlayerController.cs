/*
 * Drives one of two players from a shared keyboard, with isPlayer1 selecting its input axes and
 * jump button. Update reads input into fields and handles facing and animation; FixedUpdate then
 * applies it with physics: ground check, jump refill, friction swap, horizontal velocity and jump.
 * hasJumpInput carries a press from Update to the next physics step. Die slows time, freezes the
 * player, waits, deactivates it and reports game over.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("Physics")]
    [SerializeField] private float movementSpeed = 18f;
    [SerializeField] private float jumpForce = 40f;
    /// <summary>
    /// jumpsLeft is refilled to this on every grounded physics step, so 2 allows one jump from the
    /// ground and one in the air.
    /// </summary>
    [SerializeField] private int maxJumps = 2;
    [SerializeField] private float groundCheckRadius = .5f;
    [SerializeField] private bool isPlayer1;
    [Header("Components")]
    [SerializeField] private Transform graphicsContainer;
    [SerializeField] private Transform groundCheck;
    [Header("SFX")]
    [SerializeField] private AudioClip jumpSFX;
    [SerializeField] private AudioClip deathSFX;

    Animator animator;
    AudioSource audioSource;
    Rigidbody2D playerRigidbody;
    LayerMask groundLayer;
    PhysicsMaterial2D noFrictionPhysics;
    PhysicsMaterial2D fullFrictionPhysics;
    /// <summary>
    /// Cleared only by Die; it stops input reading, but FixedUpdate keeps applying movementInput,
    /// which Die zeroes.
    /// </summary>
    private bool canMove = true;
    /// <summary>
    /// Kept so facing can be flipped by sign without losing the scale's magnitude.
    /// </summary>
    float initialLocScaleX;
    float movementInput;
    bool isGrounded;
    /// <summary>
    /// Set in Update and consumed by Jump, which clears it even with no jumps left, so an extra
    /// press is dropped rather than buffered.
    /// </summary>
    bool hasJumpInput;
    int jumpsLeft;
    /// <summary>
    /// Read by Hazzard through GetIsDead so Die starts only once.
    /// </summary>
    bool isDead;

    void Start()
    {
       isDead = false;

        // Get components
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        playerRigidbody = GetComponent<Rigidbody2D>();

        // Save the initial horizontal scale of the graphics container
        initialLocScaleX = graphicsContainer.localScale.x;

        // Define layer mask
        groundLayer = LayerMask.GetMask("Ground");

        // Define no friction 
        noFrictionPhysics = new PhysicsMaterial2D();
        noFrictionPhysics.name = "noFrictionPhysics";
        noFrictionPhysics.friction = 0f;

        // Define full friction
        fullFrictionPhysics = new PhysicsMaterial2D();
        fullFrictionPhysics.name = "fullFrictionPhysics";
        fullFrictionPhysics.friction = 1f;

        // Set to full friction by default
        playerRigidbody.sharedMaterial = fullFrictionPhysics;

        // Initialize number of jumps left
        jumpsLeft = maxJumps;

        // Make sure game is on normal speed
        Time.timeScale = 1f;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (canMove) {

            // get player input
            if (isPlayer1) {
                movementInput = Input.GetAxisRaw("Player1Horizontal");
            } else {
                movementInput = Input.GetAxisRaw("Player2Horizontal");
            }

            if (isPlayer1) {
                // GetButtonDown is true only on the press frame; the flag latches it until the
                // next FixedUpdate, which may run after several Updates.
                if (Input.GetButtonDown("Player1Jump") && !hasJumpInput) {
                    hasJumpInput = true;
                }
            } else {
                if (Input.GetButtonDown("Player2Jump") && !hasJumpInput) {
                    hasJumpInput = true;
                }
            }

            // flip character movement direction
            if (movementInput > .01f) {
                graphicsContainer.localScale = new Vector3(initialLocScaleX, graphicsContainer.localScale.y, graphicsContainer.localScale.z);
            } else if (movementInput < -.01f) {
                graphicsContainer.localScale = new Vector3(-initialLocScaleX, graphicsContainer.localScale.y, graphicsContainer.localScale.z);
            }  

            // Animations 
            if (isPlayer1) {
                // The raw axis is -1, 0 or 1, so the cast yields exactly those integers.
                animator.SetInteger("moveDirection", (int) Input.GetAxisRaw("Player1Horizontal"));
            } else {
                animator.SetInteger("moveDirection", (int) Input.GetAxisRaw("Player2Horizontal"));
            }
        }
    }

    void FixedUpdate()
    {
        // Ground check
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);
        animator.SetBool("isGrounded", isGrounded);

        // Reset jumping logic whenever the player lands
        if (isGrounded)
        {
            jumpsLeft = maxJumps;
        }

        // Update physics material based on ground status
        ChangePhysicsMaterial();

        // Horizontal movement
        playerRigidbody.velocity = new Vector2(movementInput * movementSpeed, playerRigidbody.velocity.y);

        // Jump logic
        if (hasJumpInput) {
            Jump();
        }
    }

    void ChangePhysicsMaterial() {
        if (isGrounded) {
            playerRigidbody.sharedMaterial = fullFrictionPhysics;
        } else {
            playerRigidbody.sharedMaterial = noFrictionPhysics;
        }
    }

    void Jump() {   
        // set velocity to a single impulse (instead of addforce)
        if (jumpsLeft > 0) {
            // The whole velocity is replaced with (0, 40): falling speed is cancelled, so an air
            // jump gets full height, and x is zero until the next step reapplies it.
            playerRigidbody.velocity = Vector2.up * jumpForce;
            jumpsLeft--;
        }

        hasJumpInput = false;
    }

    public IEnumerator Die() {
        isDead = true;
        
        Debug.Log("PlayerController - Die() has been called");
        canMove = false;
        // WaitForSeconds uses scaled time, so at 0.6 the 1 second wait lasts about 1.67 real
        // seconds.
        Time.timeScale = .6f;

        // play animation
        animator.SetTrigger("die");
        // play sound effect
        audioSource.PlayOneShot(deathSFX);

        // remove velocity 
        movementInput = 0f;
        playerRigidbody.velocity = new Vector2(0f, 0f);

        // wait for game to re-start
        yield return new WaitForSeconds(1f);

        // game over
        gameObject.SetActive(false);
        // Normal speed is restored only after GameOver has been called.
        GameManager.Instance.GameOver();
        Time.timeScale = 1f;
    }

    public void EnteredPortal() {
        Debug.Log("Player has entered the portal");
        // ExitPortal counts the entry; deactivating removes the player from the level.
        gameObject.SetActive(false);
    }

    public bool GetIsPlayer1() {
        return isPlayer1;
    }

    public bool GetIsDead() {
        return isDead;
    }

    /// <summary>
    /// The Scene view shows the ground-check circle so its radius can be tuned.
    /// </summary>
    private void OnDrawGizmos() {
        // Draw sphere in the Scene view to check if player is grounded
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
    }

}

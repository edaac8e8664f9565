/*
 * Drives a first-person player, but only on the client that owns it. Update reads input, runs the
 * ground and slope raycasts, handles mouse look and sets drag. FixedUpdate then applies impulse
 * forces based on those results. Movement reads the fields that Update writes: isGrounded,
 * onSlope, slopeMoveDirection and accelerationMultiplier. On other clients, this player's copy
 * hides its camera and canvas.
 */
using Mirror;
using UnityEngine;

public class PlayerMovement : NetworkBehaviour
{
    [Header("Movement Variables")]
    [SerializeField] float jumpForce;
    [SerializeField] float aerialMovementSpeed;
    [SerializeField] Rigidbody rb;
    Vector3 moveDirection, slopeMoveDirection;
    float accelerationMultiplier, playerHeight = 2f;
    bool isGrounded;
    RaycastHit slopeHit;
    float slopeAngle;
    bool onSlope;

    [Header("Player Look Variables")]
    [SerializeField] float sensX = 100f;
    [SerializeField] float sensY = 100f;
    [SerializeField] Transform cam, canvas;
    float xRotation, yRotation;

    void Start()
    {
        if (!isLocalPlayer)
        {
            cam.gameObject.SetActive(false);
            canvas.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        if (Input.GetKey(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            accelerationMultiplier = 0.8f;
        }
        else
        {
            accelerationMultiplier = 0.6f;
        }

        // With playerHeight 2, the ground ray is 1.4 units long, which reaches 0.4 past half the
        // height.
        isGrounded = Physics.Raycast(transform.position, Vector3.down, playerHeight / 2 + 0.4f);

        if (Physics.Raycast(transform.position, Vector3.down, out slopeHit, playerHeight / 2 + 0.5f))
        {
            slopeAngle = Vector3.Angle(slopeHit.normal, Vector3.up);
            // A surface tilted 10 degrees or more counts as a slope. This 1.5-unit ray is slightly
            // longer than the ground ray.
            if (slopeAngle >= 10)
            {
                onSlope = true;
            }
            else
            {
                onSlope = false;
            }
        }
        // moveDirection here is the value set in the last Movement call. slopeHit keeps its
        // previous value when the ray above misses.
        slopeMoveDirection = Vector3.ProjectOnPlane(moveDirection, slopeHit.normal);

        PlayerLook();
        ControlDrag();
    }

    void FixedUpdate()
    {
        Movement();
    }
    void Movement()
    {
        if (isLocalPlayer)
        {
            float horizontalMovement = Input.GetAxis("Horizontal");
            float verticalMovement = Input.GetAxis("Vertical");
            moveDirection = transform.forward * verticalMovement + transform.right * horizontalMovement;

            // Grounded cases and airborne cases off a slope get force. Being airborne while
            // onSlope matches no branch, so no force is added.
            if (isGrounded && !onSlope)
            {
                rb.AddForce(moveDirection * accelerationMultiplier, ForceMode.Impulse);
            }
            else if (onSlope && isGrounded)
            {
                rb.AddForce(slopeMoveDirection * accelerationMultiplier, ForceMode.Impulse);
            }
            else if (!isGrounded && !onSlope)
            {
                rb.AddForce(moveDirection * accelerationMultiplier * aerialMovementSpeed, ForceMode.Impulse);
            }

            if (Input.GetKey(KeyCode.Space) && isGrounded)
            {
                rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
            }
        }
    }
    /// <summary>
    /// Drag is higher on the ground (6) than in the air (2), which damps sliding.
    /// </summary>
    void ControlDrag()
    {
        if (isGrounded)
        {
            rb.drag = 6;
        }
        else
        {
            rb.drag = 2;
        }
    }
    void PlayerLook()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        yRotation += mouseX * sensX;
        xRotation -= mouseY * sensY;

        // Pitch is clamped so the camera cannot flip past straight up or down. Yaw turns the whole
        // body, while pitch turns only the camera.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        cam.transform.localRotation = Quaternion.Euler(xRotation, 0, 0);
        transform.rotation = Quaternion.Euler(0, yRotation, 0);
    }
}

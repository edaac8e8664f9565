/*
 * Manages the weapons held as children of this transform, on the owning client only. The scroll
 * wheel cycles which child is active, and left click raycasts from the camera to send damage to a
 * hit HealthSystem. A, E and right click move the active weapon into lean or aim positions.
 * Leaning runs before ADS each frame, so the isLeaning flag it sets decides whether ADS may place
 * the weapon.
 */
using Mirror;
using UnityEngine;

public class WeaponSystem : MonoBehaviour
{
    [Header("ADS")]
    [SerializeField] Vector3 defaultWeaponPosition, ADSWeaponPosition;
    [SerializeField] float lerpSpeed;
    [SerializeField] Camera cam;
    [SerializeField] Animator animator;

    [Header("Leaning")]
    [SerializeField] Vector3 LeaningLeftPos, LeaningRightPos, LeaningLeftADSPos, LeaningRightADSPos;
    bool isLeaning;

    public int selectedWeapon = 0;
    RaycastHit playerHit;
    [SerializeField] LayerMask layermask;
    NetworkBehaviour parentNetworkBehaviour;
    void Start()
    {
        WeaponSwitch();
        // Ownership comes from the nearest NetworkBehaviour up the hierarchy, and Update reads
        // isLocalPlayer from it every frame.
        parentNetworkBehaviour = GetComponentInParent<NetworkBehaviour>();
    }
    void Update()
    {
        if (parentNetworkBehaviour.isLocalPlayer)
        {
            Leaning();
            ADS();

            int previousSelectedWeapon = selectedWeapon;

            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {
                // The index wraps both ways. With three children, scrolling up from 2 gives 0, and
                // scrolling down from 0 gives 2.
                if (selectedWeapon >= transform.childCount - 1)
                {
                    selectedWeapon = 0;
                }
                else
                {
                    selectedWeapon++;
                }
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                if (selectedWeapon <= 0)
                {
                    selectedWeapon = transform.childCount - 1;
                }
                else
                {
                    selectedWeapon--;
                }
            }
            if (previousSelectedWeapon != selectedWeapon)
            {
                WeaponSwitch();
            }

            if (Input.GetMouseButtonDown(0))
            {
                Shoot();
            }
        }
    }

    void WeaponSwitch()
    {
        int i = 0;
        // Child order defines the weapon indices. Only the child whose position equals
        // selectedWeapon is activated.
        foreach (Transform weapon in transform)
        {
            if (i == selectedWeapon)
            {
                weapon.gameObject.SetActive(true);
            }
            else
            {
                weapon.gameObject.SetActive(false);
            }
            i++;
        }
    }

    void Shoot()
    {
        // Only colliders on layermask are hit. The hit object must carry a HealthSystem, which is
        // asked through its command to subtract 5.
        if (Physics.Raycast(cam.transform.position, cam.transform.forward, out playerHit, Mathf.Infinity, layermask))
        {
            Debug.Log("hit a player");
            playerHit.transform.GetComponent<HealthSystem>().CmdSendHealthRpc(5);
        }
    }

    void ADS()
    {
        if (Input.GetMouseButton(1) && !isLeaning)
        {
            // Lerp with t = 1 returns its end value, so the field of view snaps to 60 while aiming
            // and to 80 otherwise.
            cam.fieldOfView = Mathf.Lerp(80, 60, 1);
            animator.SetBool("ADS", true);
            // Slerp uses the fixed lerpSpeed as t, so the weapon sits at one set point between the
            // two positions rather than moving over time.
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(defaultWeaponPosition, ADSWeaponPosition, lerpSpeed);
        }
        else
        {
            cam.fieldOfView = Mathf.Lerp(60, 80, 1);
            animator.SetBool("ADS", false);
            // While leaning, the pose set by Leaning is kept instead of being replaced by the
            // default.
            if (!isLeaning)
            {
                transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(ADSWeaponPosition, defaultWeaponPosition, lerpSpeed);
            }
        }

    }
    /// <summary>
    /// Each block can overwrite the position set by the block before it. After the first block, the
    /// return-to-default branches run only when no earlier block set isLeaning this frame. Holding
    /// A and right click therefore ends on the left-aim pose.
    /// </summary>
    void Leaning()
    {
        //left
        if (Input.GetKey(KeyCode.A))
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(defaultWeaponPosition, LeaningLeftPos, lerpSpeed);
            isLeaning = true;
        }
        else
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(LeaningLeftPos, defaultWeaponPosition, lerpSpeed);
            isLeaning = false;
        }

        //right
        if (Input.GetKey(KeyCode.E))
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(defaultWeaponPosition, LeaningRightPos, lerpSpeed);
            isLeaning = true;
        }
        else if (!isLeaning)
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(LeaningRightPos, defaultWeaponPosition, lerpSpeed);
            isLeaning = false;
        }

        //LeaningLeftADS
        if (Input.GetKey(KeyCode.A) && Input.GetMouseButton(1))
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(defaultWeaponPosition, LeaningLeftADSPos, lerpSpeed);
            isLeaning = true;
        }
        else if (!isLeaning)
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(LeaningLeftADSPos, defaultWeaponPosition, lerpSpeed);
            isLeaning = false;
        }

        //LeaningRightADS
        if (Input.GetKey(KeyCode.E) && Input.GetMouseButton(1))
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(defaultWeaponPosition, LeaningRightADSPos, lerpSpeed);
            isLeaning = true;
        }
        else if (!isLeaning)
        {
            transform.GetChild(selectedWeapon).localPosition = Vector3.Slerp(LeaningRightADSPos, defaultWeaponPosition, lerpSpeed);
            isLeaning = false;
        }
    }
}

/*
 * Third-person follow camera that sits behind and above the player and looks at them. It exposes
 * itself as a static Current and holds particle systems that other scripts emit through.
 * FixedUpdate adds to a blend amount on each physics step, and LateUpdate spends all of it in
 * transitionCamera and then zeroes it, so the smoothing grows with the number of physics steps
 * since the last frame. Offsets come from the crouching or standing camera settings.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public const float MinCameraDistance = 3;

    public static CameraScript Current;

    public ParticleSystem MegaStarBurst;
    public ParticleSystem TimePenalty;
    public ParticleSystem NegativeTen;
    public ParticleSystem FamilyRescued;
    public ParticleSystem PlusTwenty;
    public ParticleSystem Bronze;
    public ParticleSystem Silver;
    public ParticleSystem Gold;
    public ParticleSystem Lock;

    public Camera UICamera;

    public RaycastHit hitInfo;

    private Vector3 newPosition;
    private Vector3 newLookPosition;
    private float amountToTransition = 0;

    void Awake()
    {
        Current = this;
    }

    void Start ()
    {
        newPosition = transform.position;
        newLookPosition = transform.position;
	}

    public void transitionCamera(float lerpAmount)
    {
       CameraSettings cs = PlayerScript.Current.isCrouching ?
           GameConfiguration.Current.CrouchingCameraSettings : GameConfiguration.Current.StandingCameraSettings;

       Vector3 playerLookPos = PlayerScript.Current.transform.position;
       playerLookPos.y -= PlayerScript.Current.HeightAboveGround;

       // The look point starts at the player's feet (position minus HeightAboveGround) and is
       // shifted by the settings' look-at offset, rotated with the player.
       playerLookPos += PlayerScript.Current.transform.rotation * cs.CameraLookAtOffset;

        // camera position
       Vector3 desiredPosition = PlayerScript.Current.transform.rotation*cs.CameraPositionOffset;
       Vector3 targetPosition = desiredPosition + playerLookPos;

        var playerPos = playerLookPos;
        playerLookPos.y = targetPosition.y;

        if(!PlayerScript.Current.isCrouching)
        {
            // When standing, a ray from the look point toward the desired spot, ignoring layers 13
            // and 2, pulls the camera in to the first hit; layer 2 is where alarms are placed.
            if (Physics.Raycast(playerLookPos, (targetPosition - playerLookPos).normalized, out hitInfo,
                desiredPosition.magnitude, ~(1 << 13 | 1 << 2)))
            {
                targetPosition = hitInfo.point;
            }
        }

        newPosition += (targetPosition - transform.position) * lerpAmount;

        //direction of the camera
        var cameraDirection = ((Vector3) (playerLookPos - newPosition));

        // clamp
        cameraDirection = Vector3.ClampMagnitude(cameraDirection, cs.MaxCameraDistance);

        var lookTarget = playerLookPos - cameraDirection;

        var playerMiddle = PlayerScript.Current.transform.position;
        playerMiddle.y += PlayerScript.Current.isCrouching ? 1.2f : 2.4f;
        
        cameraDirection = playerMiddle - lookTarget;

        // The camera is kept at least 2.5 from the player's middle (1.2 up when crouching, 2.4
        // when standing); e.g. at distance 1.5 it moves 1.0 along its own backward axis.
        if (cameraDirection.magnitude < 2.5f)
        {
            float differenceMag = 2.5f - cameraDirection.magnitude;
            lookTarget = lookTarget + transform.rotation*new Vector3(0, 0, -differenceMag);
        }

        newPosition = Vector3.Lerp(newPosition, lookTarget, lerpAmount*2);
        newLookPosition = Vector3.Lerp(newLookPosition, playerPos, lerpAmount * 2);

        transform.position = newPosition;
        transform.LookAt(newLookPosition);
    }

    private void FixedUpdate()
    {
        // With a fixed step of 1/60 s, this adds exactly CameraLerpFactor per step.
        amountToTransition += GameConfiguration.Current.CameraLerpFactor * 60.0f * Time.fixedDeltaTime;
    }

    void LateUpdate ()
    {
        transitionCamera(amountToTransition);
        amountToTransition = 0;
	}

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision.collider.gameObject.name, collision.collider.gameObject);
    }
}

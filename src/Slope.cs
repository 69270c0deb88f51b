/*
 * An escalator-style box that carries the player along X or Z while they stand on it, and scrolls
 * a renderer's texture to suggest motion. Start caches the world bounds. Each FixedUpdate checks
 * whether the player is inside the X/Z footprint, raycasts down to confirm they stand on this box,
 * snaps them to the surface, shifts them by the escalation speed, freezes the cross axis and
 * zeroes velocity. Two flags track stepping on and off, so the constraints are restored one
 * physics step after the player leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Slope : MonoBehaviour
{
    #region Editor

    [Header("Escalation Settings")]
    public float EscalationX;
    public float EscalationZ;

    public Renderer EscalationRenderer;
    public float EscalationUVSpeed;

    #endregion

    #region States

    BoxCollider BoxCollider;

    Bounds Bounds;

    // MinMaxDimensions.
    float maxX;
    float minX;

    float maxZ;
    float minZ;

    float top;
    float bottom;

    bool collidingLastFrame;

    bool playerSteppedOn;
    bool playerSteppedOff;

    #endregion

    #region Update

    void Start()
    {
        gameObject.layer = 13;
        BoxCollider = GetComponent<BoxCollider>();
        // Bounds are read once, so moving or scaling the slope afterwards leaves the cached
        // footprint stale.
        Bounds = BoxCollider.bounds;
        
        maxX = Bounds.max.x;
        minX = Bounds.min.x;

        maxZ = Bounds.max.z;
        minZ = Bounds.min.z;

        top = Bounds.max.y;
        bottom = Bounds.min.y;

        bottom += BoxCollider.size.y;
    }

    void Update()
    {
        if (!EscalationRenderer)
        {
            return;
        }
        
        Vector2 vectorUV = EscalationRenderer.material.mainTextureOffset;
        // Modulo 1 wraps the offset so it stays below 1 in magnitude. With a negative speed, the
        // C# remainder keeps the value negative.
        vectorUV.y = (vectorUV.y + EscalationUVSpeed * Time.deltaTime)%1;
        EscalationRenderer.material.mainTextureOffset = vectorUV;
    }

    void FixedUpdate()
    {
        Vector3 tmpVec = PlayerScript.Current.transform.position;

        // We need to add a delay of 1 frame, so the velocity can apply correctly, the sum of velocities gets applied to the rigidbody after the collision has stopped, so we have to wait one frame.
        // Work around for onCollisionExit's unreliability.
        if (playerSteppedOn)
        {
            // A step that saw the player on the slope sets playerSteppedOn. The next step converts
            // it to playerSteppedOff. If the raycast still hits, the flags flip back before the
            // release block runs, so constraints reset only on the first step with no hit.
            playerSteppedOn = false;
            playerSteppedOff = true;
        }

        // The inequalities are strict, so a player exactly on an edge counts as outside.
        if ((tmpVec.x > minX && tmpVec.x < maxX) && (tmpVec.z > minZ && tmpVec.z < maxZ))
        {
            // The ray starts half a unit above the player's position and reaches 1 unit, so it
            // only finds surfaces within 0.5 above or below. The collider check rejects other
            // objects underneath.
            Ray ray = new Ray(PlayerScript.Current.transform.position + new Vector3(0, 0.5f, 0), Vector3.down);
            RaycastHit info; 
            if (Physics.Raycast(ray, out info, 1) && info.collider == BoxCollider)
            {
                Rigidbody rigidbody = PlayerScript.Current.GetComponent<Rigidbody>();

                // Lock the position Correctly.
                if (EscalationX != 0)
                {
                    // Carrying along X freezes Z. X takes precedence if both speeds are non-zero.
                    rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                }
                else if (EscalationZ != 0) // EscalationZ
                {
                    rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
                }
                
                rigidbody.mass = 0;
                
                playerSteppedOn = true;
                playerSteppedOff = false;

                PlayerScript.Current.transform.position = info.point;

                // Inside FixedUpdate, Time.deltaTime reports the fixed step. For example,
                // EscalationX 2 with a 0.02 step moves the player 0.04 units per step.
                PlayerScript.Current.transform.position += new Vector3(EscalationX * Time.deltaTime, 0, EscalationZ * Time.deltaTime);

                // We need to update the info again.
                ray = new Ray(PlayerScript.Current.transform.position + new Vector3(0, 0.5f, 0), Vector3.down);

                // If the second ray misses, for instance because the player was carried past the
                // edge, they stay at the shifted point at the old surface height.
                if (Physics.Raycast(ray, out info, 1) && info.collider == BoxCollider)
                {
                    // Move it back down onto the surface.
                    PlayerScript.Current.transform.position = info.point;
                }

                // Zeroing velocity stops the physics engine from adding its own motion on top of
                // the direct position changes.
                rigidbody.velocity = Vector3.zero;
            }
        }

        if (playerSteppedOff)
        {
            playerSteppedOff = false;
            Rigidbody rigidbody = PlayerScript.Current.GetComponent<Rigidbody>();
            // Going back to rotation-only freezing releases the axis frozen while the player was
            // riding.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
    }
    #endregion
}

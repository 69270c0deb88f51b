/*
 * Snaps the player onto a door's lane while they stay in this trigger. If the player faces roughly
 * along or against the door's yaw and the door lies ahead of them, their target x and z become the
 * door's position and quick lane adjustment is switched on.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class DoorHelper : MonoBehaviour
{
    public void OnTriggerStay(Collider other)
    {
        PlayerScript playerScript = other.GetComponent<PlayerScript>();

        if (playerScript)
        {
            var delta = Mathf.Abs(Mathf.DeltaAngle(playerScript.targetDirection, transform.eulerAngles.y));

            // Only headings within 10° of either alignment pass; e.g. a 90° difference returns
            // early, while 175° is accepted.
            if (Mathf.Abs(delta) >= 10 && Mathf.Abs(delta) <= 170)
            {
                return;
            }

            var direction = playerScript.transform.InverseTransformPoint(transform.position);

            // A non-positive local z means the door is beside or behind the player.
            if (direction.z <= 0)
            {
                return;
            }

            playerScript.targetX = transform.position.x;
            playerScript.targetZ = transform.position.z;
            playerScript.isQuickLaneAdjust = true;
        }
    }
}

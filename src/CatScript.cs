/*
 * A cat that waits facing the player until the player comes within 6 units, then runs to the next
 * point of its loop, meows and counts a chase, and waits again on arrival. ConfigurePath builds
 * the loop from the cat's start position followed by every CatWaypointScript with the same PathID,
 * ordered by ID, and moves those markers to the cat's height. FixedUpdate runs only while the game
 * is running, and StillCat skips both setup and movement.
 */
using UnityEngine;

public class CatScript : MonoBehaviour
{
    [Header("Settings")]
    public bool StillCat;
    public int PathID;

    private Animator animator;

    private int WaypointID;
    public Vector3[] Waypoints;
    private Vector3? Destination;

    private float moveSpeed = 0.2f;
    private float turnSpeed = 0.1f;

    private void Start()
    {
        if (gameObject.isStatic)
            Debug.LogError("Cat should not be static", gameObject);

        if (StillCat) return;

        animator = GetComponent<Animator>();
        ConfigurePath();
    }

    void ConfigurePath()
    {
        Waypoints = new Vector3[1];
        Waypoints[0] = transform.position;
        foreach (var wpScript in FindObjectsOfType<CatWaypointScript>())
        {
            if (wpScript.PathID != PathID) continue;
            // Waypoint ID n goes to slot n+1 because slot 0 holds the start; the array grows to
            // fit the largest ID, so IDs 0 and 2 alone leave slot 2 as a zero vector.
            if (Waypoints.Length <= wpScript.ID + 1)
                System.Array.Resize(ref Waypoints, wpScript.ID + 2);
            wpScript.transform.position = new Vector3(wpScript.transform.position.x, transform.position.y, wpScript.transform.position.z);
            Waypoints[wpScript.ID + 1] = wpScript.transform.position;
        }
    }

    void FixedUpdate()
    {
        if (StillCat) return;
        if (!GameScript.Current.isGameRunning) return;


        if (Destination == null && (PlayerScript.Current.transform.position - transform.position).magnitude < 6)
        {
            // The modulo wraps the loop, so after the last waypoint the cat heads back to its
            // start position at index 0.
            WaypointID = (WaypointID + 1) % Waypoints.Length;
            Destination = Waypoints[WaypointID];
            Functions.PlayRandomSound(GameConfiguration.Current.AudioMeows, false);
            AnalyticsTracker.CatChases++;
        }

        animator.SetBool("isRunning", Destination != null);
        if (Destination == null)
        {
            Functions.TurnTowards(gameObject.transform, PlayerScript.Current.transform.position, turnSpeed, 1.0f);
            return;
        }

        Functions.TurnTowards(gameObject.transform, (Vector3) Destination, turnSpeed, 1.0f);

        // Within one step of the target, the cat snaps onto it and clears Destination, so the next
        // approach by the player picks the following waypoint.
        if ((Destination.Value - transform.position).magnitude < moveSpeed)
        {
            transform.position = Destination.Value;
            Destination = null;
        }
        else
        {
            var diff = Destination.Value - transform.position;
            diff.y = 0;
            if (diff.magnitude < 0.01)
                return;

            var fromRotation = Quaternion.LookRotation(diff);
            // Speed is divided by a tenth of the remaining turn angle, with a floor of 1; facing
            // 50 degrees off gives 5, so the cat moves 0.04 instead of 0.2 that step.
            var change = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, fromRotation.eulerAngles.y)) / 10;
            if (change < 1)
                change = 1;

            transform.position += transform.rotation * new Vector3(0.0f, 0.0f, moveSpeed / change);
        }

    }

    private void OnDrawGizmosSelected()
    {
        ConfigurePath();
        Gizmos.color = Color.blue;
        for (var i = 0; i < Waypoints.Length - 1; i++)
            Gizmos.DrawLine(Waypoints[i], Waypoints[i + 1]);
        Gizmos.DrawLine(Waypoints[Waypoints.Length - 1], Waypoints[0]);

        for (var i = 0; i < Waypoints.Length; i++)
        {
            var value = ((float)i) / ((float)(Waypoints.Length-2));
            Gizmos.color = new Color(value, value, value);
            Gizmos.DrawSphere(Waypoints[i], 1.0f);
        }
    }
}

/*
 * Controls a family member that sleeps, wanders or follows the player. Each FixedUpdate checks a
 * member that is not yet following. If it is within 12 units, near the player's height and visible
 * through CanSeePlayer, it is rescued: time and effects are awarded, and it joins a chain linked
 * through PlayerScript.lastFollower. Runners turn toward targetDirection, which DamageScript also
 * writes, stay within MaximumRadius of their start, and pick random free headings when blocked.
 * Followers close in on whatever they follow. Once the game finishes, non-runners are placed
 * beside the exit's assembly point.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyScript : CharacterUtility
{
    public enum FamilyState
    {
        Asleep,
        Running,
        Following
    }

    [Header("Settings")]
    public FamilyState CurrentState;
    public float MaximumRadius;

    [Header("Game variables")]
    public float targetDirection;
    /// <summary>
    /// Set when the member first crosses MaximumRadius, so the inward heading is chosen once per
    /// excursion. Cleared once the member is back inside.
    /// </summary>
    private bool outOfCircle = false;
    public string AnimatorState;
    public List<GameObject> ParticleSystems = new List<GameObject>();

    private RaycastHit HitInfo;
    private GameObject Follow;
    private bool isRunner;
    private bool findingNewDirection;
    /// <summary>
    /// Eased toward the target speed casp each step; the move in a step uses the value from before
    /// that step's easing.
    /// </summary>
    private float CurrentSpeed;

    private float acceleration = 0.1f;
    private float FollowDistance = 3;

    private float targetRunFactor = 0;

    private Vector3 startPos;

    void Start ()
	{
        startPos = transform.position;

	    if (string.IsNullOrEmpty(AnimatorState))
        {
            AnimatorState = "reclining_beanBag";
        }

	    if (GetComponent<Rigidbody>() != null)
	    {
	        GetComponent<Rigidbody>().isKinematic = false;
	        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
	    }

	    // Layer 2 is one of the two layers the obstacle raycasts below skip.
	    gameObject.layer = 2;

	    // Only members that start Running count as runners; they keep moving after the level
	    // finishes instead of gathering at the exit.
	    isRunner = CurrentState == FamilyState.Running;
	    targetDirection = transform.eulerAngles.y;

	    CharacterID = UnityEngine.Random.Range(0, GameConfiguration.Current.NumOfTextures);
    }

	void FixedUpdate ()
	{
        if (PlayerScript.Current != null)
        {
            Physics.IgnoreCollision(GetComponent<Collider>(), PlayerScript.Current.GetComponent<Collider>());
        }

        var dPlayer = (PlayerScript.Current.transform.position - transform.position).magnitude;
		if (CurrentState != FamilyState.Following && dPlayer < 12)
		{
			var y = Mathf.Abs(PlayerScript.Current.transform.position.y - transform.position.y);
			var sc = PlayerScript.Current.CanSeePlayer(transform.position);
			// Members more than 2 units above or below the player can't be rescued, even with line
			// of sight.
			if (y < 2 && sc)
			{
				if (CurrentState == FamilyState.Asleep)
				{
				    // Only a sleeping member adds to familyRescued and is moved 3 units along its
				    // facing; a running member joins without the count.
				    GameScript.Current.familyRescued += 1;
				    transform.position += transform.rotation * new Vector3(0, 0, 3);
				}
			    AnalyticsTracker.Alerted += 1;
			    GameScript.Current.AdjustTime(20);
			    CameraScript.Current.PlusTwenty.Emit(30);
			    CameraScript.Current.FamilyRescued.Emit(1);
				CurrentState = FamilyState.Following;
			    Functions.PlayRandomSound(GameConfiguration.Current.AudioFireWarning, true);
			    Follow = PlayerScript.Current.gameObject;
			    // The newcomer follows the player directly, and the previous last follower is
			    // re-pointed to follow the newcomer.
			    if (PlayerScript.Current.lastFollower != null)
			    {
			        PlayerScript.Current.lastFollower.Follow = gameObject;
			    }
				PlayerScript.Current.lastFollower = this;
			}
		}

        if (CurrentState == FamilyState.Asleep)
        {
			Animator.SetBool("isAwake", false);
			// Cross-fading with duration 0 every step holds the animator in the chosen sleeping
			// pose.
			Animator.CrossFade("" + AnimatorState, 0);
        }
        else
		{
		    Animator.SetBool("isAwake", true);
			if (GameScript.Current.isFinished && !isRunner)
            {
                GetComponent<Rigidbody>().isKinematic = true;
				// Expects ExitScript.TargetAssemblyPoint to have been set by the exit that
				// finished the game.
				transform.position = ExitScript.TargetAssemblyPoint.transform.position;
				transform.rotation = ExitScript.TargetAssemblyPoint.transform.rotation;
				var x = 1.5f;
				if (Follow == PlayerScript.Current.gameObject)
				{
					// The member directly behind the player stands 1.5 to the left, all others
					// share the spot 1.5 to the right, and both spots are 3 behind the point.
					x = -1.5f;
				}
				transform.position += transform.rotation * new Vector3(x, 0, -3);
                Functions.TurnTowards(transform, PlayerScript.Current.transform.position, 1, 1);
				Animator.SetBool("isRunning", false);
			    Animator.SetBool("isCrouching", false);
            }
            else
            {
                // casp is the target speed, by default 0.75 of top speed. currentAccel is this
                // step's move, scaled so that CurrentSpeed is covered per step at 60 steps a
                // second; e.g. 0.1 at a 0.02 s step moves 0.12.
                var casp = GameScript.GetControlScheme.TopMoveSpeed * 0.75f;
                var currentAccel = CurrentSpeed * Time.fixedDeltaTime * 60;
                switch (CurrentState)
                {
                    case FamilyState.Running:
                        // Angle gap divided by 10, so delta < 1 means within 10° of
                        // targetDirection. A wider gap sets casp to 0 further down, so the member
                        // slows while it turns.
                        var delta = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, targetDirection) / 10);

                        Functions.TurnTowards(transform, transform.position + Quaternion.Euler(0, targetDirection, 0) * Vector3.forward, Time.fixedDeltaTime * 2);

                        if (MaximumRadius > 0)
                        {
                            var d2 = (transform.position - startPos).magnitude;

                            if (d2 > MaximumRadius)
                            {
                                if (!outOfCircle)
                                {
                                    // Points back toward startPos with an integer offset from -20
                                    // to 19 degrees. Negating Atan2 and adding 90 turns a
                                    // counter-clockwise angle from +x into Unity's clockwise yaw
                                    // from +z; e.g. startPos straight along +x gives 90.
                                    targetDirection =
                                        Mathf.Atan2(startPos.z - transform.position.z, startPos.x - transform.position.x) * -Mathf.Rad2Deg + 90 + UnityEngine.Random.Range(-20, 20);

                                    outOfCircle = true;
                                }

                                // Dividing by d2 / MaximumRadius rescales the offset to length
                                // MaximumRadius; e.g. an offset of 12 with radius 10 becomes 10,
                                // putting the member back on the circle.
                                var dp = (transform.position - startPos) / (d2 / MaximumRadius);

                                transform.position = startPos + dp;
                            }
                            else
                            {
                                outOfCircle = false;
                            }
                        }

                        if (delta < 1)
                        {
                            // When facing within 10°, a hit within 5 units ahead on any layer but
                            // 2 and 13 starts the search for a new heading below.
                            if (Physics.Raycast(transform.position, transform.rotation*Vector3.forward, 5,
                                ~(1 << 2 | 1 << 13)))
                            {
                                findingNewDirection = true;
                            }
                        }
                        else
                        {
                            casp = 0;
                        }
                        break;
                    case FamilyState.Following:
                        Functions.TurnTowards(transform, Follow.transform.position, Time.fixedDeltaTime*5, 1);

                        // dPlayer now holds the distance to whatever this member follows, which
                        // may be another member.
                        dPlayer = (Follow.transform.position - transform.position).magnitude;

                        casp = GameScript.GetControlScheme.TopMoveSpeed * 1.25f;
                        // Inside FollowDistance (3) the member stops for this step. A step that
                        // would overshoot is cut to end exactly 3 away; e.g. 3.1 away with a 0.3
                        // step moves 0.1, and CurrentSpeed eases toward that shorter step.
                        if (dPlayer < FollowDistance)
                        {
                            currentAccel = 0;
                        }
                        else
                        {
                            if (dPlayer - currentAccel < FollowDistance)
                            {
                                currentAccel = dPlayer - FollowDistance;
                                CurrentSpeed = Mathf.Lerp(CurrentSpeed, currentAccel, 0.1f);
                            }
                        }

                        Animator.SetBool("isCrouching", PlayerScript.Current.isCrouching);

                        break;
                }

                // Each step tries one random yaw. casp 0 brings the member to a stop until a
                // direction with no hit within 5 units is found.
                if (findingNewDirection)
                {
                    casp = 0;
                    var try2 = UnityEngine.Random.Range(0f, 360);
                    if (!Physics.Raycast(transform.position, Quaternion.Euler(0, try2, 0)*Vector3.forward, 5,
                        ~(1 << 2 | 1 << 13)))
                    {
                        targetDirection = try2;
                        findingNewDirection = false;
                    }
                }

                // Speeds up by acceleration per second and slows twice as fast, never passing casp
                // in either direction.
                if (casp > CurrentSpeed)
                {
                    CurrentSpeed += acceleration * Time.fixedDeltaTime;

                    if (CurrentSpeed > casp)
                    {
                        CurrentSpeed = casp;   
                    }
                }
                else if (casp < CurrentSpeed)
                {
                    CurrentSpeed -= acceleration * Time.fixedDeltaTime * 2;

                    if (CurrentSpeed < casp)
                    {
                        CurrentSpeed = casp;
                    }
                }

                var ppos = transform.position;

                transform.position += transform.rotation*new Vector3(0, 0, currentAccel);

                var pdelta = (transform.position - ppos).magnitude;

                // runFactor eases toward this step's distance as a fraction of top speed, and the
                // running animation is on above 0.1.
                targetRunFactor = Mathf.Lerp(targetRunFactor, pdelta / GameScript.GetControlScheme.TopMoveSpeed, Time.fixedDeltaTime);

                Animator.SetFloat("runFactor", targetRunFactor);
                Animator.SetBool("isRunning", targetRunFactor > 0.1);
            }
        }
	}

    void OnDrawGizmosSelected()
    {
        if (MaximumRadius > 0)
        {
            // Before play, startPos is still zero, so the current position is used as the circle's
            // centre.
            if (startPos == Vector3.zero)
            {
                startPos = transform.position;
            }

            Gizmos.color = new Color(1f, 1f, 0f, .75f);

            Gizmos.DrawWireSphere(startPos, MaximumRadius);
        }
    }
}

/*
 * Drives a player character frame by frame: ControlSchemeUpdate reads keyboard and touch input,
 * turns the player, updates stance, jump and speed, and picks a target point, then
 * ControlSchemeFixedUpdate moves the player forward by the current speed and strafes sideways
 * toward that target. Nearly all state lives on the static PlayerScript that
 * ConfigureControlScheme sets, so that call must come before either update. The public static
 * input fields let other code queue turns, walking and up/down presses, and the next update
 * consumes them. With SnapToGrid on, the target moves one GridSize cell at a time, and
 * trySetTarget raycasts refuse cells blocked by geometry and try to open doors that are hit.
 */
using UnityEngine;

public class ControlScheme : ScriptableObject
{
    GameObject target;
    Collider lastCollider;

    public const int IgnoreRaycastSpecialLayer = 13;
    /// <summary>
    /// Every layer except layer 13 and layer 2, which is Unity's built-in Ignore Raycast layer;
    /// both raycasts in this class use this mask.
    /// </summary>
    public const int IgnoreRaycastSpecialMask = ~(1 << IgnoreRaycastSpecialLayer | 1 << 2);

    public KeyboardControls KeyboardControls;
    public TouchControls TouchControls;
    public MovementSettings MovementSettings;
    public SnapToGridSettings SnapToGridSettings;
    public StateTransitionSettings StateTransitionSettings;

    /// <summary>
    /// Static, so every ControlScheme asset and every caller share the one player last passed to
    /// ConfigureControlScheme.
    /// </summary>
    public static PlayerScript player;
	/// <summary>
	/// Queued by other code and consumed in ControlSchemeUpdate, which adds TurnAxis to the
	/// keyboard turn and then resets it to 0; WalkAxis is consumed and reset the same way.
	/// </summary>
	public static int TurnAxis;
    public static int WalkAxis;

	/// <summary>
	/// Latched: other code can set these at any time, and ControlSchemeUpdate ORs in key presses
	/// and swipes, uses them for state transitions and only then clears them. If the update returns
	/// early, a press stays pending until the next full update.
	/// </summary>
	public static bool PressedUp;
	public static bool PressedDown;

    /// <summary>
    /// Ramps by 3 per second toward ±1 while TurnAxis keeps the same sign, and drops to 0 when
    /// TurnAxis is 0 or changes sign; at 60 fps with TurnAxis = 1 it grows 0.05 per frame and
    /// reaches 1 after 20 frames.
    /// </summary>
    public static float TurnAxisAcceleration;

    /// <summary>
    /// Without AutoRun the getter always reports false, so every state check treats the player as
    /// moving; the setter still writes the player's flag.
    /// </summary>
    public bool isStopped
    {
        get
        {
            if (!MovementSettings.AutoRun)
            {
                return false;
            }
            else
            {
                return player.isStopped;
            }
        }
        set
        {
            player.isStopped = value;
        }
    }

	/// <summary>
	/// The getter tolerates a missing player, but the setter needs player to be set.
	/// </summary>
	bool isCrouching
	{
		get
		{
			if (player == null) { return false; }
			return player.isCrouching;
		}
		set
		{
			player.isCrouching = value;
		}
	}

	/// <summary>
	/// RunSpeed, cut to 40% while the player is coughing; for example, a RunSpeed of 0.2 gives
	/// 0.08.
	/// </summary>
	public float TopMoveSpeed
	{
		get
		{
            float topMoveSpeed = MovementSettings.RunSpeed;
			if(player!=null && player.isCoughing)
			{
				topMoveSpeed *= 0.4f;
			}
			return topMoveSpeed;
		}
	}

    /// <summary>
    /// Reading this writes the stored speed back, capped at TopMoveSpeed; negative speeds are not
    /// limited here. A dead player reads as 0, but the stored value is left unchanged.
    /// </summary>
    float currentSpeed
    {
        get
        {
            player.currentSpeed = Mathf.Min(player.currentSpeed, TopMoveSpeed);

            return player.isDead ? 0 : player.currentSpeed;
        }
        set
        {
            player.currentSpeed = value;
        }
    }

    /// <summary>
    /// Binds the player that both updates act on. With resetPosition, the yaw is rounded to a
    /// multiple of 90 and x/z are snapped with the same grid formula trySetTarget uses for its
    /// calibrated point, and the target is reset to that spot.
    /// </summary>
    public void ConfigureControlScheme(PlayerScript currentPlayer, bool resetPosition)
	{
        // ControlScheme is not used as a class-object, but as a singleton-type script.
        player = currentPlayer;

        if (resetPosition)
        {
            player.transform.eulerAngles = new Vector3(0, Functions.roundTo(player.transform.eulerAngles.y, 90f), 0);
            player.transform.position = new Vector3(Functions.roundTo(player.transform.position.x, SnapToGridSettings.GridSize) + SnapToGridSettings.GridOffset.x - SnapToGridSettings.GridSize, player.transform.position.y, Functions.roundTo(player.transform.position.z, SnapToGridSettings.GridSize) + SnapToGridSettings.GridOffset.z);
            player.targetX = player.transform.position.x;
            player.targetZ = player.transform.position.z;
            player.targetDirection = player.transform.rotation.eulerAngles.y;
        }
        // Clearing this makes ControlSchemeUpdate ignore all input while any touch from before
        // this call is still on the screen.
        player.isTouchReady = false;

		// The helper object is created once and reused for the relative-target maths and the
		// strafe direction.
		if(player.helper == null)
		{
			player.helper = new GameObject();
		}
	}

	/// <summary>
	/// Applies the stance and stop flags of a transition. Only Jump returns true, which tells the
	/// caller to jump; NA and any value not listed change nothing.
	/// </summary>
	bool SwitchState(StateTransitionSettings.PlayerState state)
	{
		switch(state)
		{
			case StateTransitionSettings.PlayerState.Jump:
				isCrouching = false;
				isStopped = false;
				return true;
			case StateTransitionSettings.PlayerState.CrouchingAndMoving:
				isCrouching = true;
				isStopped = false;
				break;
			case StateTransitionSettings.PlayerState.CrouchingStill:
				isCrouching = true;
                isStopped = true;
                break;
            case StateTransitionSettings.PlayerState.StandingAndMoving:
                isCrouching = false;
                isStopped = false;
				break;
            case StateTransitionSettings.PlayerState.StandingStill:
                isCrouching = false;
                isStopped = true;
                break;
		}
		return false;
	}

	/// <summary>
	/// The forward step runs even when not Ready (a dead player reads speed 0), and only pausing
	/// stops it. Speeds are per 60 Hz frame: at a speed of 0.2 with a fixedDeltaTime of 0.02, the
	/// player moves 0.2 × 0.02 × 60 = 0.24 units.
	/// </summary>
	public void ControlSchemeFixedUpdate()
	{
        if (GameScript.Current.isPaused) { return; }

		// Move forwards.
        player.transform.position += player.transform.rotation * new Vector3(0, 0, currentSpeed * Time.fixedDeltaTime * 60f);

		if (!Ready)
		{
			return;
		}
		
		// Strafe machine!
		strafeAmount = 0f;
		// Off the grid the strafe takes the side step that ControlSchemeUpdate worked out.
		float targetXRel = SnapToGridSettings.SnapToGrid ? GetRelativeTargetPosition().x : freeTargetXRel;

		if (targetXRel != 0)
		{
			// Strafing is capped at StrafeSpeed per 60 Hz frame, and without a quick lane adjust
			// on the grid also at a quarter of the forward step (15 against 60): a speed of 0.2 at
			// 0.02 s allows 0.06 units.
			strafeAmount = Mathf.Min(Mathf.Abs(targetXRel), MovementSettings.StrafeSpeed * Time.fixedDeltaTime * 60f);
			if(!player.isQuickLaneAdjust && SnapToGridSettings.SnapToGrid)
			{
				strafeAmount = Mathf.Min(strafeAmount, Mathf.Abs(currentSpeed) * Time.fixedDeltaTime * 15f);
			}
			// The helper's rotation sets the sideways axis. On the grid GetRelativeTargetPosition
			// points it along targetDirection, and in free mode ControlSchemeUpdate copies the
			// player's rotation into it.
			player.transform.position += player.helper.transform.rotation * new Vector3(strafeAmount * Mathf.Sign(targetXRel), 0, 0);
		}
		else
		{
			// Once the target lane is reached, normal strafe limits apply again.
			player.isQuickLaneAdjust = false;
		}
	}

    /// <summary>
    /// Written each fixed step and read by ControlSchemeUpdate to drive the sidestep animation.
    /// </summary>
    float strafeAmount { get; set; }

    /// <summary>
    /// Side offset chosen by ControlSchemeUpdate in free mode, handed over to the next fixed step.
    /// </summary>
    float freeTargetXRel;

    bool Ready
    {
        get
        {
            return !(!GameScript.Current.isGameRunning || player == null || player.isDead || player.Animator == null || GameScript.Current.isFinished);
        }
    }

    /// <summary>
    /// Runs in this order: target marker, the one-time start state, walking to the exit after the
    /// finish, then gameplay input, turning, state transitions, speed and target selection, and the
    /// sidestep animation value.
    /// </summary>
    public void ControlSchemeUpdate()
	{
        if (player.Animator == null) { return; }

        // A scene marker named TARGET, created lazily and moved to the current target point each
        // frame.
        if (target == null)
        {
            target = new GameObject();
            target.name = "TARGET";
        }

        target.transform.position = new Vector3(player.targetX, 0, player.targetZ);

        // The default state is applied once per player, when the game starts, and
        // StartedControlScheme guards it.
        if (GameScript.Current.isStarted && !player.StartedControlScheme)
		{
			SwitchState(StateTransitionSettings.DefaultState);
			player.StartedControlScheme = true;
		}

        // After the finish, the player stands up, turns toward the assembly point (looked up once)
        // and runs at 75% of top speed until within 3 units. Ready is then false, so the input
        // code below is skipped.
        if (GameScript.Current.isFinished)
		{
			player.Animator.SetFloat("sidestepFactor", 0);
            if (GameScript.GetControlScheme.isCrouching)
            {
                GameScript.GetControlScheme.isCrouching = false;
            }
			if (ExitScript.TargetAssemblyPoint == null)
			{
				ExitScript.TargetAssemblyPoint = FindObjectOfType<ExitScript>().transform;
			}

			if ((player.transform.position - ExitScript.TargetAssemblyPoint.position).magnitude > 3)
			{
				Functions.TurnTowards(player.transform, ExitScript.TargetAssemblyPoint.position, 1f, 1f);
				currentSpeed = TopMoveSpeed * 0.75f;
			} else {
				currentSpeed = 0;
			}
        }

        // All the below inputs are relevant to gameplay, so do them last, and ignore them while we're getting ready.
        if (!Ready)
        {
            return;
        }

        // Until every touch held at configure time is lifted, all input, keyboard included, is
        // ignored.
        if(!player.isTouchReady && Input.touches.Length > 0)
		{
			return;
		}
		player.isTouchReady = true;

        // Keyboard controls
        PressedUp = PressedUp || Input.GetKeyDown(KeyboardControls.UpKey) || Input.GetKeyDown(KeyboardControls.AlternativeUpKey);
		PressedDown = PressedDown || Input.GetKeyDown(KeyboardControls.DownKey) || Input.GetKeyDown(KeyboardControls.AlternativeDownKey);
		bool jump = Input.GetKeyDown(KeyboardControls.JumpKey);
		bool mode = (Input.GetKeyDown(KeyboardControls.ToggleStanceKey));
		float sideAxis = 0;

        // On the grid, sidesteps use keyHitAxis, and free mode uses keyAxis; the primary and
        // alternative key pairs are added together.
        if (SnapToGridSettings.SnapToGrid)
		    sideAxis = Functions.keyHitAxis(KeyboardControls.SidestepLeftKey, KeyboardControls.SidestepRightKey) + Functions.keyHitAxis(KeyboardControls.AlternativeSidestepLeftKey, KeyboardControls.AlternativeSidestepRightKey);
        else sideAxis = Functions.keyAxis(KeyboardControls.SidestepLeftKey, KeyboardControls.SidestepRightKey) + Functions.keyAxis(KeyboardControls.AlternativeSidestepLeftKey, KeyboardControls.AlternativeSidestepRightKey);

        float turnAxis = 0;

        // Restarts the ramp whenever queued turning stops or reverses direction.
        if (TurnAxis == 0 || Mathf.Sign(TurnAxis) != Mathf.Sign(TurnAxisAcceleration))
        {
            TurnAxisAcceleration = 0;
        }

        TurnAxisAcceleration = Mathf.Clamp(TurnAxisAcceleration + TurnAxis * Time.deltaTime * 3f, -1f, 1f);

        // With snap turns, each unit of axis means 90 degrees added to the target heading;
        // otherwise it means degrees per 60 Hz frame scaled by RegularTurningSpeed, plus the
        // ramped queued turn.
        if (MovementSettings.SnapTurns)
        {
            turnAxis += (Functions.keyHitAxis(KeyboardControls.TurnLeftKey, KeyboardControls.TurnRightKey) + Functions.keyHitAxis(KeyboardControls.AlternativeTurnLeftKey, KeyboardControls.AlternativeTurnRightKey) + TurnAxis) * 90;
        }
        else
        {
            turnAxis += (Functions.keyAxis(KeyboardControls.TurnLeftKey, KeyboardControls.TurnRightKey) + Functions.keyAxis(KeyboardControls.AlternativeTurnLeftKey, KeyboardControls.AlternativeTurnRightKey) + TurnAxisAcceleration) * MovementSettings.RegularTurningSpeed;
        }
		TurnAxis = 0;

		// Touch controls
		TouchHandler.UpdateTouchHandler(TouchControls);

		// Touch gestures add to turnAxis in the same units as the keyboard: 90 degrees per swipe
		// or tap, and turning speed for hold, drag and tilt.
		switch(TouchControls.Turning)
		{
			case TouchControls.GestureType.Swipe:
				if(TouchHandler.SwipeLeft)
				{
					turnAxis -= 90;
				}
				if(TouchHandler.SwipeRight)
				{
					turnAxis += 90;
				}
				break;
			case TouchControls.GestureType.Tap:
				turnAxis += TouchHandler.TapDir * 90;
				break;
			case TouchControls.GestureType.Hold:
				turnAxis += TouchHandler.HeldDir * MovementSettings.RegularTurningSpeed;
				break;
			case TouchControls.GestureType.Drag:
				turnAxis += TouchHandler.DragAmountX * MovementSettings.RegularTurningSpeed;
				break;
			case TouchControls.GestureType.Tilt:
				turnAxis += TouchHandler.Tilt * MovementSettings.RegularTurningSpeed;
				break;
		}

		// Apply steering.
		float previousDirection = player.transform.eulerAngles.y;
		// targetDirection keeps accumulating and is not wrapped; the rotation slerps toward it by
		// SnapTurningSpeed per 60 Hz frame.
		if(MovementSettings.SnapTurns)
		{
			if(turnAxis != 0)
			{
				player.targetDirection += turnAxis;
			}
            player.transform.rotation = Quaternion.Slerp(player.transform.rotation, Quaternion.AngleAxis(player.targetDirection, Vector3.up), MovementSettings.SnapTurningSpeed * Time.deltaTime * 60f);
		}
		else
		{
			player.transform.Rotate(0, turnAxis * Time.deltaTime * 60f, 0);
		}		
		
		// Apply turning slowdown.
		float newDirection = player.transform.eulerAngles.y;
		// Each degree actually turned this frame costs TurningSlowdown of speed, capped so the
		// speed reaches zero but never flips sign: turning 3 degrees with a factor of 0.01 at 60
		// fps costs 0.03, and a speed of 0.02 drops to 0.
		float turnDelta = Mathf.Abs(Mathf.DeltaAngle(previousDirection, newDirection));
        float slowdown = Mathf.Sign(currentSpeed) * turnDelta * MovementSettings.TurningSlowdown * Time.deltaTime * 60f;
		if(Mathf.Abs(slowdown) > Mathf.Abs(currentSpeed))
		{
			slowdown = currentSpeed;
		}
		currentSpeed -= slowdown;

		// Move sideways.
		switch(TouchControls.SideStep)
		{
			// Sidestep gestures add one unit per swipe or tap, or the raw hold, drag or tilt
			// value.
			case TouchControls.GestureType.Swipe:
				if(TouchHandler.SwipeLeft)
				{
					sideAxis -= 1;
				}
				if(TouchHandler.SwipeRight)
				{
					sideAxis += 1;
				}
				break;
			case TouchControls.GestureType.Tap:
				sideAxis += TouchHandler.TapDir;
				break;
			case TouchControls.GestureType.Hold:
				sideAxis += TouchHandler.HeldDir;
				break;
			case TouchControls.GestureType.Drag:
				sideAxis += TouchHandler.DragAmountX;
				break;
			case TouchControls.GestureType.Tilt:
				sideAxis += TouchHandler.Tilt;
				break;
		}

        // Any turn cancels a quick lane adjust, so strafing goes back to its speed-limited rate.
        if(turnAxis != 0)
            player.isQuickLaneAdjust = false;

        // Transitions
        PressedUp = PressedUp || TouchHandler.SwipeUp;
		PressedDown = PressedDown || TouchHandler.SwipeDown;
		// The current stance and stop state choose which configured transition a press triggers.
		// Down is checked after Up, so it wins when both are pressed, and with no press the state
		// stays NA, which SwitchState ignores.
		var oldState = StateTransitionSettings.PlayerState.NA;
		if(isStopped)
		{
			if(isCrouching)
			{
				if(PressedUp)
				{
					oldState = StateTransitionSettings.UPWhenCrouchingStill;
				}
				if(PressedDown)
				{
					oldState = StateTransitionSettings.DOWNWhenCrouchingStill;
				}
			}
			else // Standing
			{
				if(PressedUp)
				{
					oldState = StateTransitionSettings.UPWhenStandingStill;
				}
				if(PressedDown)
				{
					oldState = StateTransitionSettings.DOWNWhenStandingStill;
				}
			}
		}
		else // Moving
		{
			if(isCrouching)
			{
				if(PressedUp)
				{
					oldState = StateTransitionSettings.UPWhenCrouchingAndMoving;
				}
				if(PressedDown)
				{
					oldState = StateTransitionSettings.DOWNWhenCrouchingAndMoving;
				}
			}
			else // Standing
			{
				if(PressedUp)
				{
					oldState = StateTransitionSettings.UPWhenStandingAndMoving;
				}
				if(PressedDown)
				{
					oldState = StateTransitionSettings.DOWNWhenStandingAndMoving;
				}
			}
		}
		
		PressedUp = false;
		PressedDown = false;

		
		// A jump comes either from the jump key or from a transition configured as Jump.
		jump = jump || SwitchState(oldState);
		// The stance toggle runs after the transition, so it flips whatever stance the transition
		// just set.
		if(mode)
		{
			isCrouching = !isCrouching;
		}

        // The active tutorial step completes on the matching action; any mode not listed completes
        // on a sidestep stronger than 0.5.
        if(TutorialScript.CurrentTutorialScript != null)
        {
            switch(TutorialScript.CurrentTutorialScript.Tutorial)
            {
                case TutorialScript.TutorialMode.Turn:
                    if(turnAxis != 0)
                    {
                        TutorialScript.CurrentTutorialScript.Complete();
                    }
                    break;
                case TutorialScript.TutorialMode.Jump:
                    if(jump)
                    {
                        TutorialScript.CurrentTutorialScript.Complete();
                    }
                    break;
                case TutorialScript.TutorialMode.SmokeDuck:
                    if(isCrouching)
                    {
                        TutorialScript.CurrentTutorialScript.Complete();
                    }
                    break;
				default:
                    if (Mathf.Abs(sideAxis) > 0.5f)
                    {
                        TutorialScript.CurrentTutorialScript.Complete();
                    }
                    break;
            }
        }
				
        // AutoRun forces forward walking unless stopped; otherwise down/up keys give −1/+1, plus
        // any queued WalkAxis, which is consumed right after.
        if(MovementSettings.AutoRun && !isStopped)
        {
            player.walkingDir = 1;
        }
        else
            player.walkingDir = Functions.keyAxis(KeyboardControls.DownKey, KeyboardControls.UpKey) + Functions.keyAxis(KeyboardControls.AlternativeDownKey, KeyboardControls.AlternativeUpKey) + WalkAxis;
        
        WalkAxis = 0;

        // Jump.
        if (jump)
        {
            Jump();
        }

        // Moves the target one cell to the side, perpendicular to the target heading: facing 0, a
        // right step (sideAxis 1) adds GridSize to x, and facing 90 it subtracts from z. Headings
        // other than the four listed leave the target as it is. If the first attempt fails, it is
        // tried once more with the same arguments, and the quick lane adjust flag is set either
        // way.
        if(sideAxis != 0 && !isStopped && SnapToGridSettings.SnapToGrid)
        {
            bool success = false;
            switch((int)Mathf.Round(player.targetDirection))
            {
                case 0:
                    success = trySetTarget(player.transform, player.targetX + sideAxis * SnapToGridSettings.GridSize, player.targetZ);
                    break;
				case 90:
                    success = trySetTarget(player.transform, player.targetX, player.targetZ - sideAxis * SnapToGridSettings.GridSize);
                    break;
				case 180:
                    success = trySetTarget(player.transform, player.targetX - sideAxis * SnapToGridSettings.GridSize, player.targetZ);
                    break;
				case 270:
                    success = trySetTarget(player.transform, player.targetX, player.targetZ + sideAxis * SnapToGridSettings.GridSize);
                    break;
            }
            if (!success)
            {
				switch((int)Mathf.Round(player.targetDirection))
				{
					case 0:
						success = trySetTarget(player.transform, player.targetX + sideAxis * SnapToGridSettings.GridSize, player.targetZ);
						break;
					case 90:
						success = trySetTarget(player.transform, player.targetX, player.targetZ - sideAxis * SnapToGridSettings.GridSize);
						break;
					case 180:
						success = trySetTarget(player.transform, player.targetX - sideAxis * SnapToGridSettings.GridSize, player.targetZ);
						break;
					case 270:
						success = trySetTarget(player.transform, player.targetX, player.targetZ + sideAxis * SnapToGridSettings.GridSize);
						break;
				}
            }
            player.isQuickLaneAdjust = true;
        }
        if(isStopped) 
        {
            currentSpeed = 0;
        }

        // On the ground, speed approaches TopMoveSpeed × targetSpeed by AccelerationFactor per 60
        // Hz frame. With no input it brakes by aiming at the opposite sign and snaps to 0 below
        // 0.01, and reversing doubles the target. For example, at top speed 0.2, factor 0.1, speed
        // 0.1 and no input, the change is (−0.2 − 0.1) × 0.1 = −0.03, leaving 0.07.
        if (player.isGrounded)
        {
            float targetSpeed = player.walkingDir;
            if (targetSpeed == 0)
            {
                if (Mathf.Abs(currentSpeed) > 0.01f)
                {
                    targetSpeed = -Mathf.Sign(currentSpeed);
                }
                else
                {
                    currentSpeed = 0f;
                }
            } else if(Mathf.Sign(targetSpeed) != Mathf.Sign(currentSpeed))
            {
                targetSpeed *= 2;
            }

            currentSpeed += (TopMoveSpeed * targetSpeed - currentSpeed) * MovementSettings.AccelerationFactor * Time.deltaTime * 60f;
        }

        // Crouch-walking uses a fixed CrouchSpeed that replaces the accelerated value.
        if (isCrouching && !isStopped)
		{
			currentSpeed = MovementSettings.CrouchSpeed * player.walkingDir;
		}
        
		// Backward speed is limited to a quarter of top speed: with a top speed of 0.2, the floor
		// is −0.05.
		if(currentSpeed < TopMoveSpeed * -0.25f)
		{
			currentSpeed = TopMoveSpeed * -0.25f;
		}
						
		// Knockback and cough overrides all.
		if(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("cough") || player.Animator.GetCurrentAnimatorStateInfo(0).IsName("knockback") || player.Animator.GetCurrentAnimatorStateInfo(0).IsName("idle_to_run"))
		{
			// idle_to_run also holds the player in place.
			currentSpeed = 0;			
		}

		// This runs after the animation override, so in the air the player keeps at least half of
		// top speed.
		if(!player.isGrounded)
		{
			currentSpeed = Mathf.Max(currentSpeed, TopMoveSpeed * 0.5f);
		}

        // The target in a frame placed at the player and turned to targetDirection: z is the
        // distance ahead and x the sideways offset.
        Vector3 targetPositionRel = GetRelativeTargetPosition();

        if (SnapToGridSettings.SnapToGrid)
        {
            Vector3 targetPositionAbs = new Vector3(player.targetX, 0, player.targetZ);

            // A new cell is chosen when the last attempt failed, when the target is closer than
            // one frame's step (0.15 ahead at a speed of 0.2), or when the player moves away from
            // it.
            if (!player.updatedTargetSuccessfully || targetPositionRel.z < currentSpeed || Mathf.Sign(currentSpeed) != Mathf.Sign(targetPositionRel.z))
            {
                updateTarget();
            }
        }
        
		float targetXRel = targetPositionRel.x;

        if (!SnapToGridSettings.SnapToGrid)
        {
            // In free mode a sidestep is a fixed half-unit offset, cancelled when a ray finds
            // geometry within 1.5 units on that side.
            if (Mathf.Abs(sideAxis) > 0.02f)
            {
                targetXRel = sideAxis * 0.5f;

				if(Physics.Raycast(player.transform.position, player.transform.rotation * new Vector3(Mathf.Sign(targetXRel), 0, 0), 1.5f, IgnoreRaycastSpecialMask))
				{
					targetXRel = 0;
				}
            }
            else
            {
                targetXRel = 0;
            }
            // This must follow GetRelativeTargetPosition, which turns the helper to
            // targetDirection; in free mode the strafe follows the player's own facing instead.
            player.helper.transform.rotation = player.transform.rotation;
            freeTargetXRel = targetXRel;
        }

        // Interpolate to fix edge cases
        float sideStepDir = strafeAmount * Mathf.Sign(targetXRel);
        // On the grid the animation shows a sidestep only during a quick lane adjust that is more
        // than 0.1 units off the target lane.
        if(SnapToGridSettings.SnapToGrid) {
            if(Mathf.Abs(targetPositionRel.x) < 0.1f || !player.isQuickLaneAdjust)
            {
				sideStepDir = 0;
            }
        }
        // Eases 10% of the way toward the strafe value of the last fixed step on every frame, to
        // smooth the animation.
        player.sideStepFactor = Mathf.Lerp(player.sideStepFactor, (sideStepDir), 0.1f);
        player.Animator.SetFloat("sidestepFactor", player.sideStepFactor);
    }

    /// <summary>
    /// Places the helper at the player and sets its yaw to targetDirection, then returns the target
    /// point in helper space. The target's y is 0, so only x and z are relevant. This also changes
    /// the helper rotation that the fixed step strafes along.
    /// </summary>
    Vector3 GetRelativeTargetPosition()
	{
        player.helper.transform.position = player.transform.position;
        player.helper.transform.eulerAngles = new Vector3(0, player.targetDirection, 0);
        return player.helper.transform.InverseTransformPoint(new Vector3(player.targetX, 0, player.targetZ));
	}
	
	/// <summary>
	/// Crouching is always cancelled; the jump happens only on the ground. It replaces the
	/// rigidbody velocity with a purely upward JumpForce and keeps at least half of top speed.
	/// </summary>
	public void Jump()
	{
		isCrouching = false;
		if(player.isGrounded)
		{
			player.GetComponent<Rigidbody>().velocity = new Vector3(0, MovementSettings.JumpForce, 0);
			currentSpeed = Mathf.Max(currentSpeed, TopMoveSpeed * 0.5f);
			player.Animator.CrossFade("jump", 0);
			Functions.PlayRandomSound(GameConfiguration.Current.AudioGrunts, false);
            player._fallingGrace = 0;
        }
	}

	/// <summary>
	/// Moves the target one cell along the heading, or against it when walking backward: a heading
	/// of 270 with walkingDir −1 checks 90 and adds GridSize to x. On failure, speed drops to 0,
	/// with a grunt if the player was moving faster than half of top speed. Headings outside the
	/// four cases leave updatedTargetSuccessfully unchanged.
	/// </summary>
	void updateTarget()
    {
        bool playGrunt = Mathf.Abs(currentSpeed) > TopMoveSpeed * 0.5f;

        int dirCheck = (int)Mathf.Round(player.targetDirection);
        if(player.walkingDir < 0)
        {
            dirCheck = (dirCheck + 180) % 360;
        }

		switch(dirCheck)
		{
			case 0:
                player.updatedTargetSuccessfully = trySetTarget(player.transform, player.targetX, player.targetZ + SnapToGridSettings.GridSize);
				break;
			case 90:
                player.updatedTargetSuccessfully = trySetTarget(player.transform, player.targetX + SnapToGridSettings.GridSize, player.targetZ);
				break;
			case 180:
                player.updatedTargetSuccessfully = trySetTarget(player.transform, player.targetX, player.targetZ - SnapToGridSettings.GridSize);
				break;
			case 270:
                player.updatedTargetSuccessfully = trySetTarget(player.transform, player.targetX - SnapToGridSettings.GridSize, player.targetZ);
				break;
		}


        if(!player.updatedTargetSuccessfully)
        {
			currentSpeed = 0;
			if(playGrunt)
			{
				Functions.PlayRandomSound(GameConfiguration.Current.AudioGrunts, false);
			}
        }
    }

    /// <summary>
    /// In free mode this succeeds without changing the target. On the grid the point is clamped to
    /// one cell from the current target, then to two cells from the cell derived from the player's
    /// position, and is checked with four rays (start and aim heights 0.25 and 1.25). A hit on a
    /// collider without TripableScript rejects the move, even after a door has been opened, and the
    /// collider is logged only when it differs from the last logged one. Tripable colliders do not
    /// block.
    /// </summary>
    bool trySetTarget(Transform transform, float x, float z, bool firstAttempt = true)
    {
        if(!SnapToGridSettings.SnapToGrid)
        {
            return true;
		}
		
		x = Mathf.Clamp(x, player.targetX - SnapToGridSettings.GridSize, player.targetX + SnapToGridSettings.GridSize);
		z = Mathf.Clamp(z, player.targetZ - SnapToGridSettings.GridSize, player.targetZ + SnapToGridSettings.GridSize);

        // Clamp even further! IF it's too far off!
        Vector3 calibratedPoint = new Vector3(Functions.roundTo(player.transform.position.x, SnapToGridSettings.GridSize) + SnapToGridSettings.GridOffset.x - SnapToGridSettings.GridSize, player.transform.position.y, Functions.roundTo(player.transform.position.z, SnapToGridSettings.GridSize) + SnapToGridSettings.GridOffset.z);

        x = Mathf.Clamp(x, calibratedPoint.x - SnapToGridSettings.GridSize * 2, calibratedPoint.x + SnapToGridSettings.GridSize * 2);
        z = Mathf.Clamp(z, calibratedPoint.z - SnapToGridSettings.GridSize * 2, calibratedPoint.z + SnapToGridSettings.GridSize * 2);

        for (float i = 0.25f; i < 2; i+= 1)
        {
            // Use lateral rays to assist in preventing player from getting stuck in geometry.
            for (float j = 0.25f; j < 2; j+= 1)
            {
                Vector3 startPos = new Vector3(transform.position.x, transform.position.y + i, transform.position.z);
                Vector3 dir = new Vector3(x, transform.position.y + j, z) - transform.position;
                if (Physics.Raycast(startPos, dir, out player.hitInfo, dir.magnitude, IgnoreRaycastSpecialMask))
                {
                    hasOpenedDoor(player.hitInfo.collider.gameObject);
                    player.isQuickLaneAdjust = true;
                    bool isTripable = player.hitInfo.collider.GetComponent<TripableScript>() != null;
                    if (!isTripable)
					{
						if(lastCollider != player.hitInfo.collider)
						{
							Debug.Log("Hit: " + player.hitInfo.collider.name, player.hitInfo.collider);
							lastCollider = player.hitInfo.collider;
						}
						return false;
					}
                }
            }
        }
        player.targetX = x;
        player.targetZ = z;
        return true;
    }

	/// <summary>
	/// Touching a door or door agent tries to open it and allows fast strafing.
	/// </summary>
	public void OnCollisionStay(Collision collisionInfo)
	{
		var doorAgent = collisionInfo.collider.GetComponent<DoorAgent>();
		var door = collisionInfo.collider.GetComponent<DoorScript>();

		if(doorAgent != null)
		{
			hasOpenedDoor(doorAgent);
            player.isQuickLaneAdjust = true;
        }
		if(door != null)
		{
			hasOpenedDoor(door);
            player.isQuickLaneAdjust = true;
        }
	}

	/// <summary>
	/// A DoorAgent takes precedence and is resolved through its Root; otherwise a DoorScript on the
	/// object is tried.
	/// </summary>
	private bool hasOpenedDoor(GameObject go)
	{
		var doorAgent = go.GetComponent<DoorAgent>();
		if(doorAgent != null)
		{
			return hasOpenedDoor(doorAgent.Root);
		}

		var door = go.GetComponent<DoorScript>();
		if(door != null)
		{
			return hasOpenedDoor(door);
		}

		return false;
	}

	private bool hasOpenedDoor(DoorAgent agent)
	{
		return hasOpenedDoor(agent.Root);
	}

	/// <summary>
	/// A locked door fails, and emits one lock effect unless the player is idle. On the grid the
	/// target heading must differ from door.Direction by exactly 180, or by 0 for two-way doors: 90
	/// against 270 passes. In free mode a one-way door opens only when the player faces within 90
	/// degrees of the door's yaw plus 90. On success the door opens, and on the grid the player
	/// stops.
	/// </summary>
	private bool hasOpenedDoor(DoorScript door)
    {
        if (door == null) { return false; }

        if (door.isLocked)
        {
            if (!player.Animator.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
                CameraScript.Current.Lock.Emit(1);
            }
            return false;
		}

        // Make sure  user is pushing into the door.
		if(SnapToGridSettings.SnapToGrid)
		{
			int dirDir = Mathf.RoundToInt(Mathf.Abs(player.targetDirection - door.Direction));
			if (dirDir == 180 || (dirDir == 0 && !door.OneWay))
			{

			}
			else
			{
				return false;
			}
		}
		else
		{
			if(door.OneWay)
			{
				float dirDir = Mathf.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, door.transform.eulerAngles.y + 90));
				if(dirDir > 90)
				{
					return false;
				}
			}
		}
        
        door.isOpened = true;
        player.isQuickLaneAdjust = false;
        if (SnapToGridSettings.SnapToGrid)
        {
            player.currentSpeed = 0;
        }
        return true;
    }
}

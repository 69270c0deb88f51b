// Jobs 1 to 8: the level's start, running on the grid and freely, touch, the camera, smoke, fire and family.
using UnityEngine;
using Xunit;

/// <summary>
/// The tests drive the game one frame at a time through Host and the Play helpers. Each test begins
/// with Play.Level, Play.Started or Play.Fresh, and these reset the world first. In the maps each
/// character is a 3-unit cell: column c lies at x 1.5 + 3c, and row r, counted up from the bottom,
/// lies at z 3r. That matches every position the tests assert.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The runner starts at x 4.5, z 3, and the open lane runs up to z 12 between walls.
    /// </summary>
    const string Corridor =
        "###\n" +
        "#.#\n" +
        "#.#\n" +
        "#.#\n" +
        "#P#\n" +
        "###";

    // A corridor up from z 3 to z 24, then a hall to the right to x 10.5.
    const string Bend =
        "#####\n" +
        "#...#\n" +
        "#.###\n" +
        "#.#\n#.#\n#.#\n#.#\n#.#\n" +
        "#P#\n" +
        "###";

    // Lanes at x 4.5 to 16.5, up to z 21; the runner at x 10.5, z 3.
    const string Hall =
        "#######\n" +
        "#.....#\n#.....#\n#.....#\n#.....#\n#.....#\n#.....#\n" +
        "#..P..#\n" +
        "#######";

    // Lanes at x 4.5, 7.5 and 10.5; the runner at x 7.5, z 3.
    const string Room =
        "#####\n" +
        "#...#\n" +
        "#...#\n" +
        "#...#\n" +
        "#.P.#\n" +
        "#####";

    static GameObject Fog
    {
        // Transform.Find gives null when no child has that name. Reading gameObject then throws,
        // so a test that expects fog fails at once.
        get { return Camera.main.transform.Find("__fx_playerFog").gameObject; }
    }

    static void Touch(int finger, TouchPhase phase, float x, float y)
    {
        // Each call queues one touch and runs one frame, so the game sees the touch in exactly one
        // update.
        Host.AddTouch(finger, phase, new Vector2(x, y));
        Host.Frame();
    }

    static void Swipe(float x0, float y0, float x1, float y1)
    {
        // A swipe takes three frames of finger 0. Its length is the step from (x0, y0) to (x1,
        // y1), and the end repeats the moved point.
        Touch(0, TouchPhase.Began, x0, y0);
        Touch(0, TouchPhase.Moved, x1, y1);
        Touch(0, TouchPhase.Ended, x1, y1);
    }

    [Fact]
    public void LevelWaitsForTheFirstKeyThenRunsItsClockAndReportsTheStart()
    {
        // Play.Level builds the map without a key, so 30 idle frames must leave the level
        // unstarted.
        Play.Level(Corridor);
        Host.Frames(30);
        Assert.False(GameScript.Current.isStarted);
        Assert.Equal(0, VariationScript.CurrentVariation.Index);

        // Return is held for 60 frames of 1/60 second, the rate the family test's 603 / 60f also
        // uses. That puts the clock near one second, hence the range 0.9 to 1.1.
        string printed = Play.Printed(() => Play.Keys(60, KeyCode.Return));

        Assert.Contains("Level 0 started", printed);
        Assert.True(GameScript.Current.isGameRunning);
        Assert.InRange(GameScript.Current.timeSpent, 0.9f, 1.1f);
    }

    [Fact]
    public void ArrowKeysRunJumpAndTurnAndWallsStopTheRunner()
    {
        // Play.Started has already pressed Return, yet after 30 frames the runner still stands
        // exactly on its start cell.
        Play.Started(Bend);
        Transform runner = Play.Runner.transform;
        Host.Frames(30);
        Assert.Equal(new Vector3(4.5f, 0, 3), runner.position);

        Play.Press(KeyCode.UpArrow, 20);
        Assert.True(runner.position.z > 3.5f);
        Play.Press(KeyCode.Space, 30);
        Assert.True(runner.position.y > 2);

        // 240 frames let the jump land (y near 0) and the run end against the top wall. z 24 is
        // the last open row, and the speed drops to 0 there.
        Host.Frames(240);
        Assert.InRange(runner.position.y, -0.05f, 0.05f);
        Assert.InRange(runner.position.z, 23.8f, 24.05f);
        Assert.Equal(0, Play.Runner.currentSpeed);

        // RightArrow makes a quarter turn and runs the hall to its last open cell at x 10.5, while
        // z stays on the z 24 lane.
        Play.Press(KeyCode.RightArrow, 120);
        Assert.InRange(runner.eulerAngles.y, 89, 91);
        Assert.InRange(runner.position.x, 10.3f, 10.55f);
        Assert.InRange(runner.position.z, 23.95f, 24.05f);
    }

    // The jump rises about 7 units; the end wall stops the runner, and the exit's trigger reaches as high.
    [Fact]
    public void AJumpBeforeAWallLandsInsideTheMapAndAJumpThroughTheExitFinishesTheLevel()
    {
        Play.Started(Room);
        // Room's last open row is z 12, so a landing between z 3 and 12 shows the runner stayed
        // inside the map through the jump.
        Play.Press(KeyCode.UpArrow, 20);
        Play.Press(KeyCode.Space, 150);
        Assert.InRange(Play.Runner.transform.position.y, -0.05f, 0.05f);
        Assert.InRange(Play.Runner.transform.position.z, 3, 12);

        // This map has no top wall: the exit E is at z 12 with open cells above it, so the jump
        // carries the runner into its trigger.
        Play.Started("#.a.#\n#.E.#\n#...#\n#...#\n#.P.#\n#####");
        Play.Press(KeyCode.UpArrow, 20);
        Play.Press(KeyCode.Space, 150);
        Assert.True(GameScript.Current.isFinished);
    }

    [Fact]
    public void SideStepMovesTheRunnerIntoTheNextLane()
    {
        Play.Started(Room);
        Play.Press(KeyCode.UpArrow, 10);

        // From the middle lane at x 7.5, X steps one lane right to 10.5. The two Z presses then
        // step left twice, 10.5 to 7.5 to 4.5, each given 40 frames to finish.
        Play.Press(KeyCode.X, 40);
        Assert.InRange(Play.Runner.transform.position.x, 10.45f, 10.55f);
        Play.Press(KeyCode.Z, 40);
        Play.Press(KeyCode.Z, 40);
        Assert.InRange(Play.Runner.transform.position.x, 4.45f, 4.55f);
    }

    [Fact]
    public void SideStepIntoAWallIsRefusedAndARunIntoAWallNeverStarts()
    {
        // This is one open row at z 3, with the runner at x 4.5. The cell ahead at z 6 and the
        // cell to the left at x 1.5 are both wall.
        Play.Started("####\n#P.#\n####");
        PlayerScript runner = Play.Runner;

        // The run is refused at its first step: the hit is printed, the speed stays 0 and z stays
        // exactly 3.
        string printed = Play.Printed(() => Play.Press(KeyCode.UpArrow, 30));
        Assert.Contains("Hit: Wall", printed);
        Assert.Equal(0, runner.currentSpeed);
        Assert.Equal(3, runner.transform.position.z);

        Play.Press(KeyCode.Z, 30);
        // Z would step left onto the wall cell at x 1.5, so both the target and the position stay
        // at 4.5.
        Assert.Equal(4.5f, runner.targetX);
        Assert.Equal(4.5f, runner.transform.position.x);
    }

    [Fact]
    public void UpDownAndCChangeStanceAndStopAsTheTransitionsSay()
    {
        Play.Started(Bend);
        PlayerScript runner = Play.Runner;
        (KeyCode key, bool crouching, bool stopped)[] steps =
        {
            (KeyCode.DownArrow, true, false),
            (KeyCode.DownArrow, true, true),
            (KeyCode.DownArrow, true, true),
            (KeyCode.UpArrow, true, false),
            (KeyCode.UpArrow, false, false),
            (KeyCode.DownArrow, true, false),
            (KeyCode.UpArrow, false, false),
            (KeyCode.C, true, false),
            (KeyCode.C, false, false),
        };
        // Each row is the stance after its key, starting from what the row before left, so
        // reordering the rows changes the test. DownArrow first crouches, a second sets the stop
        // flag and a third keeps both. UpArrow then clears the stop, and a second UpArrow stands.
        // C toggles the crouch.
        foreach (var step in steps)
        {
            Play.Press(step.key, 2);
            Assert.Equal((step.crouching, step.stopped), (runner.isCrouching, runner.isStopped));
        }

        // With the runner standing and not stopped, UpArrow lifts it above y 1.
        Play.Press(KeyCode.UpArrow, 10);
        Assert.True(runner.transform.position.y > 1);
    }

    [Fact]
    public void WithoutAutoRunAndGridTheRunnerSideStepsUpToAWallWalksOnlyWhileUpIsHeldAndTurnsFreely()
    {
        Play.Level(Hall);
        // The settings are changed on the live scheme before Return is pressed, so the run begins
        // under them.
        ControlScheme scheme = GameScript.Current.ControlScheme;
        scheme.MovementSettings.AutoRun = false;
        scheme.MovementSettings.SnapTurns = false;
        scheme.SnapToGridSettings.SnapToGrid = false;
        Play.Keys(1, KeyCode.Return);
        Transform runner = Play.Runner.transform;

        Host.Frames(30);
        // Without AutoRun nothing moves forward until UpArrow is held.
        Assert.Equal(3, runner.position.z);
        // Without the grid the side step is free. Ten frames of Z carry the runner only part way
        // from 10.5, and 120 more stop it at the left wall near x 4.5.
        Play.Keys(10, KeyCode.Z);
        Assert.InRange(runner.position.x, 8.5f, 9.5f);
        Play.Keys(120, KeyCode.Z);
        Assert.InRange(runner.position.x, 4.25f, 4.75f);
        Play.Keys(20, KeyCode.X);
        Assert.True(runner.position.x > 5.5f);
        Assert.Equal(3, runner.position.z);

        // After 160 frames holding UpArrow and 60 without, the runner rests near the hall's end at
        // z 21. Thirty more idle frames leave it exactly where it was.
        Play.Keys(160, KeyCode.UpArrow);
        Play.Keys(60);
        Vector3 stopped = runner.position;
        Assert.InRange(stopped.z, 15, 22);
        Play.Keys(30);
        Assert.Equal(stopped, runner.position);

        // Without SnapTurns, five frames of RightArrow give a partial turn between 10 and 80
        // degrees, so walking then moves x as well.
        Play.Keys(5, KeyCode.RightArrow);
        Play.Keys(30);
        Assert.InRange(runner.eulerAngles.y, 10, 80);
        Play.Keys(60, KeyCode.UpArrow);
        Assert.True(runner.position.x > stopped.x + 1);
    }

    // Touches in pixels of the 1280x720 screen: a Crouch button at the bottom right, a Left one at the bottom left.
    [Fact]
    public void SwipesRunAndTurnTapsSideStepAndCanvasButtonsCrouch()
    {
        Play.Started(Room);
        PlayerScript runner = Play.Runner;
        GameObject button = new GameObject("Crouch");
        button.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        button.transform.position = new Vector3(1200, 80, 0);
        button.AddComponent<ControlCanvasButton>().ControlCanvasButtonType = ControlCanvasButton.ControlCanvasButtonTypes.Crouch;
        GameObject left = Object.Instantiate(button, new Vector3(80, 80, 0), Quaternion.identity);
        left.GetComponent<ControlCanvasButton>().ControlCanvasButtonType = ControlCanvasButton.ControlCanvasButtonTypes.Left;

        // A 100-pixel upward swipe starts the run, and the 30 frames after it show the runner
        // moving.
        Swipe(640, 200, 640, 300);
        Host.Frames(30);
        Assert.False(runner.isStopped);
        Assert.True(runner.transform.position.z > 3.5f);

        // A 200-pixel swipe to the right sets the target heading to 90.
        Swipe(600, 300, 800, 300);
        Assert.Equal(90, runner.targetDirection);

        // A short touch at x 200 lies on the left half of the 1280-pixel screen. It steps the
        // runner to its left, which, facing 90, is the lane up at z 9.
        Touch(0, TouchPhase.Began, 200, 300);
        Touch(0, TouchPhase.Ended, 200, 300);
        Assert.Equal(9, runner.targetZ);

        // New fingers land inside the 100-pixel buttons: (1210, 90) is within 50 of the Crouch
        // centre and (60, 70) within 50 of Left. Left turns the heading back from 90 to 0.
        Touch(1, TouchPhase.Began, 1210, 90);
        Assert.True(runner.isCrouching);
        Touch(2, TouchPhase.Began, 60, 70);
        Assert.Equal(0, runner.targetDirection);
    }

    [Fact]
    public void HoldTiltAndDragTurnTheRunnerWhenTheSchemeSteersWithThem()
    {
        Play.Started(Room);
        TouchControls controls = GameScript.Current.ControlScheme.TouchControls;
        // A hold on the right half (x 1000) sets the target heading to 10 in one frame.
        controls.Turning = TouchControls.GestureType.Hold;
        Touch(0, TouchPhase.Began, 1000, 300);
        Assert.Equal(10, Play.Runner.targetDirection);

        controls.Turning = TouchControls.GestureType.Tilt;
        // The tilt is zeroed right after its frame, so only that frame turns: -0.5 takes the
        // target from 10 to 7.5.
        Host.SetTilt(-0.5f);
        Host.Frame();
        Host.SetTilt(0);
        Assert.Equal(7.5f, Play.Runner.targetDirection);

        controls.Turning = TouchControls.GestureType.Drag;
        // Finger 1 is new, so the drag starts here. Moving 128 pixels right adds 1, from 7.5 to
        // 8.5, compared to three decimals.
        Touch(1, TouchPhase.Began, 600, 300);
        Touch(1, TouchPhase.Moved, 728, 300);
        Assert.Equal(8.5f, Play.Runner.targetDirection, 3);
    }

    [Fact]
    public void DragPastTheThresholdIsOneSwipeAndAShortTouchIsATapOnItsHalf()
    {
        // No level is built: the handler is called directly, with default TouchControls, after
        // each touch frame.
        Play.Fresh();
        TouchControls controls = new TouchControls();
        (int finger, TouchPhase phase, float x, bool right, int tap)[] touches =
        {
            (0, TouchPhase.Began, 100, false, 0),
            (0, TouchPhase.Moved, 300, true, 0),
            (0, TouchPhase.Moved, 500, false, 0),
            (0, TouchPhase.Ended, 500, false, 0),
            (1, TouchPhase.Began, 1000, false, 0),
            (1, TouchPhase.Ended, 1020, false, 1),
            (2, TouchPhase.Began, 300, false, 0),
            (2, TouchPhase.Ended, 280, false, -1),
        };
        // Finger 0 moves 200, then 200 more pixels, yet SwipeRight is true only on the first move,
        // so one drag makes one swipe. Finger 1 ends on the right half as tap 1, and finger 2 ends
        // on the left half as tap -1. A tap shows only on Ended.
        foreach (var touch in touches)
        {
            Touch(touch.finger, touch.phase, touch.x, 300);
            TouchHandler.UpdateTouchHandler(controls);
            Assert.Equal((touch.right, touch.tap), (TouchHandler.SwipeRight, TouchHandler.TapDir));
        }
    }

    [Fact]
    public void CameraStaysBehindTheRunnerAndLooksAtIt()
    {
        Play.Started(Hall);
        Transform runner = Play.Runner.transform;
        Transform camera = Camera.main.transform;
        // After each key and 120 frames, the camera must be 2 to 7 units behind along the runner's
        // heading. It must be under 0.5 off that line (the cross product's size, since ahead has
        // length 1), and it must look within about 37 degrees of the heading (a dot product over
        // 0.8).
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.RightArrow })
        {
            Play.Press(key, 120);
            Vector3 toRunner = runner.position - camera.position;
            toRunner.y = 0;
            Vector3 ahead = runner.rotation * Vector3.forward;
            Assert.InRange(Vector3.Dot(toRunner, ahead), 2, 7);
            Assert.InRange(Vector3.Cross(toRunner, ahead).magnitude, 0, 0.5f);
            Assert.True(Vector3.Dot(camera.rotation * Vector3.forward, ahead) > 0.8f);
        }
    }

    [Fact]
    public void SmokeFogsSlowsAndHurtsAStandingRunnerAndTeachesDucking()
    {
        // Smoke cells S fill z 6 to 12, above one clear cell at z 6's south and the runner at z 3.
        Play.Started("###\n#S#\n#S#\n#S#\n#.#\n#P#\n###");
        PlayerScript runner = Play.Runner;

        // Seventy frames into the run the runner is in smoke: fog is on, the choking flag is set,
        // and the speed is above 0 but at most 0.16 × 0.4 = 0.064.
        Play.Press(KeyCode.UpArrow, 70);
        Assert.True(Fog.activeSelf);
        Assert.True(runner.Animator.GetBool("isChoking"));
        Assert.InRange(runner.currentSpeed, 0.01f, 0.16f * 0.4f);

        Host.Frames(60);
        Assert.Equal("Swipe down to duck", GUIScript.currentHint);
        Play.Press(KeyCode.DownArrow, 10);
        Assert.Contains(TutorialScript.TutorialMode.SmokeDuck, TutorialScript.CompletedTutorials);
        Assert.Equal(1, runner.Health);

        // C toggles stance, so the crouched runner stands up again. 120 standing frames in smoke
        // bring health to about 0.8 and show the crawl hint.
        Play.Press(KeyCode.C, 120);
        Assert.InRange(runner.Health, 0.75f, 0.85f);
        Assert.Equal("Crawl under smoke", GUIScript.currentHint);
    }

    [Fact]
    public void SmokeUnderAScaledParentCatchesTheRunnerAlongZ()
    {
        Play.Started(Corridor);
        GameObject zone = new GameObject("Zone");
        // The parent's z scale of 3 times the child's 1 gives the smoke a world depth of 3. Around
        // z 4 that spans 2.5 to 5.5 and holds the standing runner at z 3. The child's own scale
        // alone would span only 3.5 to 4.5.
        zone.transform.position = Play.Runner.transform.position + new Vector3(0, 1, 1);
        zone.transform.localScale = new Vector3(1, 1, 3);
        GameObject smoke = new GameObject("Smoke");
        smoke.transform.parent = zone.transform;
        smoke.transform.localPosition = Vector3.zero;
        smoke.transform.localScale = new Vector3(3, 3, 1);
        smoke.AddComponent<SmokeScript>();

        Host.Frames(30);
        Assert.True(Fog.activeSelf);
    }

    [Fact]
    public void FireBurnsTheRunnerToDeathAndEndsTheLevelWhileFamilyTurnAway()
    {
        // The roaming family member walks up two cells into the fire; its heading as it enters is kept.
        Play.Started("#####\n###.#\n###.#\n#f#f#\n#.#.#\n#P#R#\n#####");
        // R starts at x 10.5, z 3. The fire cells f sit at z 9 in both lanes, and the runner's
        // lane is closed above them.
        FamilyScript family = Object.FindObjectOfType<FamilyScript>();
        float headingInFire = 0;

        string printed = Play.Printed(() =>
        {
            Play.Keys(1, KeyCode.UpArrow);
            // Only the first frame past z 7.5 records the heading, with 0 meaning none yet. The
            // range then asks for about a half turn from the northward walk.
            for (int i = 0; i < 150; i++)
            {
                Host.Frame();
                if (headingInFire == 0 && family.transform.position.z > 7.5f)
                {
                    headingInFire = family.targetDirection;
                }
            }
        });
        Assert.True(Play.Runner.isDead);
        Assert.Equal(GUIScript.GameStates.GameOver, GUIScript.Current.GameState);
        Assert.Contains("Level 0 time | Lost", printed);
        Assert.InRange(headingInFire, 150, 210);

        // Once the game is over the clock stops: 30 more frames leave timeSpent unchanged.
        float time = GameScript.Current.timeSpent;
        Host.Frames(30);
        Assert.False(GameScript.Current.isGameRunning);
        Assert.Equal(time, GameScript.Current.timeSpent);
    }

    // Issue 16, find 5: one fire across two walled-off lanes keeps turning the family member away
    // and burning the runner, whichever of them enters after the other.
    [Fact]
    public void OneFireKeepsTurningTheFamilyAwayAndBurningTheRunnerWhoeverEntersLast()
    {
        Play.Started("#####\n#.#.#\n#P#F#\n#####");
        FamilyScript family = Object.FindObjectOfType<FamilyScript>();
        GameObject fire = new GameObject("Fire");
        // Burns from the runner's lane, where it sees the runner, and reaches over the family's lane.
        fire.transform.position = new Vector3(4.5f, 0, 6);
        BoxCollider box = fire.AddComponent<BoxCollider>();
        // In world space the box spans x 3 to 12, y 0 to 3 and z 4.5 to 7.5. So both lanes' cells
        // at z 6 are inside, as are the family member's z 5 and 7, while z 3 is outside.
        box.center = new Vector3(3, 1.5f, 0);
        box.size = new Vector3(9, 3, 3);
        fire.AddComponent<DamageScript>();
        family.transform.position = new Vector3(10.5f, 0, 5);
        Host.Frames(2);
        Assert.InRange(family.targetDirection, 95, 105);

        Play.Press(KeyCode.UpArrow, 40);
        Assert.InRange(Play.Runner.Health, 0.1f, 0.9f);
        family.transform.position = new Vector3(10.5f, 0, 7);
        Host.Frames(2);
        Assert.InRange(family.targetDirection, 75, 85);

        // Leaving to z 3 and coming back makes the family member enter after the runner, and the
        // runner must still burn to death.
        family.transform.position = new Vector3(10.5f, 0, 3);
        Host.Frames(2);
        family.transform.position = new Vector3(10.5f, 0, 5);
        Host.Frames(60);
        Assert.True(Play.Runner.isDead);
    }

    // Flames made at (3, 0), (6, 0) and (9, 0) live; (6, 3) then has three live neighbours, (12, 3) one.
    [Fact]
    public void CrowdedRuntimeFlamesArePrunedAndLiveOnesFadeIn()
    {
        Play.Started("#####\n#f..#\n#...#\n#..P#\n#####");
        GameObject fire = Object.FindObjectOfType<FlameScript2>().gameObject;
        // The map's flame serves as the template. Each clone gets one frame before the next, so
        // flames appear in the listed order and each sees the ones before it.
        FlameScript2[] flames = new FlameScript2[5];
        float[,] cells = { { 3, 0 }, { 6, 0 }, { 9, 0 }, { 6, 3 }, { 12, 3 } };
        for (int i = 0; i < 5; i++)
        {
            flames[i] = Object.Instantiate(fire, new Vector3(cells[i, 0], 0, cells[i, 1]), Quaternion.identity).GetComponent<FlameScript2>();
            Host.Frame();
        }

        Assert.True(flames[3].hasSpread);
        Assert.Null(flames[3].GetComponent<DamageScript>());
        Assert.False(GameScript.Current.FlameUtility.NonPrunedFlamePositions.Get(new Vector3(6, 0, 3)));
        Assert.False(flames[4].hasSpread);
        Assert.True(GameScript.Current.FlameUtility.NonPrunedFlamePositions.Get(new Vector3(12, 0, 3)));

        // A kept copy starts with alpha under 0.1 on its projector and particles, and both reach
        // exactly 1 after 60 frames.
        Material glow = flames[4].transform.Find("Glow").GetComponent<Projector>().material;
        ParticleSystem particles = flames[4].transform.Find("Flames").GetComponent<ParticleSystem>();
        Assert.True(glow.color.a < 0.1f && particles.startColor.a < 0.1f);
        Host.Frames(60);
        Assert.Equal(1, glow.color.a);
        Assert.Equal(1, particles.startColor.a);
    }

    // Sleepers up the corridor at z 18 and 24, beyond 12 units at the start; a roamer walled off on the right.
    [Fact]
    public void SleepersWakeOnSightAndFollowInSingleFileWhileRunnersRoamInTheirRadius()
    {
        // The sleepers F stand at x 4.5, z 18 and 24. The roamer R stands at x 16.5, z 18. The
        // corridor meets the top hall at z 30, which runs right to x 22.5.
        Play.Started("#########\n#.......#\n#.#######\n#F#.....#\n#.#.....#\n#F#..R..#\n#.#.....#\n#.#.....#\n#.#######\n#.#\n#P#\n###");
        FamilyScript roamer = null;
        FamilyScript[] sleepers = new FamilyScript[2];
        foreach (FamilyScript family in Object.FindObjectsOfType<FamilyScript>())
        {
            // At the start only the roamer is in Running state. The sleepers are told apart by z:
            // index 0 is the one at z 18, index 1 the one at z 24.
            if (family.CurrentState == FamilyScript.FamilyState.Running)
            {
                roamer = family;
            }
            else
            {
                sleepers[family.transform.position.z < 20 ? 0 : 1] = family;
            }
        }
        Vector3 home = roamer.transform.position;
        float farthest = 0;
        // UpArrow runs past both sleepers to the top hall, and RightArrow turns along it. Each
        // gets 300 frames, sampled every 10 for the roamer's distance from home.
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.RightArrow })
        {
            Play.Press(key, 0);
            for (int i = 0; i < 30; i++)
            {
                Host.Frames(10);
                farthest = Mathf.Max(farthest, Vector3.Distance(home, roamer.transform.position));
            }
        }

        Assert.Equal(2, GameScript.Current.familyRescued);
        // The clock must read 40 seconds less than 603 frames of 1/60 second, within 0.05.
        Assert.InRange(GameScript.Current.timeSpent, 603 / 60f - 40.05f, 603 / 60f - 39.95f);
        Vector3 runner = Play.Runner.transform.position;
        // In single file, the z 24 sleeper trails the runner by about 3 units and the z 18 sleeper
        // trails it by 3 more.
        Assert.InRange(Vector3.Distance(runner, sleepers[1].transform.position), 2.5f, 3.5f);
        Assert.InRange(Vector3.Distance(sleepers[1].transform.position, sleepers[0].transform.position), 2.5f, 3.5f);
        Assert.InRange(Vector3.Distance(runner, sleepers[0].transform.position), 5, 7);
        Assert.InRange(farthest, 3, 6.2f);
        Assert.Equal(FamilyScript.FamilyState.Running, roamer.CurrentState);
    }
}

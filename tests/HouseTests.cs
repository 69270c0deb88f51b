// Jobs 9 to 16 (cat, alarm, doors, penalties and kicks, exit, after the level, triggers, tutorials) and their rules.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test starts a level through Play.Started, Play.Level or the local Started helper. It then
/// drives frames through Host and keys through Play, and asserts on the scene, the save data or the
/// printed output.
/// </summary>
public class HouseTests
{
    /// <summary>
    /// Maps are rows of characters joined by newlines; Corridor is a single open column walled in
    /// on every side.
    /// </summary>
    const string Corridor = "###\n#.#\n#.#\n#.#\n#.#\n#P#\n###";
    /// <summary>
    /// Identical to Corridor except for a D in the fourth row.
    /// </summary>
    const string DoorCorridor = "###\n#.#\n#.#\n#D#\n#.#\n#P#\n###";
    /// <summary>
    /// The E sits in the wall row that closes off the small lower room from the open area above it.
    /// </summary>
    const string ExitRoom = ".....\n..a..\n.....\n.....\n##E##\n#...#\n#.P.#\n#####";

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Level 0 built from the map plus what add puts in it, its clock started.
    /// </summary>
    static void Started(string map, Action add, int variation = 0)
    {
        Play.Fresh();
        // Registering "Level1" again replaces its build action, because SceneManager.Register
        // overwrites an existing name. That lets Started run in a loop with a new map and add each
        // time. The add callback runs after BuildLevel, so Find inside it sees the new level's
        // objects.
        Host.RegisterScene("Level1", () =>
        {
            Scenes.BuildLevel(map, variation);
            add();
        });
        VariationScript.SetLevel(0);
        // SetLevel's scene change only shows after a frame has run, which
        // SetLevelPastTheLastLevelLoadsLevelZero also relies on.
        Host.Frames(2);
        Play.Keys(1, KeyCode.Return);
        Play.Keys(1);
    }

    /// <summary>
    /// The runner stepped into the exit with the clock at time, as the exit sees it.
    /// </summary>
    static void Finish(float time)
    {
        // Each pass rewrites timeSpent just before the frame, so nothing the clock adds in between
        // reaches the exit. The loop stops once isFinished is set, or after three frames.
        Play.Runner.transform.position = Find<ExitScript>().transform.position;
        for (int i = 0; i < 3 && !GameScript.Current.isFinished; i++)
        {
            GameScript.Current.timeSpent = time;
            Host.Frame();
        }
    }

    static Animator Leaf(DoorScript door)
    {
        // The Animator is on the door's child named Leaf, not on the door object itself.
        return door.transform.Find("Leaf").GetComponent<Animator>();
    }

    [Fact]
    public void TheCatFleesAlongItsWaypointsWhenTheRunnerComesNear()
    {
        Play.Started("###\n#2#\n#.#\n#.#\n#1#\n#.#\n#C#\n#P#\n###");
        Transform cat = Find<CatScript>().transform;
        // The cat is first checked after 120 frames with no input. Then the runner walks up, and
        // the cat must pass z 21 on some frame and end at z 6.
        Host.Frames(120);
        Assert.Equal(new Vector3(4.5f, 0, 12), cat.position);

        Play.Press(KeyCode.UpArrow, 0);
        bool reachedSecond = false;
        for (int i = 0; i < 240; i++)
        {
            Host.Frame();
            // With |= a single frame at z 21 is enough, however far the cat has moved by the end.
            reachedSecond |= cat.position == new Vector3(4.5f, 0, 21);
        }
        Assert.True(reachedSecond);
        Assert.Equal(new Vector3(4.5f, 0, 6), cat.position);
    }

    [Fact]
    public void FacingTheAlarmRingsItOnceForTwentySecondsAndTheEndReportsIt()
    {
        Play.Started("#####\n#A###\n#P.E#\n#####");
        Host.Frames(120);
        AlarmScript alarm = Find<AlarmScript>();
        Assert.Equal(1, alarm.AudioSource.playCount);
        Assert.InRange(GameScript.Current.timeSpent, -18.1f, -17.9f);

        // The returned text holds what was printed while the keys ran; the level-end report in it
        // must name the alarm.
        string printed = Play.Printed(() =>
        {
            Play.Press(KeyCode.RightArrow, 10);
            Play.Press(KeyCode.UpArrow, 120);
        });
        Assert.True(GameScript.Current.isFinished);
        // The same count as before the walk to the exit shows that the alarm was not rung a second
        // time.
        Assert.Equal(1, alarm.AudioSource.playCount);
        Assert.Equal(30, CameraScript.Current.PlusTwenty.totalEmitted);
        Assert.Contains("Level 0 alarm triggered | Won | 1", printed);
    }

    // Issue 16, find 3: while it rings, the runner keeps facing an alarm it reached heading right.
    [Fact]
    public void AnAlarmOnARightHandWallKeepsTheRunnerFacingItWhileItRings()
    {
        Started("#####\n#P.##\n#####", () =>
        {
            // On the wall face right of the runner's row, its zone on the cell before it.
            GameObject alarm = new GameObject("Alarm");
            alarm.transform.position = new Vector3(9, 0, 3);
            alarm.AddComponent<AlarmScript>();
        });
        Play.Press(KeyCode.RightArrow, 90);
        Play.Press(KeyCode.UpArrow, 0);
        float turnedMost = 0;
        for (int i = 0; i < 120; i++)
        {
            Host.Frame();
            // DeltaAngle takes the shortest signed difference across the wrap. A yaw of 89 gives 1
            // and 358 gives 92, and the largest value over 120 frames must stay within 2.
            turnedMost = Mathf.Max(turnedMost, Mathf.Abs(Mathf.DeltaAngle(Play.Runner.transform.eulerAngles.y, 90)));
        }
        Assert.Equal(1, Find<AlarmScript>().AudioSource.playCount);
        Assert.InRange(turnedMost, 0, 2);
    }

    [Fact]
    public void PushingADoorOpensItWhileALockedDoorStaysShutAndShowsItsLock()
    {
        Play.Started("###\n#.#\n#L#\n#.#\n#D#\n#.#\n#P#\n###");
        DoorScript[] doors = UnityEngine.Object.FindObjectsOfType<DoorScript>();
        // Choosing by name keeps the test independent of the order FindObjectsOfType returns.
        DoorScript locked = doors[0].name == "LockedDoor" ? doors[0] : doors[1];
        DoorScript door = doors[0].name == "LockedDoor" ? doors[1] : doors[0];

        Play.Press(KeyCode.UpArrow, 240);

        Assert.True(door.isOpened);
        Assert.False(locked.isOpened);
        // The runner must be at least a unit past the plain door and at least a unit short of the
        // locked one.
        Assert.InRange(Play.Runner.transform.position.z, door.transform.position.z + 1, locked.transform.position.z - 1);
        Assert.True(CameraScript.Current.Lock.totalEmitted > 0);
        Assert.True(Leaf(locked).GetBool("isLocked"));
        Assert.False(Leaf(door).GetBool("isLocked"));
    }

    // The opened leaf lies in the wall line beside the door's own cell, so the row beyond is clear both ways.
    [Fact]
    public void ThroughAnOpenedDoorTheRunnerTurnsAlongTheNextRowPastItsLeafToTheExit()
    {
        Play.Started("#######\n#..E..#\n#.#L#D#\n#.....#\n#..P..#\n#######");
        Play.Press(KeyCode.UpArrow, 10);
        Play.Press(KeyCode.RightArrow, 120);
        Play.Press(KeyCode.LeftArrow, 120);
        Play.Press(KeyCode.LeftArrow, 120);
        Assert.True(GameScript.Current.isFinished);
    }

    // The level's configured VariationIndex picks the variation, and with it the door's V1..V3 flags.
    [Fact]
    public void TheVariationMakesADoorLockedAjarOrOpen()
    {
        LevelObject level = GameConfiguration.Current.Levels[0];
        try
        {
            for (int variation = 0; variation < 3; variation++)
            {
                level.VariationIndex = variation;
                Started(DoorCorridor, () =>
                {
                    // Only the V1 lock and V3 open flags are set, so variation 1 has neither flag
                    // and is expected to leave the leaf ajar.
                    Find<DoorScript>().LockedV1 = true;
                    Find<DoorScript>().OpenedV3 = true;
                }, variation);
                DoorScript door = Find<DoorScript>();

                Assert.Equal(variation == 0, door.isLocked);
                Assert.Equal(variation == 2, door.isOpened);
                Assert.Equal(variation == 1, Leaf(door).GetCurrentAnimatorStateInfo(0).IsName("doorAjar"));
                Assert.Equal(variation == 2, Leaf(door).GetCurrentAnimatorStateInfo(0).IsName("doorOpen"));
            }
        }
        finally
        {
            // Levels[0] is shared configuration, so it is put back to variation 0 for the tests
            // that follow.
            level.VariationIndex = 0;
        }
    }

    // ControlScheme.hasOpenedDoor: the heading (0 here) must be opposite the door's Direction (its
    // yaw - 90), or equal to it on a two-way door.
    [Fact]
    public void ADoorOpensOnlyForAHeadingOppositeItsDirectionOrAlongItWhenTwoWay()
    {
        // Worked through with heading 0. Yaw 90 gives Direction 0, equal to the heading, so the
        // door opens only when it is two-way. Yaw 270 gives 180, the opposite, so it opens even
        // when one-way. Yaw 0 gives -90, so it stays shut.
        var cases = new (float yaw, bool oneWay, bool opens)[] { (90, false, true), (90, true, false), (270, true, true), (0, false, false) };
        foreach (var c in cases)
        {
            Started(DoorCorridor, () =>
            {
                Find<DoorScript>().transform.rotation = Quaternion.Euler(0, c.yaw, 0);
                Find<DoorScript>().OneWay = c.oneWay;
            });
            Play.Press(KeyCode.UpArrow, 120);

            Assert.Equal(c.opens, Find<DoorScript>().isOpened);
            // A z past 9 means the runner got through the doorway, which must match whether the
            // door opened.
            Assert.Equal(c.opens, Play.Runner.transform.position.z > 9);
        }
    }

    // The door and its helper stand one unit left of the runner's lane.
    [Fact]
    public void TheDoorHelperBringsTheRunnerIntoTheLaneOfADoorOffTheGrid()
    {
        Started("#####\n#...#\n#...#\n##D##\n#...#\n#.P.#\n#####", () =>
        {
            Find<DoorScript>().transform.position -= new Vector3(1, 0, 0);
            Find<DoorHelper>().transform.position -= new Vector3(1, 0, 0);
        });
        Play.Press(KeyCode.UpArrow, 180);

        Assert.True(Play.Runner.transform.position.z > 12);
        // The last argument compares to two decimal places, so the runner must really sit in the
        // shifted lane.
        Assert.Equal(6.5f, Play.Runner.transform.position.x, 2);
    }

    [Fact]
    public void APenaltyCostsTenSecondsAndATrippingObjectIsKicked()
    {
        Play.Started("###\n#.#\n#.#\n#T#\n#.#\n#$#\n#.#\n#P#\n###");
        Transform tripable = Find<TripableScript>().transform;

        Play.Press(KeyCode.UpArrow, 70);
        // A window just above 11 leaves room for the run's own seconds on top of the ten-second
        // penalty.
        Assert.InRange(GameScript.Current.timeSpent, 11f, 11.3f);
        Assert.Equal(1, GameScript.Current.penaltiesCollected);
        Assert.Null(Find<CollectableScript>());

        float highest = 0;
        for (int i = 0; i < 120; i++)
        {
            Host.Frame();
            // The highest y is kept over all frames because the kick may lift the object only for
            // a moment.
            highest = Mathf.Max(highest, tripable.position.y);
        }
        Assert.True(highest > 0.2f);
    }

    [Fact]
    public void TheExitSavesCupsTimeAndTheNextLevelTeleportsAndTheRunnerGoesToTheAssemblyPoint()
    {
        Started(ExitRoom, () =>
        {
            Transform to = new GameObject("TeleportTo").transform;
            to.position = new Vector3(1.5f, 0, 12);
            // The exit is given its own teleport target, and the runner must stand exactly on it
            // once the level is finished.
            Find<ExitScript>().TeleportTo = to;
        });
        Play.Press(KeyCode.UpArrow, 0);
        for (int i = 0; i < 300 && !GameScript.Current.isFinished; i++)
        {
            Host.Frame();
        }
        Assert.Equal(new Vector3(1.5f, 0, 12), Play.Runner.transform.position);
        float time = GameScript.Current.timeSpent;

        // After 180 frames with no keys, the runner must be 2 to 3 units from (7.5, 0, 18), a band
        // rather than a point.
        Play.Keys(180);
        Assert.InRange((Play.Runner.transform.position - new Vector3(7.5f, 0, 18)).magnitude, 2, 3);
        // The save is read back from PlayerPrefs under "SaveData"; "{}" is the fallback when
        // nothing was stored.
        SaveData saved = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SaveData", "{}"));
        Assert.Equal(3, saved.GetCups(0));
        Assert.Equal(time, saved.GetTimes(0));
        Assert.Equal(1, saved.MaxLevel);
    }

    // Level 0's star times are 10 s for three cups and 20 s for two, each with a second's grace.
    [Fact]
    public void CupsFollowTheStarTimesAndASlowerRunKeepsTheBestTimeAndCups()
    {
        // The cases sit on both sides of each boundary: 10.9 gives 3 cups but 11 gives 2, and 20.9
        // gives 2 but 21 gives 1.
        foreach (var run in new (float time, int cups)[] { (10.9f, 3), (11, 2), (20.9f, 2), (21, 1) })
        {
            Play.Started(ExitRoom);
            Finish(run.time);
            Assert.Equal(run.cups, SaveData.Instance.GetCups(0));
        }

        Play.Started(ExitRoom);
        Finish(12);
        // Only the level is reloaded between these two runs, so the second run meets the first
        // run's record. A time of 25 alone would give 1 cup, yet the stored 12 and 2 must remain.
        VariationScript.SetLevel(0);
        Host.Frames(2);
        Play.Press(KeyCode.Return, 1);
        Finish(25);
        Assert.Equal(12, SaveData.Instance.GetTimes(0));
        Assert.Equal(2, SaveData.Instance.GetCups(0));
    }

    [Fact]
    public void AfterGameOverAKeyReplaysTheLevelAndAfterTheExitGoesOnToTheNext()
    {
        Play.Started(ExitRoom);
        // Registered here because going on after the exit must reach the Slideshow scene.
        Host.RegisterScene("Slideshow", Scenes.BuildSlideshow);
        GameScript lost = GameScript.Current;
        // Zero health is what brings on the game-over state checked two frames later.
        Play.Runner.Health = 0;
        Play.Keys(2);
        Assert.Equal(GUIScript.GameStates.GameOver, GUIScript.Current.GameState);

        Play.Press(KeyCode.Return, 2);
        // The == goes through UnityEngine.Object's equality, which reports a destroyed object as
        // null. The replay must therefore have destroyed the old level's GameScript.
        Assert.True(lost == null);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(GUIScript.GameStates.Playing, GUIScript.Current.GameState);

        Play.Press(KeyCode.Return, 1);
        Play.Press(KeyCode.UpArrow, 120);
        Assert.True(GameScript.Current.isFinished);
        Play.Press(KeyCode.Return, 2);
        Assert.Equal("Slideshow", SceneManager.GetActiveScene().name);
        Assert.Equal(1, LevelObject.CurrentLevel);
    }

    [Fact]
    public void TriggerZonesSwitchTheirObjectsWhenTheRunnerEntersAndAProxyStandsInForItsPrefab()
    {
        GameObject placeholder = null;
        TriggerScriptSimple simple = null;
        TriggerScript trigger = null;
        Started(Corridor, () =>
        {
            GameObject zone = new GameObject("Zone");
            zone.transform.position = new Vector3(4.5f, 1, 9);
            zone.transform.localScale = new Vector3(3, 3, 3);
            zone.AddComponent<MeshRenderer>();
            simple = zone.AddComponent<TriggerScriptSimple>();
            trigger = zone.AddComponent<TriggerScript>();
            placeholder = new GameObject("Sofa");
            placeholder.transform.position = new Vector3(20, 0, 9);
            // The placeholder only carries a Proxy naming a prefab. After the start it is expected
            // to be destroyed, and replaced by an object with the same name and position.
            placeholder.AddComponent<Proxy>().Prefab = new GameObject("SofaPrefab");
            simple.turnOn[0] = placeholder;
            trigger.turnOn = new GameObject("Flames");
            trigger.turnOn.AddComponent<ParticleSystem>();
            trigger.turnOff = new GameObject("Smoke");
            trigger.turnOff.AddComponent<ParticleSystem>();
        });
        // turnOn[0] is read only after Started because by then the slot holds the replacement, not
        // the placeholder.
        GameObject sofa = simple.turnOn[0];
        ParticleSystem flames = trigger.turnOn.GetComponent<ParticleSystem>();
        ParticleSystem smoke = trigger.turnOff.GetComponent<ParticleSystem>();
        Assert.True(placeholder == null);
        Assert.Equal("Sofa", sofa.name);
        Assert.Equal(new Vector3(20, 0, 9), sofa.transform.position);
        Assert.False(sofa.activeSelf);
        Assert.False(flames.enableEmission);

        Play.Press(KeyCode.UpArrow, 60);
        Assert.True(sofa.activeSelf);
        Assert.True(flames.enableEmission && flames.isPlaying);
        Assert.False(smoke.enableEmission);
        // Integer division: 1000 / 9 is 111 and 1000 / 4 is 250.
        Assert.Equal(1000 / 9, flames.maxParticles);
        Assert.Equal(1000 / 4, smoke.maxParticles);
    }

    [Fact]
    public void TheSideStepZoneShowsItsHintUntilTheRunnerSideSteps()
    {
        Play.Started("####\n#..#\n#..#\n#t.#\n#..#\n#P.#\n####");
        Play.Press(KeyCode.UpArrow, 60);
        Assert.Equal("Tap to side step", GUIScript.currentHint);

        Play.Press(KeyCode.X, 30);
        Assert.Equal("", GUIScript.currentHint);
        Assert.Contains(TutorialScript.TutorialMode.SideStep, TutorialScript.CompletedTutorials);
        // A finished tutorial zone is expected to remove its TutorialScript.
        Assert.Null(Find<TutorialScript>());
        Assert.Equal(7.5f, Play.Runner.transform.position.x, 2);
    }

    [Fact]
    public void AVariationRestoresOnlyTheObjectsThatWereActive()
    {
        GameObject shown = null;
        GameObject hidden = null;
        Started(Corridor, () =>
        {
            Transform root = Find<VariationScript>().transform;
            shown = new GameObject("Shown");
            // Both objects are put under the VariationScript's transform inside add, and one is
            // deactivated first, so the variation sees one active and one inactive child.
            shown.transform.parent = root;
            hidden = new GameObject("Hidden");
            hidden.transform.parent = root;
            hidden.SetActive(false);
        });

        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.True(Play.Runner.gameObject.activeSelf);
    }

    [Fact]
    public void SetLevelPastTheLastLevelLoadsLevelZero()
    {
        Play.Fresh();
        // Both scenes are needed: SetLevel(last) must lead to TextScreen, and last + 1 must lead
        // back to Level1.
        Host.RegisterScene("Level1", () => Scenes.BuildLevel(Corridor, 0));
        Host.RegisterScene("TextScreen", Scenes.BuildTextScreen);
        int last = GameConfiguration.Current.Levels.Length - 1;

        VariationScript.SetLevel(last);
        Host.Frame();
        Assert.Equal("TextScreen", SceneManager.GetActiveScene().name);

        VariationScript.SetLevel(last + 1);
        Host.Frame();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, LevelObject.CurrentLevel);
        // Going past the last level also records level 0 as the last level played.
        Assert.Equal(0, SaveData.Instance.LastLevelPlayed);
    }

    [Fact]
    public void StartingALevelWithoutAnAnalyticsObjectThrows()
    {
        Play.Level(Corridor);
        UnityEngine.Object.Destroy(Find<Analytics>().gameObject);
        // Unity defers Destroy to the end of the frame. The frame lets the removal finish before
        // StartedLevel looks for an Analytics object.
        Host.Frame();

        Assert.Throws<UnityException>(() => AnalyticsTracker.StartedLevel(0));
    }
}

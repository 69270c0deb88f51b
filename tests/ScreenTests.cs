// Jobs 17 to 22: the slideshow, the text screen, skins and their selection, slopes and grid helpers, screen helpers, saved progress.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test starts from Play.Fresh or Play.Level, so the scenes, saves and static ids it reads
/// begin reset.
/// </summary>
public class ScreenTests
{
    const string Corridor =
        "###\n" +
        "#.#\n" +
        "#.#\n" +
        "#.#\n" +
        "#.#\n" +
        "#P#\n" +
        "###";

    // The configuration's level order: 0 Level1, 1 Slideshow (variation 1), 2 Level2, 3 TextScreen.
    static T Load<T>(int level) where T : Object
    {
        // Every scene is registered, the loader opens the one at the index, and two frames build
        // it. FindObjectOfType gives null when the scene has no T, so the caller's first use then
        // fails.
        Play.Fresh();
        Scenes.RegisterAll();
        VariationScript.SetLevel(level);
        Host.Frames(2);
        return Object.FindObjectOfType<T>();
    }

    [Fact]
    public void SlideshowShowsCaptionedSlidesUntilKeysSkipPastTheLastThenLoadsTheNextLevel()
    {
        SlideshowScript show = Load<SlideshowScript>(1);
        Assert.Equal("slide2_1", show.RawImage.texture.name);
        Assert.Equal("Everyone is out, but it could have gone worse.", show.Caption.text);
        // Six hundred frames are ten seconds, and by then the second slide shows.
        Host.Frames(600);
        Assert.Equal("slide2_2", show.RawImage.texture.name);

        // Each Press is one Space frame and one idle frame. Four take the show past its last
        // slide, and loading the next level records both the current level and MaxLevel as 2.
        for (int i = 0; i < 4; i++)
        {
            Play.Press(KeyCode.Space, 1);
        }

        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(2, LevelObject.CurrentLevel);
        Assert.Equal(2, SaveData.Instance.MaxLevel);
    }

    [Fact]
    public void KeyMidSlideJumpsToTheStartOfTheNextSlideWithTheSecondSetsCaption()
    {
        SlideshowScript show = Load<SlideshowScript>(1);
        // 802 frames is about 13.4 seconds, inside the second slide. Keys rather than Press reads
        // the state right after the key frame: the timer jumps to 20, where the third slide starts
        // fully transparent.
        Host.Frames(802);

        Play.Keys(1, KeyCode.Space);

        Assert.Equal(20f, show.Timer);
        Assert.Equal("slide2_3", show.RawImage.texture.name);
        Assert.Equal("Plan two ways out of every room.", show.Caption.text);
        Assert.Equal(0f, show.RawImage.color.a);
    }

    [Fact]
    public void TextScreenShowsTheEndTextInTwoColumnsAndAnyKeyGoesToBuildIndexOne()
    {
        TextScreenScript screen = Load<TextScreenScript>(3);
        Assert.StartsWith("THE END\n\nYou got everyone out.\n\nLevels played\n", screen.Text.text);
        // The right column opens with four empty lines, so "all" sits on the row of "Levels
        // played", after the title, a blank, the message and a blank.
        Assert.StartsWith("\n\n\n\nall\n", screen.TabbedText.text);

        Play.Press(KeyCode.Space, 1);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CreditColumnsDropMiddlePartsFillThePlayerAndKeepRowsAligned()
    {
        Play.Fresh();
        // Only the text screen is registered; it is loaded by name, and one frame builds it.
        Host.RegisterScene("TextScreen", Scenes.BuildTextScreen);
        LoadingScript.LoadLevel("TextScreen");
        Host.Frame();
        TextScreenScript screen = Object.FindObjectOfType<TextScreenScript>();
        // CreditText and the static IsEndScreen are set before the frame that reads them. The
        // finally puts IsEndScreen back to true even if that frame throws, so later tests still
        // get the end screen.
        screen.CreditText = new TextAsset("Left\tMiddle\tRight\nPlain\nBuild\t{player}");
        TextScreenScript.IsEndScreen = false;
        try
        {
            Host.Frame();
        }
        finally
        {
            TextScreenScript.IsEndScreen = true;
        }

        // The left column keeps each row's first part and the right column its last. Middle is
        // dropped, Plain has no tab so its right line is empty, and {player} is filled in.
        Assert.Equal("Left\nPlain\nBuild\n", screen.Text.text);
        Assert.Equal("Right\n\nu\n", screen.TabbedText.text);
    }

    [Fact]
    public void ClickedCharacterStepsToTheNextSkinThatTheNextLevelsRunnerWears()
    {
        Play.Fresh();
        // Level1 is registered first so that SetLevel(0) at the end can load it.
        Host.RegisterScene("Level1", () => Scenes.BuildLevel(Corridor, 0));
        CharacterUtility chosen = Character<CharacterUtility>();
        chosen.gameObject.AddComponent<CharacterSelectionScript>();
        SitterScript sitter = Character<SitterScript>();
        Host.Frame();

        // From no skin (-1) to boy 1, boy 2, girl 1.
        for (int i = 0; i < 3; i++)
        {
            Click();
        }

        // Three clicks from -1 reach 2, girl1. The id is the static GUIScript.CharacterID, which
        // outlives the scene load, so the new level's runner wears girl1 too.
        Assert.Equal(2, GUIScript.CharacterID);
        Assert.Equal("girl1", Skin(chosen));
        Assert.True(sitter.Animator.GetCurrentAnimatorStateInfo(0).IsName("sit"));
        Assert.True(sitter.Animator.gameObject.activeSelf);
        VariationScript.SetLevel(0);
        Host.Frames(2);
        Assert.Equal("girl1", Skin(Play.Runner));
    }

    // Issue 5, mend 5: the click goes round from the last skin to the first and keeps it.
    [Fact]
    public void NegativeIdGivesTheLastSkinAndAClickOnItWrapsToTheFirst()
    {
        Play.Fresh();
        CharacterUtility character = Character<CharacterUtility>();
        character.gameObject.AddComponent<CharacterSelectionScript>();
        character.CharacterID = -2;
        // -2 reads back as 3, the last of the ids 0 to 3, and shows the girl model with the girl2
        // hair.
        Assert.Equal(3, character.CharacterID);
        Assert.False(character.transform.Find("boy_anim").gameObject.activeSelf);
        Assert.Equal("girl2", character.transform.Find("girl_anim/skeleton/root_jnt/back_jnt/torso_jnt/neck_jnt/head_jnt/hair_geo").GetComponent<Renderer>().material.mainTexture.name);

        // One click from 3 goes to 0 on both the character and the static id, hiding the girl
        // model and showing boy1.
        Click();

        Assert.Equal(0, character.CharacterID);
        Assert.Equal(0, GUIScript.CharacterID);
        Assert.False(character.transform.Find("girl_anim").gameObject.activeSelf);
        Assert.Equal("boy1", Skin(character));
    }

    [Fact]
    public void EscalatorCarriesTheStandingRunnerAndATurnerStopsItsRunUntilItTurns()
    {
        Play.Level(Corridor);
        float x = Play.Runner.transform.position.x;
        // The escalator's collider spans z 1.5 to 7.5 on the runner's lane, with its top at y 0.2.
        // The turner is a 3-unit trigger cube at z 12, turned 90 degrees and put on layer 2,
        // Unity's Ignore Raycast layer.
        Slope escalator = Box("Escalator", new Vector3(x, 0, 4.5f), 0, new Vector3(0, 0.1f, 0), new Vector3(3, 0.2f, 6)).AddComponent<Slope>();
        escalator.EscalationZ = 3;
        GameObject turner = Box("Turner", new Vector3(x, 0, 12), 90, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 3));
        turner.GetComponent<BoxCollider>().isTrigger = true;
        turner.layer = 2;
        turner.AddComponent<TurnerScript>().ForceStop = true;
        GameObject assist = new GameObject("TurnAssist");
        assist.AddComponent<MeshRenderer>();
        assist.transform.rotation = Quaternion.Euler(0, 89.6f, 0);
        TurnAssistScript turnAssist = assist.AddComponent<TurnAssistScript>();

        // The level is not started, yet 60 frames carry the standing runner from z 3 to about 6.
        // That is 3 units in one second, matching EscalationZ 3, and the runner rests on the top
        // at y 0.2.
        Host.Frames(60);
        Assert.InRange(Play.Runner.transform.position.z, 5.9f, 6.1f);
        Assert.Equal(0.2f, Play.Runner.transform.position.y, 3);
        Host.Frames(60);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Play.Runner.GetComponent<Rigidbody>().constraints);

        // Return starts the level. Holding UpArrow for 180 frames runs the runner into the turner,
        // whose ForceStop halts it between z 11 and 12.
        Play.Press(KeyCode.Return, 1);
        Play.Keys(180, KeyCode.UpArrow);

        Assert.Same(turner.GetComponent<TurnerScript>(), Play.Runner.currentTurner);
        Assert.True(Play.Runner.isStopped);
        Assert.InRange(Play.Runner.transform.position.z, 11f, 12f);
        // RightArrow lets the run go on, and the assist's 89.6 degrees comes out as 90.
        Play.Press(KeyCode.RightArrow, 30);
        Assert.False(Play.Runner.isStopped);
        Assert.Equal(90f, turnAssist.Rotation);
        Assert.Equal(-1.5f, turnAssist.YMin, 3);
    }

    // Issue 16, find 4: an escalator up the corridor holds the runner in its lane against the end wall.
    [Fact]
    public void EscalatorHoldsTheRunnerInItsLaneAtTheWallItRunsInto()
    {
        Play.Level(Corridor);
        float x = Play.Runner.transform.position.x;
        // This escalator runs from z 0 to 18, past the corridor's last open row at z 15.
        Box("Escalator", new Vector3(x, 0, 9), 0, new Vector3(0, 0.1f, 0), new Vector3(3, 0.2f, 18)).AddComponent<Slope>().EscalationZ = 3;

        // After 360 frames the runner rests against the wall cell at z 18, whose face is at 16.5,
        // and x has not moved at all.
        Host.Frames(360);
        Assert.Equal(x, Play.Runner.transform.position.x);
        Assert.InRange(Play.Runner.transform.position.z, 15.9f, 16f);
    }

    [Fact]
    public void PathScriptLaysNodesOnTheLaneGridLinkedBothWaysToTheirNeighbours()
    {
        Play.Fresh();
        // NodeList is static, so it is emptied before counting.
        PathNodeScript.NodeList.Clear();
        // The first floor spans x 1 to 7 and z 0 to 6, the second x 1 to 7 and z 6 to 9. Two
        // frames after each let its PathScript lay its nodes before the next floor appears.
        Path(new Vector3(4, 0, 3), new Vector3(6, 1, 6));
        Host.Frames(2);
        Path(new Vector3(4, 0, 7.5f), new Vector3(6, 1, 3));
        Host.Frames(2);

        // From the corner at (1.5, 0), east reaches (4.5, 0) and north (1.5, 3). Both routes to
        // (4.5, 3) land on the same node, the chain north reaches z 6 where the floors meet, and
        // nothing lies west at x -1.5.
        Assert.Equal(6, PathNodeScript.NodeList.Count);
        PathNodeScript corner = PathNodeScript.NodeList.Find(n => n.x == 1.5f && n.z == 0);
        Assert.Equal(new Vector3(4.5f, 0, 0), corner.East.transform.position);
        Assert.Equal(new Vector3(1.5f, 0, 3), corner.North.transform.position);
        Assert.Same(corner.East.North, corner.North.East);
        Assert.Equal(new Vector3(1.5f, 0, 6), corner.North.North.transform.position);
        Assert.Null(corner.West);
    }

    [Fact]
    public void ScreenHelpersFaceTheCameraScaleTheGuiFitTheScreenAndMergeMeshes()
    {
        Play.Level(Corridor);
        BillboardScript board = new GameObject("Board").AddComponent<BillboardScript>();
        WidescreenOffset offset = new GameObject("Offset").AddComponent<WidescreenOffset>();
        offset.XValueFor4X3 = -2;
        offset.XValueFor16x9 = 2;
        GUIScaleScript gui = new GameObject("GUI").AddComponent<GUIScaleScript>();
        GUIText label = new GameObject("Label").AddComponent<GUIText>();
        label.transform.parent = gui.transform;
        label.fontSize = 32;
        label.pixelOffset = new Vector2(128, 64);
        GameObject merged = new GameObject("Merged");
        merged.AddComponent<MeshFilter>();
        merged.AddComponent<MeshCollider>();
        MeshPart(merged.transform, new Vector3(0, 0, 0));
        MeshPart(merged.transform, new Vector3(4, 0, 0));
        merged.AddComponent<CombineMeshes>();
        GameObject shelf = new GameObject("Shelf");
        new GameObject("Board").transform.parent = shelf.transform;
        shelf.AddComponent<ApplyColliderScript>();

        Host.Frames(60);

        Near(Camera.main.transform.rotation * Vector3.forward, board.transform.rotation * Vector3.forward);
        // The 1280 by 720 screen is 16:9, so the 16x9 value 2 is applied.
        Assert.Equal(2f, offset.transform.localPosition.x, 3);
        // Both GUI values scale by 0.9375: 32 becomes 30, 128 becomes 120 and 64 becomes 60.
        Assert.Equal(30, label.fontSize);
        Assert.Equal(new Vector2(120, 60), label.pixelOffset);
        Bounds bounds = merged.GetComponent<MeshCollider>().sharedMesh.bounds;
        // Unit meshes at x 0 and x 4 merge into bounds from -0.5 to 4.5, giving centre 2 and size
        // 5 by 1 by 1.
        Assert.Equal(new Vector3(2, 0, 0), bounds.center);
        Assert.Equal(new Vector3(5, 1, 1), bounds.size);
        Assert.True(merged.activeSelf);
        // The collider goes on the child named Board, not on the shelf.
        Assert.Null(shelf.GetComponent<MeshCollider>());
        Assert.NotNull(shelf.transform.Find("Board").GetComponent<MeshCollider>());
    }

    // Without IsOutline a text gets one copy 5 pixels up and left as its shadow; with it, eight around it.
    [Fact]
    public void TextShadowsCopyTheTextOnceOrAsAnOutlineOfEightThatFollowIt()
    {
        Play.Fresh();
        // Assert.Equal on arrays compares order, so the copies must be found in this order.
        Vector2[] around = { new Vector2(5, -5), new Vector2(5, 0), new Vector2(5, 5), new Vector2(0, -5),
            new Vector2(0, 5), new Vector2(-5, -5), new Vector2(-5, 0), new Vector2(-5, 5) };
        foreach (bool outline in new[] { false, true })
        {
            GUIText text = new GameObject(outline ? "Outlined" : "Shadowed").AddComponent<GUIText>();
            text.gameObject.AddComponent<GUITextShadowScript>().IsOutline = outline;
            Host.Frame();
            // The text and colour change after the first frame, so the copies must take up later
            // changes.
            text.text = "Fire!";
            text.color = new Color(0.2f, 0.4f, 0.6f, 0.6f);
            Host.Frame();

            // Copies are found by name prefix. The two texts have different names, so first-pass
            // copies that remain are not counted in the second pass.
            GUIText[] copies = System.Array.FindAll(Object.FindObjectsOfType<GUIText>(), t => t != text && t.name.StartsWith(text.name));
            Assert.Equal(outline ? around : new[] { around[0] }, System.Array.ConvertAll(copies, t => t.pixelOffset));
            foreach (GUIText copy in copies)
            {
                Assert.Null(copy.GetComponent<GUITextShadowScript>());
                Assert.Equal("Fire!", copy.text);
                // The copies carry no shadow script, so they make no copies of their own. Their
                // colour is one minus each of the text's r, g and b (0.2, 0.4, 0.6 become 0.8,
                // 0.6, 0.4) at full alpha.
                Assert.True(copy.color == new Color(0.8f, 0.6f, 0.4f, 1));
            }
            Assert.Equal(0.5f, text.color.a, 3);
        }
    }

    // The mirror camera takes the main camera's pose reflected in the plane through the mirror, facing its up axis.
    [Fact]
    public void MirrorCameraTakesTheMainCamerasPoseReflectedInTheMirror()
    {
        Play.Level(Corridor);
        Transform main = Camera.main.transform;
        GameObject frame = new GameObject("MirrorFrame");
        GameObject mirror = new GameObject("Mirror");
        mirror.transform.parent = frame.transform;
        mirror.transform.position = new Vector3(0, 0, 20);
        // A 90-degree turn about x points the mirror's up axis along +z, so the mirror plane is z
        // = 20.
        mirror.transform.rotation = Quaternion.Euler(90, 0, 0);
        mirror.AddComponent<MeshRenderer>();
        mirror.AddComponent<MirrorReflectionScript>();
        GameObject view = new GameObject("MirrorCamera");
        view.transform.parent = frame.transform;
        view.AddComponent<Camera>();
        view.AddComponent<MirrorCameraScript>();

        Host.Frames(3);

        Vector3 flip = new Vector3(1, 1, -1);
        // Reflection in z = 20 maps z to 40 - z: scale by (1, 1, -1), then add 40 to z. For
        // example, z 3 becomes 37. Directions only have z negated.
        Near(Vector3.Scale(main.position, flip) + new Vector3(0, 0, 40), view.transform.position);
        Near(Vector3.Scale(main.rotation * Vector3.forward, flip), view.transform.rotation * Vector3.forward);
        Near(Vector3.Scale(main.rotation * Vector3.up, flip), view.transform.rotation * Vector3.up);
    }

    [Fact]
    public void ProgressIsStoredInPlayerPrefsAndResetWipesItAndReloadsTheScene()
    {
        Play.Level(Corridor);
        PlayerScript runner = Play.Runner;
        SaveData save = SaveData.Instance;
        // Each setter writes to PlayerPrefs at once, with no separate save call, so the stored
        // JSON already holds these values.
        save.SetCups(1, 2);
        save.SetTimes(1, 42.5f);
        save.SetGallery(0, true);
        save.MaxLevel = 2;
        save.LastLevelPlayed = 1;

        SaveData stored = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SaveData"));
        Assert.Equal(2, stored.GetCups(1));
        Assert.Equal(42.5f, stored.GetTimes(1));
        Assert.True(stored.GetGallery(0));
        Assert.Equal(2, stored.MaxLevel);
        Assert.Equal(1, stored.LastLevelPlayed);

        // Reset clears the data and reloads the active scene; two frames later the scene holds a
        // new runner.
        save.Reset();
        Host.Frames(2);

        Assert.Equal(0, SaveData.Instance.GetCups(1));
        Assert.False(SaveData.Instance.GetGallery(0));
        Assert.Equal(0, SaveData.Instance.MaxLevel);
        Assert.NotSame(runner, Play.Runner);
    }

    [Fact]
    public void SaveDataClampsCupsAndLevelsAndGrowsItsArraysForFarIndices()
    {
        Play.Fresh();
        SaveData save = SaveData.Instance;
        // Indices past the arrays read as 0, 0 and false, and writing index 12 must grow them.
        Assert.Equal(0, save.GetCups(7));
        Assert.Equal(0f, save.GetTimes(7));
        Assert.False(save.GetGallery(7));

        save.SetCups(9, 5);
        save.SetCups(8, -1);
        save.SetTimes(12, 3f);
        save.SetGallery(12, true);
        save.MaxLevel = 9;
        save.LastLevelPlayed = -4;

        SaveData stored = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SaveData"));
        // Cups are clamped to 0 to 3, MaxLevel to the last configured level, and LastLevelPlayed
        // to at least 0.
        Assert.Equal(3, stored.GetCups(9));
        Assert.Equal(0, stored.GetCups(8));
        Assert.Equal(3f, stored.GetTimes(12));
        Assert.True(stored.GetGallery(12));
        Assert.Equal(GameConfiguration.Current.Levels.Length - 1, stored.MaxLevel);
        Assert.Equal(0, stored.LastLevelPlayed);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Vectors match when their difference is under 0.001 long, and a failure message shows
        // both.
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " expected, got " + actual);
    }

    // A PathScript over one floor of the given world box.
    static void Path(Vector3 position, Vector3 size)
    {
        GameObject floor = new GameObject("Floor");
        floor.AddComponent<MeshRenderer>();
        floor.transform.position = position;
        floor.transform.localScale = size;
        floor.transform.parent = new GameObject("Path").transform;
        // Setting parent keeps the floor's world pose. PathScript is added last, so the floor
        // already exists when the script runs.
        floor.transform.parent.gameObject.AddComponent<PathScript>();
    }

    static void Click()
    {
        // A click takes two frames: button down, then button up.
        Host.HoldMouseButton(0, true);
        Host.Frame();
        Host.HoldMouseButton(0, false);
        Host.Frame();
    }

    // The texture on the body of the model shown.
    static string Skin(CharacterUtility character)
    {
        // This reads the first MeshRenderer under the Animator of the model shown.
        return character.Animator.GetComponentInChildren<MeshRenderer>().material.mainTexture.name;
    }

    // A character as the example's scenes make one: boy and girl models with the renderers CharacterUtility looks for.
    static T Character<T>() where T : CharacterUtility
    {
        GameObject body = new GameObject("Character");
        foreach (string path in new[] { "boy_anim/geo_grp/boy_geo", "girl_anim/geo_grp/girl_geo", "girl_anim/skeleton/root_jnt/back_jnt/torso_jnt/neck_jnt/head_jnt/hair_geo" })
        {
            Transform parent = body.transform;
            foreach (string part in path.Split('/'))
            {
                // Parts made for an earlier path are found and reused, so girl_anim is made once.
                // Each _anim part gets an Animator, and each path's last part gets a MeshRenderer.
                Transform child = parent.Find(part);
                if (child == null)
                {
                    child = new GameObject(part).transform;
                    child.parent = parent;
                    if (part.EndsWith("_anim"))
                    {
                        child.gameObject.AddComponent<Animator>();
                    }
                }
                parent = child;
            }
            parent.gameObject.AddComponent<MeshRenderer>();
        }
        // T is added last, once every renderer exists.
        return body.AddComponent<T>();
    }

    static GameObject Box(string name, Vector3 position, float yaw, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Center and size are in the box's own space, so the yaw turns the collider with the
        // object.
        box.center = center;
        box.size = size;
        return go;
    }

    static void MeshPart(Transform parent, Vector3 position)
    {
        GameObject part = new GameObject("Part");
        part.transform.parent = parent;
        part.transform.position = position;
        // An empty mesh whose bounds are a unit cube at its origin, so the part's position alone
        // decides where the merged bounds fall.
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
    }
}

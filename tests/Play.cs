// Test helpers: a fresh world, a level scene built from an inline map by the example's code, keys held for frames.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// Empty saves, no objects or scenes, no tutorial done, the default skin.
    /// </summary>
    public static void Fresh()
    {
        // SaveData's reset reloads the active scene, so one must be there.
        Host.Reset();
        Host.RegisterScene("Empty", () => { });
        SceneManager.LoadScene(0);
        Host.Frame();
        SaveData.Instance.Reset();
        Host.Reset();
        TutorialScript.CompletedTutorials.Clear();
        TutorialScript.CurrentTutorialScript = null;
        ControlScheme.PressedUp = false;
        ControlScheme.PressedDown = false;
        GUIScript.CharacterID = 0;
        GUIScript.currentHint = string.Empty;
    }

    /// <summary>
    /// Level 0's scene built from the map, loaded the game's way, its first frames run.
    /// </summary>
    public static void Level(string map, int variation = 0)
    {
        Fresh();
        Host.RegisterScene("Level1", () => Scenes.BuildLevel(map, variation));
        VariationScript.SetLevel(0);
        Host.Frames(2);
    }

    /// <summary>
    /// A level whose clock runs: the first key is pressed.
    /// </summary>
    public static void Started(string map)
    {
        Level(map);
        Keys(1, KeyCode.Return);
        Keys(1);
    }

    public static void Keys(int frames, params KeyCode[] keys)
    {
        Host.HoldKeys(keys);
        Host.Frames(frames);
        Host.HoldKeys();
    }

    /// <summary>
    /// A key pressed for one frame, then the given frames with no key.
    /// </summary>
    public static void Press(KeyCode key, int framesAfter)
    {
        Keys(1, key);
        Keys(framesAfter);
    }

    public static PlayerScript Runner
    {
        get { return PlayerScript.Current; }
    }

    /// <summary>
    /// What the game printed (Debug lines, analytics hits) while act ran.
    /// </summary>
    public static string Printed(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}

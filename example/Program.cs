// The host's part, in place of Unity's player: loads a level, feeds it keys from standard input and prints what happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Counts every Step, including the one before input; PrintStatus shows it.
    /// </summary>
    static int frame;
    /// <summary>
    /// Holds the last text printed for each Text component. A component not yet seen counts as
    /// empty, so a new empty text prints nothing.
    /// </summary>
    static Dictionary<Text, string> texts = new Dictionary<Text, string>();

    /// <summary>
    /// Argument: the level number (default: the last level played). Each input line is
    /// "N [KeyName ...] [touch:finger:phase:x:y ...] [tilt:x]": those keys are held for N frames,
    /// the touches and the tilt come in the first of them; then one status line is printed.
    /// Lines starting with # are comments.
    /// </summary>
    public static void Main(string[] args)
    {
        // Invariant culture makes float.TryParse read "0.5" the same on any machine, and makes the
        // status figures print with a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Scenes are registered before SetLevel, because SetLevel loads one of them.
        Scenes.RegisterAll();
        VariationScript.SetLevel(args.Length > 0 ? int.Parse(args[0]) : SaveData.Instance.LastLevelPlayed);
        // One frame runs before any input is read, so the level starts up and its first texts
        // print.
        Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps
            // between repeated spaces.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            if (!Play(words))
            {
                Console.WriteLine("not understood: " + line);
            }
        }

        // Runs once input ends, and prints "{}" if nothing was ever saved.
        Console.WriteLine("SaveData " + PlayerPrefs.GetString("SaveData", "{}"));
    }

    static bool Play(string[] words)
    {
        int count;
        float tilt = 0;
        List<KeyCode> keys = new List<KeyCode>();
        List<(int, TouchPhase, Vector2)> touches = new List<(int, TouchPhase, Vector2)>();
        // A count of 0 steps no frames, but still hands over the keys and prints a status line.
        if (!int.TryParse(words[0], out count))
        {
            return false;
        }
        for (int i = 1; i < words.Length; i++)
        {
            // For example, "touch:0:Began:100:200" splits into five parts and "tilt:0.5" into two.
            string[] parts = words[i].Split(':');
            KeyCode key;
            TouchPhase phase;
            int finger;
            float x, y;
            // A later tilt word overrides an earlier one. A tilt word whose number fails to parse
            // matches no branch below, so the line is rejected.
            if (parts[0] == "tilt" && parts.Length == 2 && float.TryParse(parts[1], out tilt))
            {
                continue;
            }
            if (parts[0] == "touch" && parts.Length == 5 && int.TryParse(parts[1], out finger)
                && Enum.TryParse(parts[2], out phase) && float.TryParse(parts[3], out x) && float.TryParse(parts[4], out y))
            {
                touches.Add((finger, phase, new Vector2(x, y)));
            }
            else if (parts.Length == 1 && Enum.TryParse(parts[0], out key))
            {
                keys.Add(key);
            }
            else
            {
                // One bad word rejects the whole line before anything is held or stepped, so the
                // line has no effect.
                return false;
            }
        }

        Host.HoldKeys(keys.ToArray());
        foreach ((int finger, TouchPhase phase, Vector2 position) in touches)
        {
            Host.AddTouch(finger, phase, position);
        }
        Host.SetTilt(tilt);
        for (int i = 0; i < count; i++)
        {
            Step();
            // The tilt goes back to 0 after each step, so only the first frame of the batch sees
            // the given tilt.
            Host.SetTilt(0);
        }
        PrintStatus();
        return true;
    }

    /// <summary>
    /// One frame, then the UI texts that changed in it.
    /// </summary>
    static void Step()
    {
        Host.Frame();
        frame++;
        // Every Text in the scene is checked each frame, so a change made in any frame of a batch
        // gets printed.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            string old;
            if ((texts.TryGetValue(text, out old) ? old : "") != text.text)
            {
                texts[text] = text.text;
                // Trailing newlines are dropped and inner ones become " / ", so "Ready\nGo\n"
                // prints "text: Ready / Go".
                Console.WriteLine("text: " + text.text.TrimEnd('\n').Replace("\n", " / "));
            }
        }
    }

    static void PrintStatus()
    {
        string status = "frame " + frame + " | " + SceneManager.GetActiveScene().name;
        PlayerScript runner = PlayerScript.Current;
        // Scenes without a runner or a game, such as the slideshow, show only the frame and the
        // scene name.
        if (runner != null && GameScript.Current != null)
        {
            GameScript game = GameScript.Current;
            Vector3 at = runner.transform.position;
            // The heading is rounded before the modulo, so 359.7 degrees prints as 0 rather than
            // 360.
            status += string.Format(" | x {0:0.0} z {1:0.0} | heading {2:0} | speed {3:0.00} | crouching {4} | stopped {5}"
                + " | health {6:0.00} | time {7:0.0} | family {8} | penalties {9} | hint \"{10}\" | {11} | finished {12}",
                at.x, at.z, Mathf.Round(runner.transform.eulerAngles.y) % 360, runner.currentSpeed, runner.isCrouching,
                runner.isStopped, runner.Health, game.timeSpent, game.familyRescued, game.penaltiesCollected,
                GUIScript.currentHint, GUIScript.Current.GameState, game.isFinished);
        }
        Console.WriteLine(status);
    }
}

/*
 * Tracks per-level gameplay counters and reports level and page events through Analytics.gua.
 * StartedLevel sends a start event, zeroes the counters and records the level id. Other code
 * increments the counters during play. FinishedLevel sends the time, the counters and the optional
 * cup and alarm values, then resets the id to -1, so a second finish call sends nothing until the
 * next start.
 */
using UnityEngine;

public static class AnalyticsTracker
{
    public static int LevelID = -1;
    public enum GameStatus
    {
        Won,
        Lost,
        Quit
    }

    public static int CatChases = 0;
    public static int Penalties = 0;
    public static int Alerted = 0;

    private static string _category;
    private static string _action;
    private static string _label;
    private static int? _value;

    /// <summary>
    /// Throws a UnityException when Analytics.gua is null, so every public method fails this way on
    /// a level without the analytics object.
    /// </summary>
    static void SendEventHit(string category, string action, string label = null, int? value = null)
    {
        if (Analytics.gua == null)
            throw new UnityException("No Analytics prefab on this level, drag from the resources folder");
        Analytics.gua.sendEventHit(category, action, label, value);        
    }

    public static void StartedLevel(int id)
    {
        SendEventHit("Level Info", string.Format("Level {0} started", id));

        CatChases = 0;
        Penalties = 0;
        Alerted = 0;

        LevelID = id;
    }

    public static void FinishedLevel(float time, GameStatus status, bool? alarmTriggered = null, int cups = 0)
    {
        if(LevelID == -1) return;

        string lab = status.ToString();

        // Time is rounded up to whole seconds, so 12.1 is sent as 13, and the status name labels
        // every event from this call.
        SendEventHit("Level Info", "Level " + LevelID + " time", lab, Mathf.CeilToInt(time));
        if (cups > 0)
        {
            SendEventHit("Level Info", "Level " + LevelID + " cups", lab, cups);
        }
        if (Penalties > -1)
        {
            SendEventHit("Level Info", "Level " + LevelID + " penalties", lab, Penalties);
        }
        if (Alerted > -1)
        {
            SendEventHit("Level Info", "Level " + LevelID + " alerted", lab, Alerted);
        }
        if (CatChases > -1)
        {
            SendEventHit("Level Info", "Level " + LevelID + " cat chases", lab, CatChases);
        }
        if (alarmTriggered != null)
        {
            // The flag is sent only when given, as 1 for true and 0 for false.
            SendEventHit("Level Info", "Level " + LevelID + " alarm triggered", lab, (bool) alarmTriggered ? 1 : 0);
        }
        LevelID = -1;
    }

    public static void EnteredGallery(int id)
    {
        SendEventHit("Other Info", string.Format("Gallery {0} entered", id));        
    }

    public static void EnteredInfoPage()
    {
        SendEventHit("Other Info", "Info page entered");
    }

}

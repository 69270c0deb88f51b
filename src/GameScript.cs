using UnityEngine;

/// <summary>
/// One per level scene: waits for the first key or touch, then runs the level's clock until the
/// runner finishes or dies, and reports the start and the end once each.
/// </summary>
public class GameScript : MonoBehaviour
{
    public static GameScript Current;

    public ControlScheme ControlScheme;

    public bool isStarted;
    public bool isGameRunning;
    public bool isFinished;
    public bool isPaused;

    public float timeSpent;
    public int penaltiesCollected;
    public int familyRescued;
    public float CheckTime;

    public FlameUtility FlameUtility = new FlameUtility();

    bool reportedEnd;

    public static ControlScheme GetControlScheme
    {
        get { return Current.ControlScheme; }
    }

    void Awake()
    {
        Current = this;
    }

    void Update()
    {
        if (!isStarted)
        {
            if (Input.anyKeyDown || Input.touchCount > 0)
            {
                isStarted = true;
                isGameRunning = true;
                AnalyticsTracker.StartedLevel(LevelObject.CurrentLevel);
            }
            return;
        }

        if (PlayerScript.Current.isDead)
        {
            isGameRunning = false;
        }

        if (isGameRunning && !isFinished)
        {
            timeSpent += Time.deltaTime;
        }

        if (!reportedEnd && (isFinished || !isGameRunning))
        {
            reportedEnd = true;
            AnalyticsTracker.FinishedLevel(timeSpent,
                isFinished ? AnalyticsTracker.GameStatus.Won : AnalyticsTracker.GameStatus.Lost,
                PlayerScript.Current.alreadyTriggeredAlarm,
                SaveData.Instance.GetCups(LevelObject.CurrentLevel));
        }
    }

    /// <summary>
    /// A bonus (positive seconds) takes time off the score time; a penalty (negative) adds to it.
    /// </summary>
    public void AdjustTime(float seconds)
    {
        timeSpent -= seconds;
    }
}

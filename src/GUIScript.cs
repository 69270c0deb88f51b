using UnityEngine;

/// <summary>
/// The level's HUD state: the hint, the chosen skin, game over, and the fade after the exit.
/// Once the level is over, the next key or touch goes on.
/// </summary>
public class GUIScript : MonoBehaviour
{
    public enum GameStates
    {
        Playing,
        GameOver
    }

    public static GUIScript Current;
    public static int CharacterID;
    public static string currentHint = string.Empty;

    public GameStates GameState = GameStates.Playing;
    public float fadeOutTime;

    void Awake()
    {
        Current = this;
    }

    void Update()
    {
        if (fadeOutTime > 0)
        {
            fadeOutTime = Mathf.Max(0, fadeOutTime - Time.deltaTime);
            return;
        }

        bool pressed = Input.anyKeyDown;
        foreach (Touch touch in Input.touches)
        {
            pressed |= touch.phase == TouchPhase.Began;
        }

        if (!pressed)
        {
            return;
        }

        if (GameState == GameStates.GameOver)
        {
            VariationScript.SetLevel(LevelObject.CurrentLevel);
        }
        else if (GameScript.Current.isFinished)
        {
            VariationScript.NextLevel();
        }
    }
}

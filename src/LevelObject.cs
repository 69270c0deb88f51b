using UnityEngine;

/// <summary>
/// Stores a single level.
/// </summary>
public class LevelObject : ScriptableObject
{
    /// <summary>
    /// Static index into GameConfiguration.Current.Levels; it must stay within that array or
    /// Instance throws.
    /// </summary>
    public static int CurrentLevel;

    [Header("Description Data")]
    public string Title;

    public string StartText;

    [TextArea]
    public string Description;

    public Sprite Image;
    public AudioClip Music;

    /// <summary>
    /// Star thresholds for the level result.
    /// </summary>
    public float ThreeStars;
    public float TwoStars;

    [Header("Game Data")]
    [Scene]
    public string Scene;

    /// <summary>
    /// A value of 1 makes the slideshow use its second image set and captions.
    /// </summary>
    public int VariationIndex;

    public bool isSpecial;

    /// <summary>
    /// Returns the current level set by a static index so that the loading screens knows which level to load.
    /// </summary>
    public static LevelObject Instance
    {
        get
        {
            return GameConfiguration.Current.Levels[CurrentLevel];
        }
    }
}

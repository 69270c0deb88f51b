/*
 * A ScriptableObject that gathers the levels, standing and crouching camera settings, character
 * textures, sound effects and music in one asset, and exposes the active asset through a lazily
 * filled static property. On first use, Current loads every GameConfiguration under the
 * _gameConfigurations resources folder and keeps the one flagged CurrentGameScript.
 * LevelObject.Instance indexes that asset's Levels, and MusicGame reads the current level's music
 * back through the same path.
 */
using UnityEngine;

/// <summary>
/// The in game database SO that servers as the single point for game assets.
/// </summary>
public class GameConfiguration : ScriptableObject
{
    /// <summary>
    /// Cached active configuration. It stays null until Current finds a flagged asset, so the
    /// resource load repeats on every access while no asset is flagged.
    /// </summary>
    private static GameConfiguration _current = null;

    /// <summary>
    /// Marks the asset Current should return. If several are flagged, the last one in load order
    /// wins, because the loop keeps overwriting.
    /// </summary>
    public bool CurrentGameScript = false;

    [Header("Levels")]
    public LevelObject[] Levels;
    
    public CameraSettings StandingCameraSettings;
    public CameraSettings CrouchingCameraSettings;

    [Header("Character textures")]
    public Texture[] BoyTextures;
    public Texture[] GirlTextures;

    [Header("SFX")]
    public AudioClip[] AudioAlarm;
    public AudioClip[] AudioCollect;
    public AudioClip[] AudioCoughs;
    public AudioClip[] AudioFails;
    public AudioClip AudioFire;
    public AudioClip[] AudioFireWarning;
    public AudioClip[] AudioGrunts;
    public AudioClip[] AudioImpacts;
    public AudioClip[] AudioJump;
    public AudioClip[] AudioMeows;

    [Header("Music")]
    public AudioClip MusicEnd;
    public AudioClip MusicGameOver;
    public AudioClip MusicMenu;

    public static GameConfiguration Current
    {
        get
        {
            if (_current == null)
            {
                // Grab the giant datbase.
                GameConfiguration[] myConfigs = Resources.LoadAll<GameConfiguration>("_gameConfigurations");

                foreach(GameConfiguration config in myConfigs)
				{
                    // if we find a script that is to be used then we grab it.
                    if (config.CurrentGameScript)
                    {
                        _current = config;
                    }
                }
            }
            return _current;
        }
    }

    public int NumOfTextures
    {
        get
        {
            // Combined count of both texture arrays. For example, 4 boy and 3 girl textures give
            // 7, which SitterScript uses as the exclusive upper bound of its random index.
            return BoyTextures.Length + GirlTextures.Length;
        }
    }

    public AudioClip MusicGame
    {
        get
        {
            // Resolves through LevelObject.Instance, which goes back through Current and indexes
            // Levels with the static CurrentLevel.
            return LevelObject.Instance.Music;
        }
    }

    [Header("Camera settings")]
    public float CameraLerpFactor = 0.075f;
}

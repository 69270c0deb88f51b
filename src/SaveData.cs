/*
 * Keeps player progress as one JSON string under the PlayerPrefs key "SaveData", loaded lazily
 * into a static instance on first access. Every setter writes the whole object back at once, and
 * the per-level arrays grow on demand, so reading an unset index gives its default value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Null until the first access; Reset clears it so that the next access reloads from storage.
    /// </summary>
    static SaveData _instance;

    [SerializeField]
    bool _firstPlay;
    [SerializeField]
    int _maxLevel;
    [SerializeField]
    int _lastLevelPlayed;
    [SerializeField]
    int[] _cups = new int[0];
    [SerializeField]
    float[] _times = new float[0];
    [SerializeField]
    bool[] _galleries = new bool[0];

    public static SaveData Instance
    {
        get
        {
            if (_instance == null)
            {
                // With nothing stored, the "{}" fallback leaves every field at its initial value:
                // false, 0 or an empty array.
                _instance = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SaveData", "{}"));
            }
            return _instance;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString("SaveData", JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, not only SaveData, then reloads the active scene.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        _instance = null;
    }

    public bool FirstPlay
    {
        get
        {
            return _firstPlay;
        }
        set
        {
            _firstPlay = value;
            Save();
        }
    }

    public int MaxLevel
    {
        get
        {
            return _maxLevel;
        }
        set
        {
            // Clamped to a valid level index: with 10 levels, 12 becomes 9.
            _maxLevel = Mathf.Clamp(value, 0, GameConfiguration.Current.Levels.Length - 1);
            Save();
        }
    }

    public int LastLevelPlayed
    {
        get
        {
            return _lastLevelPlayed;
        }
        set
        {
            _lastLevelPlayed = Mathf.Clamp(value, 0, GameConfiguration.Current.Levels.Length - 1);
            Save();
        }
    }

    /// <summary>
    /// Reading past the end grows the array without saving it, and new slots read as 0; a negative
    /// index throws.
    /// </summary>
    public int GetCups(int index)
    {
        if (index >= _cups.Length)
        {
            System.Array.Resize(ref _cups, index + 1);
        }
        return _cups[index];
    }

    public void SetCups(int index, int value)
    {
        // Cups are limited to 0..3, so 5 is stored as 3.
        value = Mathf.Clamp(value, 0, 3);
        if (index >= _cups.Length)
        {
            System.Array.Resize(ref _cups, index + 1);
        }
        _cups[index] = value;
        Save();
    }

    public float GetTimes(int index)
    {
        if (index >= _times.Length)
        {
            System.Array.Resize(ref _times, index + 1);
        }
        return _times[index];
    }

    /// <summary>
    /// Times are stored unclamped; unset levels read as 0.
    /// </summary>
    public void SetTimes(int index, float value)
    {
        if (index >= _times.Length)
        {
            System.Array.Resize(ref _times, index + 1);
        }
        _times[index] = value;
        Save();
    }

    /// <summary>
    /// Unset galleries read as false.
    /// </summary>
    public bool GetGallery(int index)
    {
        if (index >= _galleries.Length)
        {
            System.Array.Resize(ref _galleries, index + 1);
        }
        return _galleries[index];
    }

    public void SetGallery(int index, bool value)
    {
        if (index >= _galleries.Length)
        {
            System.Array.Resize(ref _galleries, index + 1);
        }
        _galleries[index] = value;
        Save();
    }
}

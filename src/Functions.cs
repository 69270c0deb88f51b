using UnityEngine;

public static class Functions
{
    /// <summary>
    /// Screen height the GUI was laid out for.
    /// </summary>
    const float LayoutHeight = 768f;

    static AudioSource audioSource;

    /// <summary>
    /// Plays one clip of the array, picked at random, on one shared source; with waitForPrevious
    /// nothing starts while the last clip still plays.
    /// </summary>
    public static void PlayRandomSound(AudioClip[] clips, bool waitForPrevious)
    {
        if (audioSource == null)
        {
            audioSource = new GameObject("Sounds").AddComponent<AudioSource>();
        }

        if (waitForPrevious && audioSource.isPlaying)
        {
            return;
        }

        audioSource.clip = clips[Random.Range(0, clips.Length)];
        audioSource.Play();
    }

    /// <summary>
    /// Turns about the vertical axis toward target by amount of the remaining angle (1 turns at
    /// once); closer than minDistance it does not turn.
    /// </summary>
    public static void TurnTowards(Transform transform, Vector3 target, float amount, float minDistance = 0)
    {
        Vector3 direction = target - transform.position;
        direction.y = 0;

        if (direction.magnitude < minDistance)
        {
            return;
        }

        float angle = Mathf.DeltaAngle(transform.eulerAngles.y, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
        Vector3 euler = transform.eulerAngles;
        euler.y += angle * amount;
        transform.eulerAngles = euler;
    }

    public static float roundTo(float n, float nearest)
    {
        return Mathf.Round(n / nearest) * nearest;
    }

    public static int keyAxis(KeyCode negative, KeyCode positive)
    {
        return (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0);
    }

    public static int keyHitAxis(KeyCode negative, KeyCode positive)
    {
        return (Input.GetKeyDown(positive) ? 1 : 0) - (Input.GetKeyDown(negative) ? 1 : 0);
    }

    public static float Scale
    {
        get { return Screen.height / LayoutHeight; }
    }

    public static Rect ScaleRect(Rect rect, float scale)
    {
        return new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
    }
}

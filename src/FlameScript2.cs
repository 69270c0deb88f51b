/*
 * Sets up one flame object and thins out crowded fire. On Start it randomises where its audio
 * begins. While the game is running, it counts flames already registered in
 * FlameUtility.NonPrunedFlamePositions on the eight neighbouring 3-unit grid positions in x and z.
 * With more than two neighbours it Kills itself; otherwise it registers its own position. Children
 * then get fade-in components, or lose their projectors when noProjectors is positive. Kill
 * removes the damage component and child effects, and ToggleFX switches child emission and lights,
 * skipping calls that repeat the last setting.
 */
using UnityEngine;

public class FlameScript2 : MonoBehaviour
{
    public bool hasSpread { get; set; }

	public int noProjectors;

    void Start ()
    {
        AudioSource data = GetComponent<AudioSource>();
        if (data != null)
        {
            // Starting at a random point in the clip keeps flames started together from playing in
            // unison.
            data.time = Random.Range(0, data.clip.length);
        }
        gameObject.layer = 2;

        // Flames created while the game isn't running skip both pruning and child setup.
        if (!GameScript.Current.isGameRunning)
        {
            return;
        }

        var neighbourNum = 0;

        for (var x = -1; x < 2; x++)
        {
            for (var y = -1; y < 2; y++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }

                var pos = transform.position;

                // e.g. a flame at x 6, z 9 checks x in 3, 6, 9 and z in 6, 9, 12, but not its own
                // position.
                pos.x += x * 3;
                pos.z += y * 3;

                if (GameScript.Current.FlameUtility.NonPrunedFlamePositions.Get(pos))
                {
                    neighbourNum++;
                }
            }
        }

        // A pruned flame is never registered, so it doesn't count against flames placed later.
        if (neighbourNum > 2)
        {
            Kill();
        }
        else
        {
            GameScript.Current.FlameUtility.NonPrunedFlamePositions.Set(transform.position);
        }

        foreach (Transform transform in this.transform)
        {
            // With noProjectors set, Projector children are destroyed. Otherwise every child,
            // projector or not, gets ProjectorFadeIn.
            if (this.noProjectors > 0)
            {
                if (transform.gameObject.GetComponent<Projector>() != null)
                {
                    Destroy(transform.gameObject);
                    continue;
                }
            }
            else
            {
                transform.gameObject.AddComponent<ProjectorFadeIn>();
            }

            if (transform.gameObject.GetComponent<ParticleSystem>() != null)
            {
                transform.gameObject.AddComponent<ParticleFadeIn>();
            }
        }
    }

    public void Kill()
    {
        hasSpread = true;
        Destroy(gameObject.GetComponent<DamageScript>());

        // Projector children stay. Particle children stop emitting and are destroyed after 3
        // seconds so live particles can finish. All other children are destroyed at once.
        foreach (Transform transform in this.transform)
        {
            if (transform.GetComponent<Projector>() != null)
            {
                continue;
            }

            if (transform.GetComponent<ParticleSystem>() != null)
            {
                transform.GetComponent<ParticleSystem>().Stop();
                Destroy(transform.gameObject, 3);
                continue;
            }

            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Null until the first ToggleFX, so that first call always applies.
    /// </summary>
    private bool? fxenabled = null;

    public void ToggleFX(bool enabled, bool lightEnabled)
    {
        // The cache tracks enabled alone, so lightEnabled is applied only when enabled changes.
        if (enabled == fxenabled)
        {
            return;
        }

        fxenabled = enabled;

        SetFX(enabled, lightEnabled, gameObject);
    }

    private static void SetFX(bool enabled, bool lightEnabled, GameObject gameObject)
    {
        foreach (Transform t in gameObject.transform)
        {
            // Every direct child is reactivated whatever the flags; only lights and emission
            // follow them.
            t.gameObject.SetActive(true);

            if (t.gameObject.GetComponent<Light>() != null)
            {
                t.gameObject.GetComponent<Light>().enabled = lightEnabled;
            }

            if (t.gameObject.GetComponent<ParticleEmitter>() != null
                && t.gameObject.GetComponent<ParticleEmitter>().enabled != enabled)
            {
                t.gameObject.GetComponent<ParticleEmitter>().enabled = enabled;
            }

            if (t.gameObject.GetComponent<ParticleSystem>() != null
                && t.gameObject.GetComponent<ParticleSystem>().enableEmission != enabled)
            {
                t.gameObject.GetComponent<ParticleSystem>().enableEmission = enabled;
            }
        }
    }
}

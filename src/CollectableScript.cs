/*
 * Penalty pickup. When the player comes within 1.5 units, it stops the player, plays a fail sound,
 * takes 10 seconds off the timer, increments the penalty counters, emits the penalty particles and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectableScript : MonoBehaviour
{
    private bool Collected;
    public List<GameObject> ParticleSystems = new List<GameObject>();
    // Use this for initialization
    void Start ()
    {
        // Children are hidden and detached, so they stay in the scene after this object is
        // destroyed; nothing here reactivates them.
        foreach (Transform child in transform)
        {
            ParticleSystems.Add(child.gameObject);
            child.gameObject.SetActive(false);
        }

        foreach (var particleSystem in ParticleSystems)
        {
            particleSystem.transform.parent = null;
        }
    }

    void FixedUpdate()
    {
        if (!Collected)
        {
            if ((transform.position - PlayerScript.Current.transform.position).magnitude < 1.5f)
            {
                // The flag stops the penalty from applying twice before Destroy takes effect.
                Collected = true;
                PlayerScript.Current.currentSpeed = 0.0f;
                Functions.PlayRandomSound(GameConfiguration.Current.AudioFails, false);
                GameScript.Current.AdjustTime(-10.0f);
                GameScript.Current.penaltiesCollected++;
                PlayerScript.Current.Collected++;               
                CameraScript.Current.TimePenalty.Emit(1);
                CameraScript.Current.NegativeTen.Emit(10);
                AnalyticsTracker.Penalties++;

                Destroy(gameObject);
            }
        }
    }
}

/*
 * An invisible zone that, when the player's position enters its renderer bounds, activates one
 * object tree and deactivates another. The static TurnOn and TurnOff walk every child and toggle
 * trigger and smoke scripts, rigidbody kinematic state, renderers, lights, particle emitters,
 * particle emission and damage scripts. Both also reset GameScript.Current.CheckTime. Start turns
 * both targets off, and Update fires only on the frame the player crosses in, not while they stay
 * inside.
 */
using UnityEngine;
using System.Linq;

public class TriggerScript : MonoBehaviour
{
    public GameObject turnOn;
    public GameObject turnOff;

    /// <summary>
    /// Edge latch: true while the player is inside, so leaving and re-entering fires the switch
    /// again.
    /// </summary>
    public bool inZone = false;

    #region MinMaxBounds

    float MinX;
    float MinY;
    float MinZ;

    float MaxX;
    float MaxY;
    float MaxZ;

    #endregion


    void Start()
    {
        // Both targets start off, so the turnOn tree stays hidden until the player first enters.
        TurnOff(turnOn);
        TurnOff(turnOff);
        // Transparent black hides the zone only if its shader uses alpha.
        GetComponent<Renderer>().material.color = new Color32(0, 0, 0, 0);

        gameObject.layer = 2; // Ignore Raycast layer.
    }

    void Update()
    {
        // Bounds are read every frame, so a moving zone is tracked. Only the player's pivot point
        // is tested.
        if (GetComponent<Renderer>().bounds.Contains(PlayerScript.Current.transform.position))
        {
            if (!inZone)
            {
                TurnOn(turnOn);
                TurnOff(turnOff);
            }
            inZone = true;
        }
        else
        {
            inZone = false;
        }
    }

    #region Functions
    #region On & Off
    public static void TurnOn(GameObject target)
    {
        if (target == null)
        {
            return;
        }

		// Parents are activated before their children. TurnOff never calls SetActive; it disables
		// components instead.
		target.SetActive(true);

        if (target.transform.childCount > 0)
        {
            foreach (Transform transform in target.transform)
            {
                TurnOn(transform.gameObject);
            }
        }

        // Turning on a subtree also enables any TriggerScript inside it, so nested zones become
        // live only when the outer zone fires.
        TriggerScript[] triggerScripts = target.GetComponents<TriggerScript>();

        foreach (TriggerScript script in triggerScripts)
        {
            script.enabled = true;
        }

        SmokeScript smokeScript = target.GetComponent<SmokeScript>();
        if (smokeScript != null)
        {
            smokeScript.enabled = true;
        }

        if (target.GetComponent<Rigidbody>())
        {
            // Making the body non-kinematic lets physics move it again; TurnOff makes it
            // kinematic.
            target.GetComponent<Rigidbody>().isKinematic = false;
        }

        if (target.GetComponent<Renderer>())
        {
            target.GetComponent<Renderer>().enabled = true;
        }

        if (target.GetComponent<Light>())
        {
            target.GetComponent<Light>().enabled = true;
        }

        if (target.GetComponent<ParticleEmitter>())
        {
            target.GetComponent<ParticleEmitter>().enabled = true;
        }

        // Only systems whose emission is off are restarted, so an already emitting system is left
        // as is. Clear(true) also clears child systems, then Stop and Play restart emission from
        // the beginning.
        if (target.GetComponent<ParticleSystem>() && !target.GetComponent<ParticleSystem>().enableEmission)
        {
            FixParticleSystem(target.GetComponent<ParticleSystem>());

            target.GetComponent<ParticleSystem>().Clear(true);
            target.GetComponent<ParticleSystem>().enableEmission = true;

            target.GetComponent<ParticleSystem>().Stop();
            target.GetComponent<ParticleSystem>().Play();
        }

        DamageScript damageScript = target.GetComponent<DamageScript>();

        if (damageScript)
        {
            damageScript.enabled = true;
        }

        // Every call resets this, recursion included. For example, a target with two children
        // resets it three times.
        GameScript.Current.CheckTime = 0;
    }

    public static void TurnOff(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        // Children are turned off before the target itself, the reverse of TurnOn's order.
        if (target.transform.childCount > 0)
        {
            foreach (Transform transform in target.transform)
            {
                TurnOff(transform.gameObject);
            }
        }

        TriggerScript[] triggerScripts = target.GetComponents<TriggerScript>();

        foreach (TriggerScript script in triggerScripts)
        {
            script.enabled = false;
        }

        SmokeScript smokeScript = target.GetComponent<SmokeScript>();
        if (smokeScript != null)
        {
            smokeScript.enabled = false;
        }

        if (target.GetComponent<Rigidbody>())
        {
            target.GetComponent<Rigidbody>().isKinematic = true;
        }

        if (target.GetComponent<Renderer>())
        {
            target.GetComponent<Renderer>().enabled = false;
        }

        if (target.GetComponent<Light>())
        {
            target.GetComponent<Light>().enabled = false;
        }

        if (target.GetComponent<ParticleEmitter>())
        {
            target.GetComponent<ParticleEmitter>().enabled = false;
        }

        // Unlike TurnOn, this runs for every particle system, emitting or not, and clears the live
        // particles.
        if (target.GetComponent<ParticleSystem>())
        {
            FixParticleSystem(target.GetComponent<ParticleSystem>());

            target.GetComponent<ParticleSystem>().enableEmission = false;
            target.GetComponent<ParticleSystem>().Clear();
        }

        DamageScript damageScript = target.GetComponent<DamageScript>();

        if (damageScript)
        {
            damageScript.enabled = false;
        }

        GameScript.Current.CheckTime = 0;
    }
    #endregion
    #region Particle System Fixes
    /// <summary>
    /// Adds and runs the adjustment component the first time only. Later calls find the component
    /// and skip, so Fix runs at most once per object.
    /// </summary>
    public static void FixParticleSystem(ParticleSystem particleSystem)
    {
        if (particleSystem.GetComponent<DynamicParticleAdjustmentScript>() == null)
        {
            DynamicParticleAdjustmentScript ScriptingInBed = particleSystem.gameObject.AddComponent<DynamicParticleAdjustmentScript>();
            ScriptingInBed.Fix();
        }
    }
    #endregion
    #endregion
}

/*
 * Zone trigger that switches groups of objects when the player enters. Init turns off both turnOn
 * and turnOff targets, hides its own renderer and moves to layer 2. Each Update tests whether the
 * player's position lies inside its renderer bounds and, on the entry frame only, turns turnOn
 * targets on and turnOff targets off. TurnOn and TurnOff recurse through children, toggling
 * activity, rendering, lights, projectors, particles, physics and related scripts, and reset
 * GameScript.Current.CheckTime to zero.
 */
using System;
using UnityEngine;

public class TriggerScriptSimple : MonoBehaviour
{
	public bool inZone { get; set; }

	private void init()
	{
		foreach (GameObject go in this.turnOn)
		{
			TriggerScriptSimple.TurnOff(go);
		}
		foreach (GameObject go2 in this.turnOff)
		{
			TriggerScriptSimple.TurnOff(go2);
		}
		// Fully transparent black hides the volume, while the renderer's bounds still define the
		// zone.
		base.GetComponent<Renderer>().material.color = new Color32(0, 0, 0, 0);
		base.gameObject.layer = 2;
	}

	/// <summary>
	/// initialiseFirst chooses whether init runs in Awake or in Start, so that it comes before or
	/// after other objects' Awake calls. Exactly one of the two runs it.
	/// </summary>
	private void Awake()
	{
		if (this.initialiseFirst)
		{
			this.init();
		}
	}

	private void Start()
	{
		if (!this.initialiseFirst)
		{
			this.init();
		}
	}

	private void Update()
	{
		// Entry is edge-triggered. inZone stays true while the player is inside, so targets switch
		// once per entry, and leaving clears it so that re-entering fires again.
		if (base.GetComponent<Renderer>().bounds.Contains(PlayerScript.Current.transform.position))
		{
			if (!this.inZone)
			{
				foreach (GameObject go in this.turnOn)
				{
					TriggerScriptSimple.TurnOn(go);
				}
				foreach (GameObject go2 in this.turnOff)
				{
					TriggerScriptSimple.TurnOff(go2);
				}
			}
			this.inZone = true;
			return;
		}
		this.inZone = false;
	}

	public static void TurnOn(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		target.SetActive(true);
		if (target.transform.childCount > 0)
		{
			foreach (object obj in target.transform)
			{
				Transform transform = (Transform)obj;
				TriggerScriptSimple.TurnOn(transform.gameObject);
			}
		}
		TriggerScript[] components = target.GetComponents<TriggerScript>();
		for (int i = 0; i < components.Length; i++)
		{
			components[i].enabled = true;
		}
		SmokeScript component2 = target.GetComponent<SmokeScript>();
		if (component2 != null)
		{
			component2.enabled = true;
		}
		if (target.GetComponent<Rigidbody>())
		{
			// Making the rigidbody non-kinematic returns it to physics control, and TurnOff sets
			// it back to kinematic.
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
		if (target.GetComponent<Projector>())
		{
			target.GetComponent<Projector>().enabled = true;
		}
		if (target.GetComponent<ParticleEmitter>())
		{
			target.GetComponent<ParticleEmitter>().enabled = true;
		}
		// A particle system is restarted only if its emission was off, so one already emitting is
		// left untouched. Otherwise it is cleared, emission is re-enabled, and it is stopped and
		// played to start from empty.
		if (target.GetComponent<ParticleSystem>() && !target.GetComponent<ParticleSystem>().enableEmission)
		{
			target.GetComponent<ParticleSystem>().Clear(true);
			target.GetComponent<ParticleSystem>().enableEmission = true;
			target.GetComponent<ParticleSystem>().Stop();
			target.GetComponent<ParticleSystem>().Play();
		}
		DamageScript component3 = target.GetComponent<DamageScript>();
		if (component3)
		{
			component3.enabled = true;
		}
		GameScript.Current.CheckTime = 0f;
	}

	public static void TurnOff(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		target.SetActive(false);
		if (target.transform.childCount > 0)
		{
			foreach (object obj in target.transform)
			{
				Transform transform = (Transform)obj;
				TriggerScriptSimple.TurnOff(transform.gameObject);
			}
		}
		TriggerScript[] components = target.GetComponents<TriggerScript>();
		for (int i = 0; i < components.Length; i++)
		{
			components[i].enabled = false;
		}
		SmokeScript component2 = target.GetComponent<SmokeScript>();
		if (component2 != null)
		{
			component2.enabled = false;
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
		if (target.GetComponent<Projector>())
		{
			target.GetComponent<Projector>().enabled = false;
		}
		if (target.GetComponent<ParticleEmitter>())
		{
			target.GetComponent<ParticleEmitter>().enabled = false;
		}
		// Disabling emission here is what TurnOn's emission check later detects when deciding
		// whether to restart the system.
		if (target.GetComponent<ParticleSystem>())
		{
			target.GetComponent<ParticleSystem>().enableEmission = false;
			target.GetComponent<ParticleSystem>().Clear();
		}
		DamageScript component3 = target.GetComponent<DamageScript>();
		if (component3)
		{
			component3.enabled = false;
		}
		GameScript.Current.CheckTime = 0f;
	}

	public static void FixParticleSystem(ParticleSystem particleSystem)
	{
	}

	public bool initialiseFirst;

	private float MinX;

	private float MinY;

	private float MinZ;

	private float MaxX;

	private float MaxY;

	private float MaxZ;

	public GameObject[] turnOn = new GameObject[1];

	public GameObject[] turnOff = new GameObject[1];
}

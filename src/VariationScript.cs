/*
 * Switches between level variations, each a child hierarchy. Setting CurrentVariation disables the
 * previous variation's children and enables the new one's, restoring only children that were
 * active before. While enabling, it adopts any PlayerScript found as the current player, counts
 * following family members and resets triggers. At Start each variation disables itself, and one
 * becomes current if it is the start variation or matches the saved index in the active scene.
 * SetLevel saves the level index and loads its scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VariationScript : MonoBehaviour
{
	public static VariationScript CurrentVariation
	{
		get
		{
			return VariationScript._currentVariation;
		}
		set
		{
			// Disables the outgoing variation before enabling the incoming one. Assigning the
			// current variation again runs both on it.
			if (VariationScript._currentVariation != null)
			{
				VariationScript._currentVariation.Disable();
			}
			VariationScript._currentVariation = value;
			VariationScript._currentVariation.Enable();
		}
	}

	public static void SetLevel(int variationNumber)
	{
		VariationScript.OverrideStart = true;
		LevelObject.CurrentLevel = variationNumber;
		// An index past the last configured level wraps to 0, so with 5 levels SetLevel(5) loads
		// level 0.
		if (LevelObject.CurrentLevel > GameConfiguration.Current.Levels.Length - 1)
		{
			LevelObject.CurrentLevel = 0;
		}
		SaveData.Instance.LastLevelPlayed = LevelObject.CurrentLevel;
		LoadingScript.LoadLevel(LevelObject.Instance.Scene);
	}

	public static void NextLevel()
	{
		VariationScript.SetLevel(LevelObject.CurrentLevel + 1);
	}

	public void Enable()
	{
		this.FamilyMembers = 0;
		VariationScript.EnableChildren(base.gameObject, this.AlreadyDisabledSet, this);
		VariationScript.ResetTriggers(base.gameObject);
	}

	public void Disable()
	{
		this.AlreadyDisabledSet = new HashSet<GameObject>();
		VariationScript.DisableChildren(base.gameObject, this.AlreadyDisabledSet);
	}

	private static void ResetTriggers(GameObject gameObject)
	{
		foreach (object obj in gameObject.transform)
		{
			Transform transform = (Transform)obj;
			TriggerScript component = transform.gameObject.GetComponent<TriggerScript>();
			if (component != null)
			{
				TriggerScript.TurnOff(component.turnOff);
				TriggerScript.TurnOff(component.turnOn);
			}
			VariationScript.ResetTriggers(transform.gameObject);
		}
	}

	private static void EnableChildren(GameObject gameObject, HashSet<GameObject> alreadyDisabledSet, VariationScript variationScript)
	{
		foreach (object obj in gameObject.transform)
		{
			Transform transform = (Transform)obj;
			// A child recorded as already disabled is skipped together with its whole subtree.
			// Other children are activated after their descendants.
			if (!alreadyDisabledSet.Contains(transform.gameObject))
			{
				VariationScript.EnableChildren(transform.gameObject, alreadyDisabledSet, variationScript);
				transform.gameObject.SetActive(true);
				PlayerScript component = transform.gameObject.GetComponent<PlayerScript>();
				if (component != null)
				{
					PlayerScript.Current = component;
					CameraScript.Current.transitionCamera(1f);
				}
				FamilyScript component2 = transform.gameObject.GetComponent<FamilyScript>();
				if (component2 != null && component2.CurrentState == FamilyScript.FamilyState.Following)
				{
					variationScript.FamilyMembers++;
				}
			}
		}
	}

	private static void DisableChildren(GameObject gameObject, HashSet<GameObject> alreadyDisabledSet)
	{
		foreach (object obj in gameObject.transform)
		{
			Transform transform = (Transform)obj;
			// Recursing before deactivating means each child's activeInHierarchy reflects its own
			// state, so children that were already inactive get recorded and later stay off.
			VariationScript.DisableChildren(transform.gameObject, alreadyDisabledSet);
			if (!transform.gameObject.activeInHierarchy)
			{
				alreadyDisabledSet.Add(transform.gameObject);
			}
			transform.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// OverrideStart, which SetLevel sets, stops the scene's start variation from claiming the
		// slot, so the saved variation index decides.
		if (VariationScript.OverrideStart)
		{
			this.IsStart = false;
		}
		this.Disable();
		if ((this.IsStart || (LevelObject.Instance.VariationIndex == this.Index && LevelObject.Instance.Scene == SceneManager.GetActiveScene().name)) && (VariationScript.CurrentVariation == null || !VariationScript.CurrentVariation.IsStart))
		{
			VariationScript.CurrentVariation = this;
		}
	}

	private void Update()
	{
	}

	public static bool OverrideStart = false;

	private static VariationScript _currentVariation;

	public bool IsTutorial;

	public bool IsStart;

	public float StartingTime;

	public int FamilyMembers;

	public int Index;

	public HashSet<GameObject> AlreadyDisabledSet = new HashSet<GameObject>();
}

/*
 * Shows a tutorial hint while the player is inside a tutorial trigger. Entering the trigger makes
 * this script the shared current tutorial, and each Update writes that mode's hint to GUIScript.
 * Complete clears the hint and records the mode, so every script with a completed mode destroys
 * itself on its next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
	public void Complete()
	{
		GUIScript.currentHint = string.Empty;
		TutorialScript.CurrentTutorialScript = null;
		TutorialScript.CompletedTutorials.Add(this.Tutorial);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (PlayerScript.Current == null || PlayerScript.Current.gameObject != other.gameObject)
		{
			return;
		}
		TutorialScript.CurrentTutorialScript = this;
	}

	private void Awake()
	{
		// Layer 2 is Unity's Ignore Raycast layer, which keeps this trigger out of raycasts.
		base.gameObject.layer = 2;
	}

	private void Update()
	{
		if (TutorialScript.CompletedTutorials.Contains(this.Tutorial))
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		if (TutorialScript.CurrentTutorialScript != this)
		{
			return;
		}
		switch (this.Tutorial)
		{
		case TutorialScript.TutorialMode.Turn:
			GUIScript.currentHint = GameScript.GetControlScheme.TouchControls.TurnText + "to turn";
			break;
		case TutorialScript.TutorialMode.Jump:
			GUIScript.currentHint = "Swipe up to jump";
			break;
		case TutorialScript.TutorialMode.SmokeDuck:
			GUIScript.currentHint = "Swipe down to duck";
			break;
		// The default case covers SideStep and SideStepReminder, which share the side-step hint.
		default:
			GUIScript.currentHint = GameScript.GetControlScheme.TouchControls.SideStepText + "to side step";
			break;
		}
	}

	public static TutorialScript CurrentTutorialScript;

	public TutorialScript.TutorialMode Tutorial;

	public static HashSet<TutorialScript.TutorialMode> CompletedTutorials = new HashSet<TutorialScript.TutorialMode>();

	public enum TutorialMode
	{
		SideStep,
		SideStepReminder,
		Turn,
		Jump,
		SmokeDuck
	}
}

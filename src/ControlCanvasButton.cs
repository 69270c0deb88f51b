using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ControlCanvasButton : MonoBehaviour { //Script for on-screen control pad buttons

	public enum ControlCanvasButtonTypes {NA, Left, Forward, Right, JumpStand, Crouch};
	public ControlCanvasButtonTypes ControlCanvasButtonType;
	private static Vector2 outVector;
	private RectTransform rect;
	
	
	void Awake(){
		// Cached once, because it is tested against every touch each frame.
		rect = GetComponent<RectTransform> ();
	}

	void Update(){ //Check if any fingers are touching the screen
		foreach(Touch touch in Input.touches){

			// Ended and Canceled touches are skipped so a finger lifted this frame no longer
			// drives input.
			if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled){ //Check if the finger is onscreen
				if(RectTransformUtility.RectangleContainsScreenPoint(rect, touch.position, CameraScript.Current.UICamera)){

					//On-screen controls button stuff
					if(ControlCanvasButtonType == ControlCanvasButtonTypes.Left){ ControlScheme.TurnAxis = -1; } //Turn left
					if(ControlCanvasButtonType == ControlCanvasButtonTypes.Forward){ ControlScheme.WalkAxis = 1; } //Walk forward
					if(ControlCanvasButtonType == ControlCanvasButtonTypes.Right){ ControlScheme.TurnAxis = 1; } //Turn right
					if(ControlCanvasButtonType == ControlCanvasButtonTypes.JumpStand){ //Jump or stand

						// Only the frame a finger first lands counts, so a held finger jumps or
						// stands once instead of every frame.
						if(touch.phase == TouchPhase.Began){ //If the finger is pressing down
							if(PlayerScript.Current.isCrouching == true){ //If player is crouching, behave like a crouch button
								PlayerScript.Current.isCrouching = false;
							}else{
								GameScript.GetControlScheme.Jump(); //Jump otherwise
							}
						}
					}

					if(ControlCanvasButtonType == ControlCanvasButtonTypes.Crouch){ //Crouch

						// Toggles once per new tap; holding the button does not flip crouch back
						// and forth.
						if(touch.phase == TouchPhase.Began){ //If the finger is pressing down
							PlayerScript.Current.isCrouching = !PlayerScript.Current.isCrouching; //Toggle crouch
						}
					}
					
				}
			}
		}
	}
	
}

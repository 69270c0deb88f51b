/*
 * Serializable touch choices: which gesture turns and which one side-steps, plus swipe thresholds
 * compared against TouchHandler's screen-normalized deltas, and labels for the chosen gestures.
 */
using System;
using UnityEngine;

[Serializable]
public class TouchControls
{
    public enum GestureType { NA, Tap, Swipe, Hold, Drag, Tilt };

    public GestureType Turning = GestureType.Swipe;
    public GestureType SideStep = GestureType.Tap;
    public float SwipeDistanceX = 0.08f;
    public float SwipeDistanceY = 0.04f;

    public string TurnText
    { get { return ReturnText(Turning); } }

    public string SideStepText
    { get { return ReturnText(SideStep); } }

    /// <summary>
    /// Only Swipe, Tap and Tilt have labels; NA, Hold and Drag give an empty string. Each label
    /// ends with a space so text can follow it.
    /// </summary>
    static string ReturnText(GestureType gestureType)
    {
		switch (gestureType)
        {
            case GestureType.Swipe:
                return "Swipe ";

            case GestureType.Tap:
                return "Tap ";

            case GestureType.Tilt:
                return "Tilt ";

            default:
                return string.Empty;
        }
    }
}

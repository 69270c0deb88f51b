/*
 * A static per-frame touch interpreter that turns raw touches into swipe flags, tap and hold
 * directions, a horizontal drag amount and a tilt value. Call UpdateTouchHandler once per frame:
 * it clears every output, then walks the active touches. Per-finger dictionaries keyed by fingerId
 * remember where each touch began and whether it already produced a swipe. Movement is measured
 * from the start point and divided by a screen measure, so the TouchControls thresholds apply
 * across screen sizes.
 */
using System.Collections.Generic;
using UnityEngine;
using TouchPhase = UnityEngine.TouchPhase;

/// <summary>
/// Touch Controls Handler Script.
/// </summary>
public static class TouchHandler
{
    public static bool SwipeUp;
    public static bool SwipeDown;
    public static bool SwipeLeft;
    public static bool SwipeRight;
    
    /// <summary>
    /// -1 for the left half, 1 for the right half, and 0 when no tap ended this frame.
    /// </summary>
    public static int TapDir;

    /// <summary>
    /// Each touch adds its side, and the sum is clamped to -1..1 after every touch, so one left and
    /// one right finger cancel to 0.
    /// </summary>
    public static int HeldDir;

    public static float DragAmountX;

    public static float Tilt;

    public static void UpdateTouchHandler(TouchControls TouchControls)
    {
        SwipeUp = false;
        SwipeDown = false;
        SwipeLeft = false;
        SwipeRight = false;

        TapDir = 0;
        HeldDir = 0;

        DragAmountX = 0;

        Tilt = Input.acceleration.x;
        bool positive = Tilt < 0;
        // Squares the tilt but keeps its sign, which damps small tilts. For example, 0.5 becomes
        // 0.25 and -0.5 becomes -0.25.
        Tilt *= Tilt;
        if (positive)
            Tilt *= -1;

        float maxMeasure = Mathf.Max(Screen.width, Screen.height);

        // When DPI is known, the larger screen side is expressed in hundredths of an inch; for
        // example, 1920 px at 400 dpi gives 480. With DPI 0, the raw pixel count is used.
        if (Screen.dpi != 0)
        {
            maxMeasure /= Screen.dpi;
            maxMeasure *= 100;
        }

        foreach (Touch touch in Input.touches)
        {
            HeldDir += (touch.position.x < Screen.width / 2) ? -1 : 1;
            HeldDir = Mathf.Clamp(HeldDir, -1, 1);
            
            float swipeDeltaX = 0f;
            float swipeDeltaY = 0f;

			// A Began touch has no stored start yet, so its deltas stay 0. Other phases read the
			// start saved at Began, which needs an earlier call to have seen that finger begin.
			if (touch.phase != TouchPhase.Began)
            {
                swipeDeltaX = (touch.position.x - swipeStartPosition[touch.fingerId].x) / maxMeasure;
                swipeDeltaY = (touch.position.y - swipeStartPosition[touch.fingerId].y) / maxMeasure;

                // Sums each touch's total displacement from its start, not its movement this
                // frame.
                DragAmountX += swipeDeltaX;
            }

            // Stationary and Canceled phases match no case, so a cancelled touch produces neither
            // a swipe nor a tap.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    swipeStartPosition[touch.fingerId] = touch.position;
                    swipeStartTime[touch.fingerId] = Time.time;
                    swipeStartCancelled[touch.fingerId] = false;
                    break;

                case TouchPhase.Moved:
                    // A finger yields at most one swipe. Once a threshold is passed, the cancelled
                    // flag blocks further swipes and the tap check at Ended.
                    if (!swipeStartCancelled[touch.fingerId])
                    {
                        bool swiped = false;

                        // The dominant axis decides. For example, a delta of (0.1, 0.05) against
                        // the default X threshold of 0.08 gives SwipeRight.
                        if (Mathf.Abs(swipeDeltaX) > Mathf.Abs(swipeDeltaY))
                        {
                            if (swipeDeltaX > TouchControls.SwipeDistanceX)
                            { SwipeRight = true; swiped = true; } //Swipe Right
                            if (swipeDeltaX < -TouchControls.SwipeDistanceX)
                            { SwipeLeft = true; swiped = true; } //Swipe Left
                        }
                        else
                        {
                            if (swipeDeltaY > TouchControls.SwipeDistanceY)
                            { SwipeUp = true; swiped = true; } //Swipe Up
                            if (swipeDeltaY < -TouchControls.SwipeDistanceY)
                            { SwipeDown = true; swiped = true; } //Swipe Down
                        }

                        if (swiped)
                        {
                            swipeStartCancelled[touch.fingerId] = true;
                        }
                    }
                    break;

                case TouchPhase.Ended:
                    if (!swipeStartCancelled[touch.fingerId])
                    {
                        bool swiped = false;

                        // Repeats the Moved test at lift-off, so a swipe that crosses its
                        // threshold in the same frame the finger lifts still counts.
                        if (Mathf.Abs(swipeDeltaX) > Mathf.Abs(swipeDeltaY))
                        {
                            if (swipeDeltaX > TouchControls.SwipeDistanceX)
                            { SwipeRight = true; swiped = true; } //Swipe Right
                            if (swipeDeltaX < -TouchControls.SwipeDistanceX)
                            { SwipeLeft = true; swiped = true; } //Swipe Left
                        }
                        else
                        {
                            if (swipeDeltaY > TouchControls.SwipeDistanceY)
                            { SwipeUp = true; swiped = true; } //Swipe Up
                            if (swipeDeltaY < -TouchControls.SwipeDistanceY)
                            { SwipeDown = true; swiped = true; } //Swipe Down
                        }

                        // A release without enough movement counts as a tap on the screen half
                        // where the finger lifted.
                        if (!swiped)
                        {
                            TapDir = (touch.position.x < Screen.width / 2) ? -1 : 1;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Entries are written at Began and overwritten when a finger id is reused; they are never
    /// removed.
    /// </summary>
    static Dictionary<int, float> swipeStartTime = new Dictionary<int, float>();
    static Dictionary<int, Vector2> swipeStartPosition = new Dictionary<int, Vector2>();
    static Dictionary<int, bool> swipeStartCancelled = new Dictionary<int, bool>();
}

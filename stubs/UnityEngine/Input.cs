// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (no engine here): the host feeds keys, touches and tilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Carries only finger id, position and phase; Unity's Touch also has deltaPosition, deltaTime,
    /// tapCount and more, which scripts cannot read here.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // What the host holds now; copied into the frame's view when a frame begins.
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> hostMouseButtons = new HashSet<int>();
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        internal static float hostTilt;

        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static Touch[] frameTouches = new Touch[0];
        private static float tilt;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Vector3 acceleration
        {
            // Only x follows the host's tilt; y and z are always zero, whereas Unity reports all
            // three accelerometer axes.
            get { return new Vector3(tilt, 0f, 0f); }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // Called by the loop at the start of each frame.
        internal static void BeginFrame()
        {
            heldLastFrame = held;
            held = new HashSet<KeyCode>(hostKeys);
            foreach (int button in hostMouseButtons)
            {
                held.Add(KeyCode.Mouse0 + button);
            }
            down.Clear();
            foreach (KeyCode key in held)
            {
                if (!heldLastFrame.Contains(key))
                {
                    down.Add(key);
                }
            }
            frameTouches = pendingTouches.ToArray();
            pendingTouches.Clear();
            tilt = hostTilt;
        }

        internal static void Reset()
        {
            hostKeys.Clear();
            hostMouseButtons.Clear();
            pendingTouches.Clear();
            hostTilt = 0f;
            held = new HashSet<KeyCode>();
            heldLastFrame = new HashSet<KeyCode>();
            down.Clear();
            frameTouches = new Touch[0];
            tilt = 0f;
        }
    }
}

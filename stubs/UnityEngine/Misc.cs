// Stand-in for Unity's Time, Screen, Application, QualitySettings, Debug, UnityException and attributes (no engine here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 60f;

        internal static double frameTime;
        internal static double fixedTime;
        internal static float frameDeltaTime = FrameStep;
        internal static bool inFixedStep;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)(inFixedStep ? fixedTime : frameTime); }
        }

        public static float unscaledDeltaTime
        {
            // Always one sixtieth of a second in this stub, unlike Unity, which gives the real
            // time the last frame took, unaffected by timeScale.
            get { return FrameStep; }
        }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            frameTime = 0;
            fixedTime = 0;
            frameDeltaTime = FrameStep;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720 in this stub, unlike Unity, which reports the current window or
            // display size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 0f; }
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values in this stub: always playing, never the editor and always a Linux player,
        /// unlike Unity, which reports the real play state and platform.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored in this stub, while Unity uses it to point at that
            // object from the console entry.
            Write("", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        // An exception thrown by a script's message: one line on stdout, as Unity's console shows it,
        // and the stack on stderr.
        internal static void LogScriptException(Exception e)
        {
            Write("Error: ", e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e.ToString());
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            Console.WriteLine(prefix + text);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TextAreaAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
            componentMenu = menuName;
        }

        public string componentMenu { get; }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class SerializeField : Attribute
    {
    }
}

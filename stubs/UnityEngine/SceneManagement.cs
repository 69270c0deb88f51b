// Stand-in for Unity's SceneManager and Scene (no engine here): scenes are build actions the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only name and buildIndex are carried here; Unity's Scene also has members such as path,
    /// isLoaded and IsValid.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        private static readonly List<string> names = new List<string>();
        private static readonly List<Action> builds = new List<Action>();
        private static int pendingIndex = -1;
        internal static int activeIndex = -1;

        // The load happens at the end of the frame; the last request in a frame wins.
        public static void LoadScene(string sceneName)
        {
            // A name is matched only exactly against the registered names; Unity's LoadScene also
            // accepts a scene path.
            int index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingIndex = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene with build index: " + sceneBuildIndex);
                return;
            }
            pendingIndex = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return activeIndex < 0 ? new Scene("", -1) : new Scene(names[activeIndex], activeIndex);
        }

        internal static void Register(string name, Action build)
        {
            int index = names.IndexOf(name);
            if (index >= 0)
            {
                builds[index] = build;
                return;
            }
            names.Add(name);
            builds.Add(build);
        }

        internal static int TakePending()
        {
            int index = pendingIndex;
            pendingIndex = -1;
            return index;
        }

        internal static Action BuildOf(int index)
        {
            return builds[index] ?? (() => { });
        }

        internal static void Reset()
        {
            names.Clear();
            builds.Clear();
            pendingIndex = -1;
            activeIndex = -1;
        }
    }
}

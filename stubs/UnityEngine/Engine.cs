// Stand-in for the Unity engine: the clock, input, fog, scene loading and UI text. The host sets the
// clock and the input, and builds each scene when sceneLoaded asks.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        // Seconds this frame takes; the host sets it
        public static float deltaTime;
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // 0 for an axis nobody set
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogDensity;
    }

    public static class Application
    {
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // Raised once the scene is empty, so that the host builds the scene of that index
        public static event Action<int> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex)
        {
            objects.Clear();
            sceneLoaded?.Invoke(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

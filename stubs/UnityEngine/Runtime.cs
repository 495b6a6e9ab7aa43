// Stand-in for the Unity engine: simulated Time, host-set Input, Screen, Application, Debug,
// PlayerPrefs kept in a file, SceneManager and GUILayout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame advances exactly 1/60 of a second, whatever the real time taken or
        /// targetFrameRate, unlike Unity, which measures each frame.
        /// </summary>
        internal const float Step = 1f / 60;
        internal static double now;
        internal static double realNow;

        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            now += deltaTime;
            realNow += Step;
        }

        internal static void Reset()
        {
            now = realNow = 0;
            frameCount = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }

    public static class Input
    {
        static bool held;
        static bool down;
        static bool up;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is tracked; every other button reads false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }

        internal static void Set(Vector3 position, bool buttonHeld)
        {
            mousePosition = position;
            down = buttonHeld && !held;
            up = !buttonHeld && held;
            held = buttonHeld;
        }

        internal static void EndFrame() { down = up = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here; Unity reports the actual screen or window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            EngineHost.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    // Kept in the file that UNITY_PLAYERPREFS_FILE names (default PlayerPrefs.txt), one key=value a
    // line, so the values last across runs as on a device.
    public static class PlayerPrefs
    {
        static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Where(l => l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out string value) && int.TryParse(value, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString();
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { return EngineHost.GuiButton(text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
    }
}

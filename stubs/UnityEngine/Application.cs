// Stand-in for the Unity engine: Application (levels, URLs), Time, Screen, PlayerPrefs (in memory),
// AsyncOperation, SystemInfo, LayerMask and WWW. A level load destroys what
// DontDestroyOnLoad does not keep and records the level's name; no scene is built.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>The stand-in has no editor: the scripts always run in play mode.</summary>
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }
        /// <summary>The host's build list of level names; loadedLevel is an index in it.</summary>
        public static readonly List<string> levels = new List<string>();
        /// <summary>Every URL the scripts asked the phone to open, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        private static string pending;

        internal static void Reset()
        {
            targetFrameRate = -1;
            loadedLevelName = "";
            loadedLevel = 0;
            openedURLs.Clear();
            loading.Clear();
            pending = null;
        }

        /// <summary>
        /// Records the URL and opens nothing, unlike Unity, which hands it to the system.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }

        public static void LoadLevel(string name) { pending = name; }
        public static void LoadLevel(int index) { pending = levels[index]; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { level = name };
            loading.Add(op);
            return op;
        }

        internal static void LoadPending()
        {
            foreach (AsyncOperation op in loading.ToArray())
                if (op.allowSceneActivation && pending == null) { loading.Remove(op); pending = op.level; op.isDone = true; }
            if (pending == null) return;
            EngineHost.UnloadScene();
            loadedLevelName = pending;
            loadedLevel = levels.IndexOf(pending);
            pending = null;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
        internal static void Advance(float step) { deltaTime = step; time += step; frameCount++; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>
        /// The fullscreen argument is ignored here; Unity also switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NOT" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

// Stand-in for Unity's platform classes: Input (set by the host), Screen, Application, SystemInfo,
// Cursor, QualitySettings, Debug and Gizmos, as plain state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3,
        JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
    }

    /// <summary>Axes and buttons by name, keys and the mouse; the host sets them between frames.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> Pending = new HashSet<string>(), Down = new HashSet<string>();
        private static string[] _joysticks = new string[0];

        public static Vector3 mousePosition;

        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws an ArgumentException for an axis
        /// name that is not defined in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            float value;
            return Axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static bool GetButtonDown(string buttonName) { return Down.Contains("button:" + buttonName); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains("key:" + key); }
        public static bool GetMouseButtonDown(int button) { return Down.Contains("mouse:" + button); }
        public static string[] GetJoystickNames() { return _joysticks; }

        /// <summary>Host side: an axis held at a value until changed.</summary>
        public static void SetAxis(string name, float value) { Axes[name] = value; }

        /// <summary>Host side: a button, key or mouse button goes down in the next frame.</summary>
        public static void PressButton(string name) { Pending.Add("button:" + name); }
        public static void PressKey(KeyCode key) { Pending.Add("key:" + key); }
        public static void PressMouseButton(int button) { Pending.Add("mouse:" + button); }
        public static void SetJoystickNames(params string[] names) { _joysticks = names; }

        internal static void BeginFrame()
        {
            Down.Clear();
            Down.UnionWith(Pending);
            Pending.Clear();
        }

        internal static void EndFrame() { Down.Clear(); }

        internal static void Reset()
        {
            Axes.Clear();
            Pending.Clear();
            Down.Clear();
            _joysticks = new string[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;

        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public enum SystemLanguage
    {
        Arabic, ChineseSimplified, ChineseTraditional, English, French, German, Hindi, Italian,
        Japanese, Korean, Portuguese, Russian, Spanish, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stub");
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Desktop;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error with an "Error: " prefix, not to Unity's console and log file.
        /// </summary>
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing. Unity draws the line in the Scene view while gizmos are being drawn.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Unity's social API namespace; src/ imports it and uses no member of it.</summary>
    public interface ISocialPlatform { }
}

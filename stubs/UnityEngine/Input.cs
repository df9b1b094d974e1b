// Stand-in for the Unity engine's Input, Screen and QualitySettings: state set by the host so the game's scripts run outside Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly bool[] next = new bool[3], held = new bool[3], down = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];

        // Pixels, origin at the bottom left.
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }

        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up; GetButton reads the same table.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // Host side: the button state takes effect at the next frame.
        public static void SetMouseButton(int button, bool down) { next[button] = down; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = next[i] && !held[i];
                held[i] = next[i];
            }
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) next[i] = held[i] = down[i] = false;
            axes.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }

        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of five sizes here, unlike Unity, where it lists the modes the
                // display supports.
                return new[] { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
            }
        }

        static Resolution Res(int w, int h) { return new Resolution { width = w, height = h }; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1024, 768, true);
            sleepTimeout = 0;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }

        internal static void Reset() { level = 3; }
    }
}

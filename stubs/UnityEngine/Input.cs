// Stand-in for the Unity engine: Screen and Input. There is no screen or input device here:
// Screen keeps a size (1280x720 unless set), Input reports no keys and no buttons, and a touch only
// for a tap that the start program makes (Input.Tap).
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public sealed class Screen
    {
        static int s_Width = 1280;
        static int s_Height = 720;

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
            fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        KeypadEnter = 271,
    }

    public sealed class Input
    {
        // The frame of the last tap: its touch counts in that frame and the next, so that every
        // behaviour's Update sees it, whether it runs before the tap's or after.
        static int s_TapFrame = -2;

        public static Vector3 mousePosition => Vector3.zero;
        public static bool anyKeyDown => false;
        public static int touchCount => Time.frameCount == s_TapFrame || Time.frameCount == s_TapFrame + 1 ? 1 : 0;
        public static Touch[] touches => touchCount > 0 ? new Touch[] { new Touch() } : new Touch[0];
        public static bool simulateMouseWithTouches { get; set; } = true;

        /// <summary>The stand-in's own: a tap on the screen, one touch.</summary>
        public static void Tap() { s_TapFrame = Time.frameCount; }

        public static Touch GetTouch(int index) { if (index < touchCount) return new Touch(); throw new ArgumentException("Index out of bounds."); }
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }
}

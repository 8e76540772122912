// Stand-in for the Unity engine: small services with no device behind them here
// (ScriptableObject, Profiler, Caching, Handheld, CrashReport, GUI/GUILayout/GUIStyle/GUISkin, FontStyle, TextAnchor).
// The immediate-mode GUI draws nothing and reports no clicks; Profiler answers from the .NET runtime.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives the rest of the program engine-shaped entry points that mostly do nothing, with
    /// ScriptableObject creation going through EngineLoop to send its message.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only OnEnable is sent here; the engine also calls Awake on a newly created
            // ScriptableObject, which this stub never does.
            EngineLoop.InvokeMessage(o, "OnEnable", null, false);
            return o;
        }
        public static ScriptableObject CreateInstance(string className) => CreateInstance(EngineLoop.FindTypeByName(className));
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public sealed class Profiler
    {
        public static bool enabled { get; set; }
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes);
        public static uint GetTotalUnusedReservedMemory() => GetTotalReservedMemory() > GetTotalAllocatedMemory() ? GetTotalReservedMemory() - GetTotalAllocatedMemory() : 0u;
        /// <summary>
        /// Any live object reports a fixed 64 bytes, and a destroyed one reports 0 through the
        /// overloaded ==; the engine measures the object's actual memory.
        /// </summary>
        public static int GetRuntimeMemorySize(Object o) => o == null ? 0 : 64;
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }

    public sealed class Caching
    {
        public static bool CleanCache() => true;
        public static bool enabled { get; set; } = true;
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 1,
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit = 1,
    }

    public sealed class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => false;
    }

    public sealed class CrashReport
    {
        public readonly DateTime time = DateTime.Now;
        public readonly string text = string.Empty;

        public static CrashReport[] reports => new CrashReport[0];
        public static void RemoveAll() { }
        public void Remove() { }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only these five settings, so font stays null and normal is a fresh default state;
        /// the engine's copy constructor takes every setting of the other style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
        }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public Font font { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public Font font { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(float value) { this.value = value; }
        internal float value { get; }
    }

    public class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool RepeatButton(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption(height);
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
    }
}

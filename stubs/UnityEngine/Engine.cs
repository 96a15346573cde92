// Stand-in for the Unity engine's static services (Time, Input, Random, Debug, Cursor, Screen) and attributes,
// which are not on these machines. Time and Input are set by the host each frame (see Host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only these eight keys exist here, and their numeric values differ from Unity's KeyCode,
    /// where B is 98.
    /// </summary>
    public enum KeyCode
    {
        None,
        B,
        I,
        M,
        P,
        Escape,
        Return,
        Tab
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysNextFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttonsNextFrame = new HashSet<int>();
        internal static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

        public static bool GetMouseButton(int button) => buttonsDown.Contains(button) || buttonsHeld.Contains(button);

        internal static void BeginFrame()
        {
            keysDown.UnionWith(keysNextFrame);
            buttonsDown.UnionWith(buttonsNextFrame);
            keysNextFrame.Clear();
            buttonsNextFrame.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The maximum is exclusive, as in Unity.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        // The maximum is inclusive, as in Unity.
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static Texture2D current { get; private set; }

        /// <summary>
        /// The stub only keeps the texture and ignores hotspot and mode, while Unity changes the
        /// shown mouse cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        /// <summary>
        /// The values change at once here, while Unity applies a new resolution only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

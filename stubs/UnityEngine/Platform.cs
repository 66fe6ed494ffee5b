// Stand-in for Unity's input, screen, time, application and logging classes, and for the phone's Java side
// (part of the engine stand-in). The host sets the input, the screen size, the data folder and the platform.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The mouse as the host sets it for each frame; a button is down or up in the one frame of its change.</summary>
    public static class Input
    {
        static readonly bool[] s_Held = new bool[3], s_WasHeld = new bool[3];
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButtonDown(int button) => s_Held[button] && !s_WasHeld[button];
        public static bool GetMouseButtonUp(int button) => !s_Held[button] && s_WasHeld[button];
        public static void SetMouseButton(int button, bool held) => s_Held[button] = held;
        internal static void EndFrame() => Array.Copy(s_Held, s_WasHeld, 3);

        internal static void Reset()
        {
            Array.Clear(s_Held);
            Array.Clear(s_WasHeld);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>The installed package: the build output folder, whose assets/ holds the streaming assets (StreamingAssets/ on a desktop).</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => dataPath + (platform == RuntimePlatform.Android ? "/assets" : "/StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistent");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Stand-in for an object on the phone's Java side: it logs each call and returns the default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Debug.Log("AndroidJavaObject " + className + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + m_ClassName + "." + methodName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")");
            return default;
        }

        public void Dispose() { }
    }
}

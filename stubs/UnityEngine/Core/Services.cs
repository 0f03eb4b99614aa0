// Stand-in for Unity's Time, Debug, Input (Touch, KeyCode), Screen, Application, Handheld and WWW.
// The host sets keys, touches, screen size and reachability through the public setters noted below.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float time { get { return (float)EngineInternal.s_Time; } }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; } = 0.02f;
        public static float realtimeSinceStartup { get { return (float)EngineInternal.s_RealTime; } }
        public static int frameCount { get; internal set; }
        // 0 freezes scaled time: WaitForSeconds, Invoke and FixedUpdate wait; Update still runs.
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = Engine.FrameTime;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        // Host: the key counts as pressed down until the end of the next frame run.
        public static void SetKeyDown(KeyCode key) { s_Down.Add(key); }
        // Host: the touches now on the screen; they stay until set again.
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        internal static void EndFrame() { s_Down.Clear(); }
        internal static void Reset() { s_Down.Clear(); s_Touches = new Touch[0]; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        // Host (and Unity): sets width and height.
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        // Host-settable; the stand-in has no network, so it starts NotReachable.
        public static NetworkReachability internetReachability { get; set; }
        // Set by Quit (after OnApplicationQuit went to the scripts); the host decides to stop.
        public static bool hasQuit { get; private set; }
        public static string loadedLevelName { get { return EngineInternal.s_LoadedScene; } }
        public static void LoadLevel(string name) { EngineInternal.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineInternal.LoadScene(name); }
        public static void Quit()
        {
            if (hasQuit) return;
            hasQuit = true;
            EngineInternal.ApplicationQuit();
        }
        internal static void Reset() { hasQuit = false; internetReachability = NetworkReachability.NotReachable; WWW.s_Answering.Clear(); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        // The path or url of the last movie played (null if none).
        public static string lastMoviePlayed;
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            lastMoviePlayed = path;
            return true;
        }
    }

    // A yield instruction that waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // No network: the request ends in the next frame, with an error unless the host made its url answer.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HashSet<string> s_Answering = new HashSet<string>();
        readonly int m_Frame = Time.frameCount;
        public WWW(string url) { this.url = url; }
        public string url { get; private set; }
        public string error { get { return !isDone || s_Answering.Contains(url) ? null : "Cannot resolve destination host"; } }
        public bool isDone { get { return Time.frameCount > m_Frame; } }
        public string text { get { return ""; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
        // Host: requests to this url succeed.
        public static void Answer(string url) { s_Answering.Add(url); }
    }
}

// Stand-in for the Unity engine's time, coroutine yields, Application, Debug and Resources: plain work so the game's scripts run outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Other }

        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal double resumeAt;
        internal Coroutine other;
        internal int tick;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready() { return Engine.CoroutineReady(this); }
    }

    public static class Application
    {
        /// <summary>
        /// The current working directory here, unlike Unity, where it points into the game's data
        /// folder.
        /// </summary>
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }

        /// <summary>
        /// Only writes a line here; Unity opens the address, and Quit below ends the player.
        /// </summary>
        public static void OpenURL(string url) { Engine.Output.WriteLine("url: " + url); }
        public static void Quit() { Engine.Output.WriteLine("quit"); }

        // The scene is built at the end of the frame.
        public static void LoadLevel(int index)
        {
            if (!Engine.RequestScene(index)) Debug.LogError("Scene " + index + " couldn't be loaded because it is not registered.");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output.WriteLine(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors come out exactly like Log here, with no severity, unlike Unity.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    public static class Resources
    {
        // A TextAsset with the text of <ResourcesPath>/<path>.*, or null.
        public static Object Load(string path)
        {
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}

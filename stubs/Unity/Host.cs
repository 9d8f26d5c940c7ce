// Stand-in only (not part of Unity): the player's and the tests' handle on the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>Game seconds per frame (Time.deltaTime).</summary>
        public static float FrameStep { get; set; } = 1f / 50f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every Debug.Log/LogWarning/LogError message (and reported exceptions), in order.</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>Exceptions thrown by game code the engine called (Awake, Start, Update, coroutines, scene builders).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>Application.persistentDataPath.</summary>
        public static string PersistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TowerDefence");

        /// <summary>The builder runs when SceneManager.LoadScene(name) takes effect (end of that frame).</summary>
        public static void RegisterScene(string name, Action build) => Scenes[name] = build;

        public static void ClearScenes() => Scenes.Clear();

        /// <summary>One frame: input edges, Start, Update, coroutines, deferred destroys, a pending scene load.</summary>
        public static void Frame() => Engine.Frame();

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Frames until that much game time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            double end = Time.s_Time + seconds - 1e-6;
            while (Time.s_Time < end) Frame();
        }

        /// <summary>A clean engine: no objects, time 0, no input, empty logs, no quit, no pending load, no cached Resources.
        /// Keeps the scene registrations, FrameStep and PersistentDataPath.</summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            EventSystems.EventSystem.current = null;
            lock (Log) Log.Clear();
            lock (Exceptions) Exceptions.Clear();
            QuitRequested = false;
        }
    }
}

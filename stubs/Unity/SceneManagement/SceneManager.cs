// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager), written for this project: not Unity's code.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    // A scene is the builder that Host.RegisterScene holds under its name.
    public static class SceneManager
    {
        private static Scene s_Active = new Scene("");
        private static string s_Pending;

        public static Scene GetActiveScene() => s_Active;

        // Takes effect at the end of the current frame.
        public static void LoadScene(string sceneName)
        {
            if (!Host.Scenes.ContainsKey(sceneName))
            {
                Engine.Report(new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."));
                return;
            }
            s_Pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;

            Engine.DestroyScene();
            s_Active = new Scene(name);
            Time.s_LevelLoadTime = Time.s_Time;

            // As Unity deserializes the whole scene before any Awake: build, fill, then Awake in creation order.
            Engine.HoldAwake();
            try
            {
                Host.Scenes[name]();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
            try
            {
                Fill.Scene();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
            Engine.ReleaseAwake();
        }

        internal static void Reset()
        {
            s_Active = new Scene("");
            s_Pending = null;
        }
    }
}

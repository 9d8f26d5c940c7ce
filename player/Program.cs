using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The host's part: registers the scenes, loads the first and runs frames until Application.Quit.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(SceneSwitcher.SceneTyp.GetKey.ToString());

            var clock = Stopwatch.StartNew();
            while (!Host.QuitRequested)
            {
                Host.Frame();
                int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }
    }
}

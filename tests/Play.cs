using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts on a clean engine: no objects, fresh time and input, its own save folder, and the
    /// game server stand-in on a free port with API_Manager pointed at it.
    /// </summary>
    public abstract class Play : IDisposable
    {
        private static GameServer.Server server;
        protected static GameServer.Server Server => server;
        protected readonly string saveFolder;

        static Play()
        {
            // The game's background work (flow field task, Parallel.For) must not wait behind the tests' blocking waits
            // on a two-core machine's small thread pool.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            server = new GameServer.Server(FreePort());
            Environment.SetEnvironmentVariable("GAME_API_URL", $"http://127.0.0.1:{server.Port}/");
            Player.Scenes.Register();
        }

        protected Play()
        {
            Host.Reset();
            Host.FrameStep = 1f / 50f;
            saveFolder = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            Host.PersistentDataPath = saveFolder;
        }

        /// <summary>Stops the server stand-in for this test; Dispose starts it again on the same port.</summary>
        protected static void ServerDown()
        {
            server.Dispose();
            serverDown = true;
        }

        private static bool serverDown;

        public virtual void Dispose()
        {
            if (serverDown)
            {
                server = new GameServer.Server(server.Port);
                serverDown = false;
            }
            Host.Reset();
            Player.Scenes.Register();
            try { Directory.Delete(saveFolder, true); } catch (IOException) { }
        }

        protected static void Load(SceneSwitcher.SceneTyp scene)
        {
            SceneManager.LoadScene(scene.ToString());
            Host.Frame();
        }

        /// <summary>Loads the game scene with that save name (new game, or the save of that name) and runs its Start.</summary>
        protected static Logic.TowerDefence StartGame(string saveName)
        {
            DataCarrier.saveName = saveName;
            Load(SceneSwitcher.SceneTyp.SampleScene);
            Host.Frame();
            return (Logic.TowerDefence)Find<Master>().Get("gameManager").Get("game").Get("towerDefence");
        }

        /// <summary>Runs frames until the condition holds; fails after the given game time.</summary>
        protected static void RunUntil(Func<bool> condition, float maxSeconds, string what)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time > end) throw new Xunit.Sdk.XunitException($"not within {maxSeconds}s: {what}");
                Host.Frame();
            }
        }

        /// <summary>RunUntil that gives background work (the server, the flow field task) real time between frames.</summary>
        protected static void RunOnline(Func<bool> condition, float maxSeconds, string what)
        {
            RunUntil(() => { System.Threading.Thread.Sleep(2); return condition(); }, maxSeconds, what);
        }

        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Host.Frame();
            Input.SetKey(key, false);
            Host.Frame();
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            var all = UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None);
            Assert.NotEmpty(all);
            return all[0];
        }

        protected static void NoExceptions() => Assert.Empty(Host.Exceptions);

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}

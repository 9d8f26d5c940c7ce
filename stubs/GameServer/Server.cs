// Stand-in for the game's web server: serves what API_Manager's callers ask for, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int demoCounter;
        private readonly List<Entry> scores = new List<Entry>();
        private readonly Dictionary<string, string> playerNames = new Dictionary<string, string>();

        private class Entry
        {
            public string pcGUID, runGUID;
            public long scoreInMs;
            public DateTime uploadTime;
        }

        public int Port { get; }
        public int DemoCounter => demoCounter;

        public Server(int port)
        {
            Port = port;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e)
                {
                    // The answer may have gone out already, or the client may be gone: then nothing more is sent.
                    try { Reply(context, 500, e.Message); }
                    catch (Exception) { }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Console.WriteLine($"{context.Request.HttpMethod} /{path}");

            switch (path)
            {
                case "PHP/demo/increment_demo_counter.php":
                    Reply(context, 200, Interlocked.Increment(ref demoCounter).ToString());
                    break;
                case "PHP/highscore/upload_highscore.php":
                    Upload(JsonDocument.Parse(body).RootElement);
                    Reply(context, 200, "ok");
                    break;
                case "PHP/highscore/get_highscores.php":
                    Reply(context, 200, Highscores(JsonDocument.Parse(body).RootElement.GetProperty("pcGUID").GetString()));
                    break;
                // The key file is the licence check: this stand-in never has it.
                case "keyDemo.txt":
                default:
                    Reply(context, 404, "not found");
                    break;
            }
        }

        /// <summary>One entry per player and run; a run uploaded again keeps its faster time.</summary>
        private void Upload(JsonElement json)
        {
            string pcGUID = json.GetProperty("pcGUID").GetString();
            string runGUID = json.GetProperty("runGUID").GetString();
            long ms = json.GetProperty("scoreInMs").GetInt64();
            lock (scores)
            {
                if (!playerNames.ContainsKey(pcGUID)) playerNames[pcGUID] = "Player " + (playerNames.Count + 1);
                Entry entry = scores.FirstOrDefault(e => e.pcGUID == pcGUID && e.runGUID == runGUID);
                if (entry == null) scores.Add(new Entry { pcGUID = pcGUID, runGUID = runGUID, scoreInMs = ms, uploadTime = DateTime.UtcNow });
                else if (ms < entry.scoreInMs) { entry.scoreInMs = ms; entry.uploadTime = DateTime.UtcNow; }
            }
        }

        /// <summary>All entries ranked by time (globalRank is 0-based); the asking player's own, best first.</summary>
        private string Highscores(string pcGUID)
        {
            lock (scores)
            {
                var ranked = scores.OrderBy(e => e.scoreInMs).ThenBy(e => e.uploadTime).ToList();
                var all = ranked.Select((e, rank) => new Dictionary<string, object>
                {
                    ["globalRank"] = rank,
                    ["playerName"] = playerNames[e.pcGUID],
                    ["uploadTime"] = e.uploadTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                    ["scoreInMs"] = e.scoreInMs,
                }).ToList();
                var mine = all.Where((s, rank) => ranked[rank].pcGUID == pcGUID).ToList();
                return JsonSerializer.Serialize(new Dictionary<string, object> { ["topScores_my"] = mine, ["topScores_everyOne"] = all });
            }
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (new Server(port))
            {
                Console.WriteLine($"game server stand-in on http://127.0.0.1:{port}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}

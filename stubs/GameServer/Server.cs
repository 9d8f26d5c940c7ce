// Stand-in for the game's web server: serves what API_Manager's callers ask for, on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int demoCounter;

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
                catch (Exception e) { Reply(context, 500, e.Message); }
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
                // The key file is the licence check: this stand-in never has it.
                case "keyDemo.txt":
                default:
                    Reply(context, 404, "not found");
                    break;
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

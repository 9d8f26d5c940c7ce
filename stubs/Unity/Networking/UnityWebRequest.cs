// Stand-in for Unity's UnityEngine.Networking web requests, written for this project: not Unity's code.
// Real HTTP through one HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Not IDisposable here, unlike Unity's UnityWebRequest, so it has no Dispose method and cannot
    /// be used in a using statement.
    /// </summary>
    public class UnityWebRequest
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError,
        }

        private static readonly HttpClient s_Client = new HttpClient();
        private static readonly TimeSpan s_Wait = TimeSpan.FromSeconds(30);

        private readonly string m_Url;
        private readonly string m_Method;
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private Task<(long code, byte[] body, string error)> m_Task;

        public UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Task = Send(m_Method, m_Url, uploadHandler?.data, uploadHandler?.contentType, new Dictionary<string, string>(m_Headers));
            return new UnityWebRequestAsyncOperation(this);
        }

        // A failure to reach the server (also a malformed URL) ends as ConnectionError, as in Unity.
        private static async Task<(long, byte[], string)> Send(string method, string url, byte[] upload, string contentType, Dictionary<string, string> headers)
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (upload != null)
                    {
                        message.Content = new ByteArrayContent(upload);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (message.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(message).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        return ((long)response.StatusCode, body, null);
                    }
                }
            }
            catch (Exception e)
            {
                return (0, null, "Cannot connect to destination host: " + e.Message);
            }
        }

        // Polled by the coroutine each frame. A local server answers within milliseconds, so the poll waits
        // for the answer (up to the timeout): a request then always completes in the frame after it was sent,
        // which keeps runs in game time reproducible.
        internal bool Poll()
        {
            if (m_Task == null) return false;
            if (result != Result.InProgress) return true;
            // A wait that times out leaves the request InProgress, and the next poll blocks again
            // for up to 30 seconds, whereas polling in Unity never blocks the frame.
            if (!m_Task.IsCompleted && !m_Task.Wait(s_Wait)) return false;
            (long code, byte[] body, string failure) = m_Task.Result;
            responseCode = code;
            if (failure != null)
            {
                result = Result.ConnectionError;
                error = failure;
                return true;
            }
            downloadHandler?.Receive(body);
            if (code >= 200 && code < 300)
            {
                result = Result.Success;
            }
            else
            {
                result = Result.ProtocolError;
                error = $"HTTP/1.1 {code} {(System.Net.HttpStatusCode)code}";
            }
            return true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { m_Request = request; }

        public override bool isDone => m_Request.Poll();
    }

    public class DownloadHandler
    {
        private byte[] m_Data;

        internal void Receive(byte[] data) => m_Data = data;

        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public class UploadHandler
    {
        internal byte[] data = new byte[0];
        internal string contentType = "application/octet-stream";
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data ?? new byte[0]; }
    }
}

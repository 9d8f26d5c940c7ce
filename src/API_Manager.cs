/*
 * Wraps UnityWebRequest in static helpers that send GET, POST and HEAD requests to one base
 * address and hand the outcome to a callback as a value plus a success flag. Each public method
 * starts a private coroutine on the single stored instance, so nothing works until Awake has set
 * it; calls return at once and the callback fires later. Bodies go out as UTF-8 JSON from
 * JsonUtility. Typed replies are parsed by the shared SendRequest, either into a new object or
 * into one the caller passes in. Helpers that return raw text or only a flag build their requests
 * themselves.
 */
using System;
using System.IO;
using System.Collections;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class API_Manager : MonoBehaviour
{
    /// <summary>
    /// Read once when the class is first used; the environment value, if set, overrides the
    /// default. Every helper joins it to the path with Path.Combine, so a path that is itself
    /// rooted replaces this base entirely.
    /// </summary>
    private static readonly string WEB_ADRESS = Environment.GetEnvironmentVariable("GAME_API_URL") ?? "https://game-api.example/";
    /// <summary>
    /// Set by the Awake of the last instance to wake. Every public method starts its coroutine on
    /// it and throws a NullReferenceException while it is still null.
    /// </summary>
    private static API_Manager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Serializes with JsonUtility, so only fields that JsonUtility can serialize reach the request
    /// body.
    /// </summary>
    private static byte[] ConvertJsonToBinary<T>(T dataToSend)
    {
        string json = JsonUtility.ToJson(dataToSend);
        return Encoding.UTF8.GetBytes(json); // Byte-Array aus JSON-Text erstellen
    }

    /// <summary>
    /// Core of the typed helpers: it sends the request, then reports (object, true) or (null,
    /// false). With dataToOverwrite set, the reply is written into that object and the same object
    /// goes back; otherwise a new O is created. Example: a GET whose reply is not JSON fails to
    /// parse and is logged with its text, and the callback gets (null, false) even though the HTTP
    /// call itself succeeded.
    /// </summary>
    private static IEnumerator SendRequest<O>(string url, HttpMethod method, Action<O, bool> callback, byte[] jsonBytes = null, O dataToOverwrite = null, bool logError = false)
        where O : class
    {
        var request = new UnityWebRequest(url, method.ToString())
        {
            uploadHandler = jsonBytes == null ? null : new UploadHandlerRaw(jsonBytes),
            downloadHandler = new DownloadHandlerBuffer()
        };

        // Content-Type is declared only when a body is attached, so GET calls carry neither a body
        // nor the header.
        if (jsonBytes != null)
        {
            request.SetRequestHeader("Content-Type", "application/json");
        }

        // Suspends the coroutine until the request finishes; result is only meaningful after this.
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            if (dataToOverwrite != null)
            {
                // An ArgumentException from bad JSON turns into a null object and so a false flag.
                try { JsonUtility.FromJsonOverwrite(request.downloadHandler.text, dataToOverwrite); }
                catch (ArgumentException) { dataToOverwrite = null; }
                callback?.Invoke(dataToOverwrite, dataToOverwrite != null);
            }
            else
            {
                O output = null;
                // JsonUtility throws on text that is not JSON and gives null for empty text; both
                // end here.
                try { output = JsonUtility.FromJson<O>(request.downloadHandler.text); } catch (ArgumentException) { }
                if (output == null)
                {
                    Debug.LogError("Fehler beim JSON erstellen mit dem Text:\n" + request.downloadHandler.text);
                    callback?.Invoke(null, false);
                }
                else
                {
                    callback?.Invoke(output, true);
                }
            }
        }
        else
        {
            // Failure covers network and HTTP errors alike. With logError set, the server's
            // response text is logged, and that text can be empty when nothing came back.
            if (logError)
            {
                Debug.LogError(request.downloadHandler.text);
            }
            callback?.Invoke(null, false);
        }
    }

    /// <summary>
    /// Hands back the body as raw text without parsing, so any successful reply counts as success,
    /// even an empty one.
    /// </summary>
    private static IEnumerator _GET_String(string path, Action<string, bool> callback, bool logError)
    {
        string url = Path.Combine(WEB_ADRESS, path);
        var request = new UnityWebRequest(url, HttpMethod.GET.ToString())
        {
            downloadHandler = new DownloadHandlerBuffer()
        };

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.text, true);
        }
        else
        {
            if (logError)
            {
                Debug.LogError(request.downloadHandler.text);
            }
            callback?.Invoke(null, false);
        }
    }

    /// <summary>
    /// Thin wrapper: yielding the inner IEnumerator runs SendRequest as a nested coroutine, and
    /// this coroutine ends when it does.
    /// </summary>
    private static IEnumerator _GET_Json<O>(string path, Action<O, bool> callback, bool logError)
        where O : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        yield return SendRequest<O>(url, HttpMethod.GET, callback, logError: logError);
    }

    private static IEnumerator _GET_JsonOverwrite<O>(string path, O dataToOverwrite, Action<O, bool> callback, bool logError)
        where O : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        yield return SendRequest<O>(url, HttpMethod.GET, callback, dataToOverwrite: dataToOverwrite, logError: logError);
    }

    /// <summary>
    /// Sends a JSON body and reports only whether the request succeeded; the body of a successful
    /// reply is ignored.
    /// </summary>
    private static IEnumerator _POST<I>(string path, I dataToSend, Action<bool> callback, bool logError)
        where I : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        byte[] jsonBinary = ConvertJsonToBinary(dataToSend);
        var request = new UnityWebRequest(url, HttpMethod.POST.ToString())
        {
            uploadHandler = new UploadHandlerRaw(jsonBinary),
            downloadHandler = new DownloadHandlerBuffer()
        };

        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(true);
        }
        else
        {
            if (logError)
            {
                Debug.LogError(request.downloadHandler.text);
            }
            callback?.Invoke(false);
        }
    }

    /// <summary>
    /// Like _Send, and unlike the other POST helpers, no Content-Type header is set and logError is
    /// never read.
    /// </summary>
    private static IEnumerator _POST_GetString<I>(string path, I dataToSend, Action<string, bool> callback, bool logError)
        where I : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        byte[] jsonBinary = ConvertJsonToBinary(dataToSend);
        var request = new UnityWebRequest(url, HttpMethod.POST.ToString())
        {
            uploadHandler = new UploadHandlerRaw(jsonBinary),
            downloadHandler = new DownloadHandlerBuffer()
        };

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.text, true);
        }
        else
        {
            callback?.Invoke(null, false);
        }
    }

    /// <summary>
    /// Like _POST, but the reply is parsed into a new O through SendRequest.
    /// </summary>
    private static IEnumerator _POST_GetJson<I, O>(string path, I dataToSend, Action<O, bool> callback, bool logError)
        where I : class
        where O : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        byte[] jsonBinary = ConvertJsonToBinary(dataToSend);
        yield return SendRequest(url, HttpMethod.POST, callback, jsonBinary, logError: logError);
    }

    /// <summary>
    /// Same as _POST_GetJson, except the reply is written into dataToOverwrite, and the callback
    /// gets that object back on success.
    /// </summary>
    private static IEnumerator _POST_GetJsonOverwirte<I, O>(string path, I dataToSend, O dataToOverwrite, Action<O, bool> callback, bool logError)
        where I : class
        where O : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        byte[] jsonBinary = ConvertJsonToBinary(dataToSend);
        yield return SendRequest(url, HttpMethod.POST, callback, jsonBinary, dataToOverwrite, logError);
    }

    /// <summary>
    /// Issues a HEAD request, so only the status matters. The flag is the whole result, and
    /// logError is never read.
    /// </summary>
    private static IEnumerator _Call(string path, Action<bool> callback, bool logError)
    {
        string url = Path.Combine(WEB_ADRESS, path);
        var request = new UnityWebRequest(url, HttpMethod.HEAD.ToString())
        {
            downloadHandler = new DownloadHandlerBuffer()
        };

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(true);
        }
        else
        {
            callback?.Invoke(false);
        }
    }

    /// <summary>
    /// Sends the same POST as _POST minus the Content-Type header and the error logging; the reply
    /// body is ignored.
    /// </summary>
    private static IEnumerator _Send<I>(string path, I dataToSend, Action<bool> callback, bool logError)
        where I : class
    {
        string url = Path.Combine(WEB_ADRESS, path);
        byte[] jsonBinary = ConvertJsonToBinary(dataToSend);
        var request = new UnityWebRequest(url, HttpMethod.POST.ToString())
        {
            uploadHandler = new UploadHandlerRaw(jsonBinary),
            downloadHandler = new DownloadHandlerBuffer()
        };

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(true);
        }
        else
        {
            callback?.Invoke(false);
        }
    }

    /// <summary>
    /// Each public entry point only starts its coroutine on instance and returns. Callbacks run
    /// later, on Unity's main thread during coroutine updates, and a null callback is allowed.
    /// </summary>
    public static void GET_String(string path, Action<string, bool> callback, bool logError) => instance.StartCoroutine(_GET_String(path, callback, logError));
    public static void GET_Json<O>(string path, Action<O, bool> callback, bool logError) where O : class => instance.StartCoroutine(_GET_Json<O>(path, callback, logError));
    public static void GET_JsonOverwrite<O>(string path, O dataToOverwrite, Action<O, bool> callback, bool logError) where O : class => instance.StartCoroutine(_GET_JsonOverwrite<O>(path, dataToOverwrite, callback, logError));
    public static void POST<I>(string path, I dataToSend, Action<bool> callback, bool logError) where I : class => instance.StartCoroutine(_POST<I>(path, dataToSend, callback, logError));
    public static void POST_GetJson<I, O>(string path, I dataToSend, Action<O, bool> callback, bool logError)
        where I : class
        where O : class
        => instance.StartCoroutine(_POST_GetJson(path, dataToSend, callback, logError));
    public static void POST_GetString<I>(string path, I dataToSend, Action<string, bool> callback, bool logError)
        where I : class => instance.StartCoroutine(_POST_GetString<I>(path, dataToSend, callback, logError));
    public static void POST_GetJsonOverwirte<I, O>(string path, I dataToSend, O dataToOverwrite, Action<O, bool> callback, bool logError)
        where I : class
        where O : class => instance.StartCoroutine(_POST_GetJsonOverwirte(path, dataToSend, dataToOverwrite, callback, logError));
    /// <summary>
    /// Fires a HEAD request through _Call.
    /// </summary>
    public static void Call<O>(string path, Action<bool> callback, bool logError)
       where O : class => instance.StartCoroutine(_Call(path, callback, logError));
    public static void Send<I>(string path, I dataToSend, Action<bool> callback, bool logError)
        where I : class => instance.StartCoroutine(_Send<I>(path, dataToSend, callback, logError));

    /// <summary>
    /// Member names become the HTTP verb through ToString, so they must stay spelled exactly as the
    /// verbs.
    /// </summary>
    private enum HttpMethod
    {
        GET,
        POST,
        DELETE,
        HEAD
    }
    private class EmptyJsonClass { }
}

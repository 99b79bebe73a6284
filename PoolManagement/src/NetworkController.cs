/*
 * Runs HTTP requests through Unity's WWW as coroutines started on CoroutineHandler.Instance, and
 * keeps each request in the static Requests dictionary while it is in flight. Public GET and POST
 * first check reachability. They then start a routine that registers a DisposableWWW, waits until
 * it is done, cancelled or timed out, removes the entry and passes a success flag and the WWW to
 * the callback. With a callback, the key is the bare URL, so a second request to that URL is
 * dropped while the first is pending. Without one, a counter suffix keeps keys unique. A HEAD
 * helper reads a file size, and PackPostData/UnPackPostData add and strip a one-character header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using RalroRo;
using UnityEngine;

public static class NetworkController
{
    const bool LogEnabled = false;
    const bool Notification = false;
    const string ClassName = "NetworkController";

    /// <summary>
    /// Content type that InitializePOSTRequest always sends, so the object[]-holder POST overload
    /// posts plain text.
    /// </summary>
    public static Dictionary<string, string> baseHeader = new Dictionary<string, string> { { "Content-Type", "text/plain; charset=UTF-8" } };

    public static Dictionary<string, string> jsonHeader = new Dictionary<string, string> { { "Content-Type", "application/json; charset=UTF-8" } };

    /// <summary>
    /// Source of suffixes for keys of requests without a callback. For example, two such GETs to
    /// "u" get the keys "u0" and "u1".
    /// </summary>
    static int requestCounter = 0;

    /// <summary>
    /// In-flight requests by key. Initialize* adds the entry and GetResponse removes it after the
    /// wait. CANCEL looks up bare URLs, so it only reaches requests started with a callback.
    /// </summary>
    static readonly Dictionary<string, DisposableWWW> Requests = new Dictionary<string, DisposableWWW>();

    /// <summary>
    /// WaitTillFinish sums Time.deltaTime up to this, so the limit follows scaled game time. A
    /// request still running then fails DidRequestSucceed because isDone is false.
    /// </summary>
    const float WaitThreshold = 10; // Seconds

    /// <summary>
    /// PackPostData compresses only payloads whose UTF-8 length exceeds this many bytes.
    /// </summary>
    const float CompressThreshold = 1500000000;

    public static bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    #region PRESCRIPTION_REQUEST

    /// <summary>
    /// Sends a HEAD request through WebAsync, forwards its coroutine steps and then polls each
    /// frame until the response completes. It reports ContentLength. On an error or a missing
    /// response it logs the message and reports 100000 instead.
    /// </summary>
    public static IEnumerator GetURLFileSize(string url, Action<long> onFinish)
    {
        var webAsync = new WebAsync();

        var req = (HttpWebRequest) WebRequest.Create(url);
        req.Method = "HEAD";

        var e = webAsync.GetResponse(req);
        while (e.MoveNext())
        {
            yield return e.Current;
        }

        while (!webAsync.isResponseCompleted)
        {
            yield return null;
        }

        if (webAsync.requestState.errorMessage == null && webAsync.requestState.webResponse != null)
        {
            onFinish.Invoke(webAsync.requestState.webResponse.ContentLength);
        }
        else {
            Debug.Log(webAsync.requestState.errorMessage);
            onFinish.Invoke(100000);
        }
    }

    #endregion PRESCRIPTION_REQUEST

    /// <summary>
    /// Removes the entry as well as returning it, so the same key can be used again. A missing key
    /// throws KeyNotFoundException.
    /// </summary>
    static DisposableWWW GetResponse(string key)
    {
        var response = Requests[key];
        Requests.Remove(key);
        return response;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so callers either check ContainsKey or use a
    /// unique counter-suffixed key.
    /// </summary>
    static void InitializeGETRequest(string key, string url, Dictionary<string, string> headers)
    {
        Requests.Add(key, new DisposableWWW(url, headers));
    }

    static void InitializePOSTRequest(string key, string url, byte[] content)
    {
        Requests.Add(key, new DisposableWWW(url, content, baseHeader));
    }

    /// <summary>
    /// With null headers the WWW is built without custom headers rather than with baseHeader.
    /// </summary>
    static void InitializePOSTRequestForm(string key, string url, byte[] content, Dictionary<string, string> headers)
    {
        if (headers != null)
        {
            Requests.Add(key, new DisposableWWW(url, content, headers));
        }
        else
        {
            Requests.Add(key, new DisposableWWW(url, content));
        }
    }

    static void InitializePOSTRequestForm(string key, string url, WWWForm form)
    {
        Requests.Add(key, new DisposableWWW(url, form));
    }

    /// <summary>
    /// Yields one frame at a time until the WWW is done, CANCEL has disposed it, or WaitThreshold
    /// seconds pass. At 60 fps that is about 600 frames. It ends without marking or disposing the
    /// request.
    /// </summary>
    static IEnumerator WaitTillFinish(DisposableWWW request)
    {
        var elapsedTime = 0.0f;

        while (!request.disposed && !request.www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= WaitThreshold)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns the counter's current value and then increments it, giving "0", "1", "2" and so on.
    /// </summary>
    static string ObtainRequestID()
    {
        var requestID = requestCounter.ToString();
        requestCounter++;
        return requestID;
    }

    /// <summary>
    /// The disposed check comes first, so a cancelled WWW is not queried. Success needs the request
    /// finished with empty error text.
    /// </summary>
    static bool DidRequestSucceed(DisposableWWW request)
    {
        return !request.disposed && request.www.isDone && string.IsNullOrEmpty(request.www.error);
    }

    private class DisposableWWW
    {
        public readonly WWW www;
        public bool disposed = false;

        public DisposableWWW(string url)
        {
            www = new WWW(url);
        }

        /// <summary>
        /// A null headers dictionary falls back to the URL-only WWW constructor.
        /// </summary>
        public DisposableWWW(string url, Dictionary<string, string> headers)
        {
            if (headers == null)
            {
                www = new WWW(url);
            }
            else {
                www = new WWW(url, null, headers);
            }
        }

        public DisposableWWW(string url, byte[] data, Dictionary<string, string> headers)
        {
            www = new WWW(url, data, headers);
        }

        public DisposableWWW(string url, byte[] data)
        {
            www = new WWW(url, data);
        }

        public DisposableWWW(string url, WWWForm form)
        {
            www = new WWW(url, form);
        }

        public DisposableWWW(string url, WWWForm form, Dictionary<string, string> headers)
        {
            // The form's own headers (its content type) are sent too; the given ones win on a clash.
            var allHeaders = new Dictionary<string, string>(form.headers);
            foreach (var header in headers)
                allHeaders[header.Key] = header.Value;
            www = new WWW(url, form.data, allHeaders);
        }

        /// <summary>
        /// The flag is set after disposal. WaitTillFinish stops on it and DidRequestSucceed reports
        /// failure.
        /// </summary>
        public void Dispose()
        {
            www.Dispose();
            disposed = true;
        }
    }

    /// <summary>
    /// With a callback, a pending request to the same URL makes this return at once and never
    /// invoke the callback. Without one, the key gets a counter suffix, so duplicates run and the
    /// result is discarded.
    /// </summary>
    static IEnumerator GETRoutine(string url, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null)
        {
            if (Requests.ContainsKey(url))
            {
                yield break;
            }
        }

        var key = url;

        if (responseCallback == null)
        {
            key += ObtainRequestID();
        }

        InitializeGETRequest(key, url, headers);

        // The wait runs as a nested coroutine on CoroutineHandler.Instance. Whether it ends by
        // completion, cancellation or timeout, the entry is removed next.
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));

        var response = GetResponse(key);

        if (responseCallback != null)
        {
            responseCallback(DidRequestSucceed(response), response.www);
        }
    }

    /// <summary>
    /// Always keys on the bare URL, so a duplicate is dropped even without a callback. The holder
    /// objects are handed back to the callback unchanged.
    /// </summary>
    static IEnumerator GETRoutine(string url, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        var key = url;

        if (Requests.ContainsKey(key))
        {
            yield break;
        }

        InitializeGETRequest(key, url, null);

        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));

        var response = GetResponse(key);

        if (responseCallback != null)
        {
            responseCallback(DidRequestSucceed(response), response.www, holder);
        }
    }

    public static void GET(string url, Action<bool, WWW> responseCallback = null)
    {
        GET(url, null, responseCallback);
    }

    public static void GET(string url, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(GETRoutine(url, headers, responseCallback));
        }
        else if (responseCallback != null)
        {
            responseCallback(false, null);
        }
    }

    /// <summary>
    /// Offline, the callback is invoked synchronously with false, a null WWW and the holder.
    /// </summary>
    public static void GET(string url, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(GETRoutine(url, responseCallback, holder));
        }
        else {
            responseCallback(false, null, holder);
        }
    }

    static IEnumerator POSTRoutine(string url, byte[] content, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null)
        {
            if (Requests.ContainsKey(url))
            {
                yield break;
            }
        }

        var key = url;

        if (responseCallback == null)
        {
            key += ObtainRequestID();
        }

        InitializePOSTRequest(key, url, content);

        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));

        var response = GetResponse(key);

        if (responseCallback != null)
        {
            responseCallback(DidRequestSucceed(response), response.www);
        }
    }

    /// <summary>
    /// Same key and duplicate rules as the first GETRoutine. Headers are passed through, and null
    /// means none.
    /// </summary>
    static IEnumerator POSTRoutineForm(string url, byte[] content, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null)
        {
            if (Requests.ContainsKey(url))
            {
                yield break;
            }
        }

        var key = url;

        if (responseCallback == null)
        {
            key += ObtainRequestID();
        }

        InitializePOSTRequestForm(key, url, content, headers);

        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));

        var response = GetResponse(key);

        if (responseCallback != null)
        {
            responseCallback(DidRequestSucceed(response), response.www);
        }
    }

    /// <summary>
    /// Keys on the bare URL and posts with baseHeader through InitializePOSTRequest.
    /// </summary>
    static IEnumerator POSTRoutine(string url, byte[] content, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        var key = url;

        if (Requests.ContainsKey(key))
        {
            yield break;
        }

        InitializePOSTRequest(key, url, content);

        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));

        var response = GetResponse(key);

        if (responseCallback != null)
        {
            responseCallback(DidRequestSucceed(response), response.www, holder);
        }
    }

    /// <summary>
    /// Passes null headers, so this POST goes out without custom headers, unlike the holder
    /// overload that uses baseHeader.
    /// </summary>
    public static void POST(string url, byte[] content, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutineForm(url, content, null, responseCallback));
        }
        else if (responseCallback != null)
        {
            responseCallback(false, null);
        }
    }

    public static void POST(string url, byte[] content, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutineForm(url, content, headers, responseCallback));
        }
        else if (responseCallback != null)
        {
            responseCallback(false, null);
        }
    }

    public static void POST(string url, byte[] content, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutine(url, content, responseCallback, holder));
        }
        else {
            responseCallback(false, null, holder);
        }
    }

    /// <summary>
    /// Disposes the request but leaves the entry. The waiting routine then sees the flag, removes
    /// the entry and reports failure. Keys with a counter suffix are never matched.
    /// </summary>
    public static void CANCEL(string url)
    {
        if (Requests.ContainsKey(url))
        {
            Requests[url].Dispose();
        }
    }


    /// <summary>
    /// PlainText is zero, meaning no bit set. Compressed is bit 0.
    /// </summary>
    [Flags]
    public enum Header
    {
        PlainText = 0, Compressed = 1
    }

    /// <summary>
    /// Encodes to UTF-8, compresses above CompressThreshold, then prefixes the decimal text of the
    /// header flags. For example, "hi" gives header 0, head "0" (byte 48) and the result 48, 104,
    /// 105.
    /// </summary>
    public static byte[] PackPostData(this string str, bool encrypt = false)
    {
        var header = Header.PlainText;

        var content = System.Text.Encoding.UTF8.GetBytes(str);
        if (content.Length > CompressThreshold)
        {
            content = content.Compress();
            header |= Header.Compressed;
        }

        // With flag values 0 or 1 this is a single byte, '0' or '1', which is what both
        // UnPackPostData overloads expect.
        var head = System.Text.Encoding.UTF8.GetBytes(((int)header).ToString());

        var tempPost = new byte[content.Length + head.Length];

        for (var i = 0; i < head.Length; i++)
        {
            tempPost[i] = head[i];
        }

        Array.Copy(content, 0, tempPost, head.Length, content.Length);

        return tempPost;
    }

    /// <summary>
    /// Needs at least one character. The header is the character '0' (48, bit clear) or '1' (49,
    /// bit set), so the Compressed test works on the text prefix. The remaining chars are encoded
    /// back to UTF-8 bytes.
    /// </summary>
    public static string UnPackPostData(this string str)
    {
        var header = (ushort)str[0];

        var content = System.Text.Encoding.UTF8.GetBytes(str.Substring(1));

        if ((header & (ushort)Header.Compressed) != 0)
        {
            content = content.Decompress();
        }

        return System.Text.Encoding.UTF8.GetString(content);
    }

    /// <summary>
    /// The first byte is the header: 48 ('0') has bit 0 clear and 49 ('1') has it set. The
    /// remaining bytes are copied out. For example, 48, 104, 105 yields "hi". An empty array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string UnPackPostData(this byte[] str)
    {
        byte header = str[0];

        var content = new byte[str.Length - 1];
        for (var i = 0; i < str.Length - 1; i++)
        {
            content[i] = str[i + 1];
        }

        if ((header & (ushort)Header.Compressed) != 0)
        {
            content = content.Decompress();
        }

        return System.Text.Encoding.UTF8.GetString(content);
    }
}

// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm, NetworkReachability): written from the project's
// callers. WWW makes the real HTTP request through .NET's HttpClient on a background task, started when it is
// made; it is a CustomYieldInstruction, so a coroutine can yield it until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        readonly object m_lock = new object();
        volatile bool m_done;
        string m_error;
        byte[] m_bytes = new byte[0];
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        Texture2D m_texture;

        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        // No post data: GET; post data (even empty): POST, as in the engine.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var requestHeaders = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            byte[] body = postData != null ? (byte[])postData.Clone() : null;
            Task.Run(() => Run(url, body, requestHeaders));
        }

        async Task Run(string url, byte[] body, Dictionary<string, string> headers)
        {
            string error = null;
            byte[] bytes = new byte[0];
            var responseHeaders = new Dictionary<string, string>();
            try
            {
                using (var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    foreach (var kv in headers)
                    {
                        if (request.Content != null && IsContentHeader(kv.Key))
                        {
                            request.Content.Headers.Remove(kv.Key);
                            request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token).ConfigureAwait(false))
                    {
                        bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers)
                            responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers)
                            responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        if (!response.IsSuccessStatusCode)
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                error = m_cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            lock (m_lock)
            {
                m_error = error;
                m_bytes = bytes;
                m_responseHeaders = responseHeaders;
                m_done = true;
            }
        }

        static bool IsContentHeader(string name)
        {
            return name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Expires", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Last-Modified", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Allow", StringComparison.OrdinalIgnoreCase);
        }

        public override bool keepWaiting
        {
            get { return !m_done; }
        }

        public bool isDone
        {
            get { return m_done; }
        }

        public string error
        {
            get { lock (m_lock) return m_done ? m_error : null; }
        }

        public byte[] bytes
        {
            get { lock (m_lock) return m_bytes; }
        }

        public string text
        {
            get
            {
                // Always decodes as UTF-8 and drops a leading byte-order mark; it ignores any
                // charset in the Content-Type response header, which Unity uses to choose the
                // encoding.
                byte[] data = bytes;
                if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                    return Encoding.UTF8.GetString(data, 3, data.Length - 3);
                return Encoding.UTF8.GetString(data);
            }
        }

        public Texture2D texture
        {
            get
            {
                if (!m_done)
                    return null;
                // Built once, and the same texture is returned on later gets, where Unity makes a
                // new Texture2D on each get; its pixels are not decoded from the bytes here, and
                // only its size is read when they are a PNG.
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    m_texture.LoadImage(bytes);
                }
                return m_texture;
            }
        }

        public void Dispose()
        {
            if (!m_done)
                m_cancel.Cancel();
        }
    }

    public class WWWForm
    {
        /// <summary>
        /// No member here adds a field, as Unity's AddField and AddBinaryData do, so these lists
        /// stay empty and m_multipart stays false: data is always an empty url-encoded body, and
        /// headers always name that content type.
        /// </summary>
        readonly List<string> m_names = new List<string>();
        readonly List<byte[]> m_values = new List<byte[]>();
        readonly List<string> m_fileNames = new List<string>();
        readonly List<string> m_types = new List<string>();
        readonly string m_boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool m_multipart;

        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_multipart)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        if (i > 0)
                            sb.Append('&');
                        sb.Append(WebUtility.UrlEncode(m_names[i]));
                        sb.Append('=');
                        sb.Append(WebUtility.UrlEncode(Encoding.UTF8.GetString(m_values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }

                using (var stream = new MemoryStream())
                {
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        var head = new StringBuilder();
                        head.Append("--").Append(m_boundary).Append("\r\n");
                        head.Append("Content-Type: ").Append(m_types[i]).Append("\r\n");
                        head.Append("Content-disposition: form-data; name=\"").Append(m_names[i]).Append('"');
                        if (m_fileNames[i] != null)
                            head.Append("; filename=\"").Append(m_fileNames[i]).Append('"');
                        head.Append("\r\n\r\n");
                        byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
                        stream.Write(headBytes, 0, headBytes.Length);
                        stream.Write(m_values[i], 0, m_values[i].Length);
                        stream.Write(new byte[] { 13, 10 }, 0, 2);
                    }
                    byte[] tail = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
                    stream.Write(tail, 0, tail.Length);
                    return stream.ToArray();
                }
            }
        }
    }
}

// Stand-in for Unity's UnityWebRequest, WWW and AssetBundle (no engine here): synchronous real HTTP, host names mapped by UNITY_HOST_MAP, plain paths read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public string contentType;

        public byte[] data { get { return m_Data; } }

        public void Dispose()
        {
        }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }

        public string text { get { return m_Data == null ? "" : Encoding.UTF8.GetString(m_Data); } }

        public void Dispose()
        {
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            m_Request = request;
        }


        public override bool isDone { get { return m_Request.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool m_Done;
        private bool m_NetworkError;
        private bool m_HttpError;
        private string m_Error;
        private long m_ResponseCode;

        public string url;
        public string method = kHttpVerbGET;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public int timeout;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return m_NetworkError; } }
        public bool isHttpError { get { return m_HttpError; } }
        public string error { get { return m_Error; } }
        public long responseCode { get { return m_ResponseCode; } }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(postData) ? "" : Uri.EscapeDataString(postData));
            UploadHandlerRaw up = new UploadHandlerRaw(body);
            up.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            StringBuilder sb = new StringBuilder();
            if (formFields != null)
            {
                foreach (KeyValuePair<string, string> kv in formFields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? ""));
                }
            }
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(sb.ToString()));
            up.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string v;
            return m_Headers.TryGetValue(name, out v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns a new operation without sending again, whereas Unity throws
            // InvalidOperationException for a request that was already sent.
            if (!m_Done)
            {
                string contentType = GetRequestHeader("Content-Type") ?? (uploadHandler != null ? uploadHandler.contentType : null);
                byte[] body = uploadHandler != null ? uploadHandler.data : null;
                // The request runs to completion inside this call and blocks the caller, so the
                // returned operation is already done; Unity starts it in the background and
                // returns at once.
                HttpResult r = HttpTransport.Send(url, method, m_Headers, body, contentType, timeout);
                m_NetworkError = r.NetworkError;
                m_HttpError = r.HttpError;
                m_Error = r.Error;
                m_ResponseCode = r.Code;
                if (downloadHandler != null)
                {
                    downloadHandler.m_Data = r.Body ?? new byte[0];
                }
                m_Done = true;
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose()
        {
        }
    }

    internal class HttpResult
    {
        public bool NetworkError;
        public bool HttpError;
        public string Error;
        public string Reason;
        public long Code;
        public byte[] Body = new byte[0];
    }

    internal static class HttpTransport
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        private static HttpResult Fail(string error)
        {
            return new HttpResult { NetworkError = true, Error = error };
        }

        // UNITY_HOST_MAP: "host=127.0.0.1:PORT[,host=127.0.0.1:PORT...]", read at each request.
        private static string MapUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }
            string map = Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "";
            foreach (string entry in map.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    // A mapped entry always yields an http URL that keeps only the path and query,
                    // so an https request goes unencrypted to the mapped address.
                    return "http://" + entry.Substring(eq + 1).Trim() + uri.PathAndQuery;
                }
            }
            // Unmapped hosts other than localhost fail with a resolve error and no network
            // attempt, where Unity would contact the real host.
            if (uri.Host == "localhost" || uri.Host == "127.0.0.1")
            {
                return url;
            }
            return null;
        }

        public static HttpResult Send(string url, string method, Dictionary<string, string> headers, byte[] body, string contentType, int timeoutSeconds)
        {
            if (string.IsNullOrEmpty(url))
            {
                return Fail("Cannot resolve destination host");
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                if (!File.Exists(path))
                {
                    return Fail("Cannot connect to destination host");
                }
                return new HttpResult { Code = 0, Body = File.ReadAllBytes(path) };
            }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return Fail("Unsupported protocol");
            }
            string target = MapUrl(url);
            if (target == null)
            {
                return Fail("Cannot resolve destination host");
            }
            try
            {
                // A timeout of 0 or less becomes 60 seconds here; in Unity a timeout of 0 applies
                // no timeout at all.
                using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), target))
                using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 60)))
                {
                    if (body != null || method == "POST" || method == "PUT")
                    {
                        msg.Content = new ByteArrayContent(body ?? new byte[0]);
                        if (contentType != null)
                        {
                            msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                    }
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (HttpResponseMessage resp = client.SendAsync(msg, cts.Token).GetAwaiter().GetResult())
                    {
                        HttpResult r = new HttpResult();
                        r.Code = (long)resp.StatusCode;
                        r.Reason = resp.ReasonPhrase;
                        r.Body = resp.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
                        // Any status outside 200 to 299 counts as an HTTP error here; Unity's
                        // isHttpError is set only for codes of 400 and above.
                        if (r.Code < 200 || r.Code >= 300)
                        {
                            r.HttpError = true;
                            r.Error = "HTTP/1.1 " + r.Code + " " + resp.ReasonPhrase;
                        }
                        return r;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return Fail("Request timeout");
            }
            catch (Exception)
            {
                return Fail("Cannot connect to destination host");
            }
        }
    }
}

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly HttpResult m_Result;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            m_Result = HttpTransport.Send(url, "GET", new Dictionary<string, string>(), null, null, 0);
        }

        /// <summary>
        /// Always true because the constructor already fetched the URL synchronously; Unity's WWW
        /// downloads in the background and isDone starts false.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get { return m_Result.HttpError ? m_Result.Code + " " + m_Result.Reason : m_Result.Error; } }
        public byte[] bytes { get { return m_Result.Body ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && bytes.Length > 0)
                {
                    m_Texture = Texture2D.FromImageBytes(bytes);
                }
                return m_Texture;
            }
        }

        public void Dispose()
        {
        }
    }

    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // Always null, so no bundle is ever loaded; Unity returns the loaded bundle and gives
            // null only when loading fails.
            return null;
        }
    }
}

// Stand-in for the Unity engine: WWW and WWWForm over System.Net.Http (file paths and file:// URLs are read from disk;
// http URLs go through the proxy that the http_proxy and no_proxy settings name).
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
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        readonly string m_Boundary = Guid.NewGuid().ToString("N");

        // The body and its Content-Type, to post with headers of one's own (new WWW(url, form.data, headers))
        public byte[] data { get { return ToContent().ReadAsByteArrayAsync().Result; } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", ToContent().Headers.ContentType.ToString() } }; } }

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        internal HttpContent ToContent()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            var mp = new MultipartFormDataContent(m_Boundary);
            foreach (var f in m_Fields) mp.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in m_Files)
            {
                var c = new ByteArrayContent(f.Item2);
                c.Headers.TryAddWithoutValidation("Content-Type", f.Item4);
                mp.Add(c, f.Item1, f.Item3);
            }
            return mp;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { Proxy = new EnvironmentProxy() }) { Timeout = TimeSpan.FromSeconds(60) };
        internal static int s_Pending;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;
        internal readonly string m_Url;

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, null, postData, headers) { }

        WWW(string url, WWWForm form, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Interlocked.Increment(ref s_Pending);
            Task.Run(() => Fetch(form, postData, headers));
        }

        /// <summary>
        /// The hash is ignored and nothing is cached, so every call starts a fresh download, unlike
        /// Unity, which keeps a copy keyed by the hash and reuses it.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        async Task Fetch(WWWForm form, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string local = LocalPath(m_Url);
                if (local != null)
                {
                    if (File.Exists(local)) m_Bytes = File.ReadAllBytes(local);
                    else m_Error = "Couldn't open file " + local;
                    return;
                }
                HttpContent content = form != null ? form.ToContent() : postData != null ? new ByteArrayContent(postData) : null;
                var req = new HttpRequestMessage(content != null ? HttpMethod.Post : HttpMethod.Get, m_Url) { Content = content };
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null)
                        {
                            content.Headers.Remove(h.Key);
                            content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (var resp = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                m_Error = ex is OperationCanceledException ? "Request aborted" : ex.GetBaseException().Message;
            }
            finally
            {
                m_Done = true;
                Interlocked.Decrement(ref s_Pending);
            }
        }

        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return new Uri(url).LocalPath;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return null;
            return Path.IsPathRooted(url) ? url : null;
        }

        internal override bool keepWaiting { get { return !m_Done; } }
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports fractions while a
        /// download runs.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                return m_Bundle ?? (m_Bundle = AssetBundle.FromBytes(m_Bytes));
            }
        }

        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
    }

    // The http_proxy and no_proxy settings as they are when a request is sent (the runtime's default proxy reads them once,
    // at the first request of the process)
    sealed class EnvironmentProxy : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        static string Setting(string name) { return Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant()); }

        public Uri GetProxy(Uri destination)
        {
            var proxy = Setting("http_proxy");
            return new Uri(proxy.Contains("://") ? proxy : "http://" + proxy);
        }

        public bool IsBypassed(Uri host)
        {
            if (host.Scheme != Uri.UriSchemeHttp || string.IsNullOrEmpty(Setting("http_proxy"))) return true;
            foreach (var entry in (Setting("no_proxy") ?? "").Split(','))
            {
                var name = entry.Trim().TrimStart('*', '.');
                if (entry.Trim() == "*" || (name.Length > 0 && (string.Equals(host.Host, name, StringComparison.OrdinalIgnoreCase)
                    || host.Host.EndsWith("." + name, StringComparison.OrdinalIgnoreCase)))) return true;
            }
            return false;
        }
    }
}

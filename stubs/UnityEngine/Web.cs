// Stand-in for the game engine's web requests (WWW and UnityWebRequest). file:// URLs read the local
// file; http(s) URLs are answered from the web root folder as ROOT/host/decoded-path, the query
// ignored. A missing file is a 404 HTTP error; with no web root every http(s) request is a network
// error. A request takes a short, fixed stretch of game time, so progress climbs over frames.
using System;
using System.IO;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public static class WebRoot
    {
        /// <summary>The folder that answers http(s) requests; null means no network.</summary>
        public static string Path { get; set; }
        public const float RequestSeconds = 0.5f;
        /// <summary>Every URL asked for, in order, so a run can be read back.</summary>
        public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

        internal static (byte[] data, string error, long code) Fetch(string url)
        {
            Requests.Add(url);
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    var file = Uri.UnescapeDataString(url.Substring(5).TrimStart('/'));
                    file = "/" + file;
                    return File.Exists(file) ? (File.ReadAllBytes(file), null, 200) : (null, "Cannot connect to destination host", 0);
                }
                var uri = new Uri(url);
                if (Path == null) return (null, "Cannot resolve destination host", 0);
                var local = System.IO.Path.Combine(Path, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
                return File.Exists(local) ? (File.ReadAllBytes(local), null, 200) : (null, "HTTP/1.1 404 Not Found", 404);
            }
            catch (UriFormatException)
            {
                return (null, "Cannot resolve destination host", 0);
            }
        }
    }

    /// <summary>A request that runs over game time and completes once.</summary>
    internal sealed class Transfer
    {
        readonly string url;
        readonly float start = Time.time;
        readonly float duration;
        (byte[] data, string error, long code)? result;
        public Action<Transfer> completed;

        public Transfer(string url)
        {
            this.url = url;
            duration = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? 0f : WebRoot.RequestSeconds;
        }
        public bool isDone
        {
            get
            {
                // The fetch runs only when isDone, progress or a result is read after the delay,
                // so a request nobody polls never reaches WebRoot or its Requests list, unlike a
                // Unity request, which proceeds by itself.
                if (result == null && Time.time >= start + duration - 1e-4f)
                {
                    result = WebRoot.Fetch(url);
                    completed?.Invoke(this);
                }
                return result != null;
            }
        }
        public float progress => isDone ? 1f : duration <= 0 ? 0f : Mathf.Clamp01((Time.time - start) / duration);
        public byte[] data => isDone ? result.Value.data : null;
        public string error => isDone ? result.Value.error : null;
        public long code => isDone ? result.Value.code : 0;
        public ulong bytesDownloaded => isDone ? (ulong)(data?.Length ?? 0) : 0;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer transfer;
        public WWW(string url)
        {
            this.url = url;
            transfer = new Transfer(url);
        }
        public string url { get; }
        public override bool keepWaiting => !isDone;
        public bool isDone => transfer.isDone;
        public float progress => transfer.progress;
        public string error => transfer.error;
        public byte[] bytes => transfer.data ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public int bytesDownloaded => (int)transfer.bytesDownloaded;
        AssetBundle bundle;
        /// <summary>Loaded once per download, as the engine keeps it: after Unload this stays the unloaded bundle.</summary>
        public AssetBundle assetBundle => bundle ??= transfer.data == null ? null : AssetBundle.LoadFromMemory(transfer.data);
        public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the download's native resources
        /// here.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;
        public virtual byte[] data => bytes;
        public virtual string text => bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        internal virtual void Receive(byte[] received) => bytes = received;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes the body to a file; its data and text are not kept.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) => this.path = path;
        public override byte[] data => throw new NotSupportedException("Raw data access is not supported");
        public override string text => throw new NotSupportedException("String access is not supported");
        internal override void Receive(byte[] received)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, received);
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        Transfer transfer;

        public UnityWebRequest(string url) => this.url = url;
        public UnityWebRequest(string url, string method) : this(url) => this.method = method;
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            transfer = new Transfer(url);
            transfer.completed = t =>
            {
                if (t.error == null) downloadHandler?.Receive(t.data);
                else if (t.code == 404) downloadHandler?.Receive(Encoding.UTF8.GetBytes("Not Found"));
            };
            op.poll = () => transfer.isDone;
            op.progressPoll = () => transfer.progress;
            return op;
        }

        public bool isDone => transfer != null && transfer.isDone;
        public float downloadProgress => transfer?.progress ?? 0f;
        public bool isNetworkError => isDone && transfer.error != null && transfer.code == 0;
        public bool isHttpError => isDone && transfer.code >= 400;
        public string error => isDone ? (transfer.code == 404 ? "HTTP/1.1 404 Not Found" : transfer.error) : null;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which releases the request's native resources
        /// here.
        /// </summary>
        public void Dispose() { }
    }
}

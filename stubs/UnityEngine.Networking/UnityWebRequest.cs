// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, UnityWebRequestAssetBundle, download
// handlers): a request completes when it is sent. A file:// URL reads the local file; an http(s) URL
// whose host is listed in UnityWebRequest.localHosts reads the file under that folder (no network),
// any other is fetched with HttpClient. Asset bundles are files of the stand-in's own format (see
// AssetBundle.cs); one fetched with a valid hash is kept in Caching. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Hosts served from local folders: http://host/a/b reads folder/a/b (the host sets them).</summary>
        public static readonly Dictionary<string, string> localHosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return _operation != null; } }
        public string error { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer()); }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be changed");
            var bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
            byte[] data = bundleHandler != null ? Caching.Get(BundleName(), bundleHandler.hash) : null;
            if (data == null) data = Fetch();
            else responseCode = 200;
            if (data != null && downloadHandler != null && !(isHttpError && bundleHandler != null))
            {
                string handlerError = downloadHandler.Receive(BundleName(), data);
                if (handlerError != null) error = handlerError;
                else if (bundleHandler != null) Caching.Put(BundleName(), bundleHandler.hash, data);
            }
            _operation = new UnityWebRequestAsyncOperation { isDone = true };
            return _operation;
        }

        public void Dispose() { if (downloadHandler != null) downloadHandler.Dispose(); }

        private string BundleName()
        {
            var path = url ?? "";
            int q = path.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) path = path.Substring(0, q);
            return Uri.UnescapeDataString(path.TrimEnd('/').Substring(path.TrimEnd('/').LastIndexOf('/') + 1));
        }

        private byte[] Fetch()
        {
            if (method != kHttpVerbGET)
                return Fail("The stand-in UnityWebRequest only sends GET requests, not " + method);
            string file = LocalFile(url);
            if (file != null)
            {
                if (!File.Exists(file)) return Fail("Cannot connect to destination host: " + file + " does not exist");
                responseCode = 200;
                return File.ReadAllBytes(file);
            }
            try
            {
                using (var response = _http.GetAsync(url).GetAwaiter().GetResult())
                {
                    responseCode = (long)response.StatusCode;
                    var bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                    return bytes;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                return Fail("Cannot connect to destination host: " + e.Message);
            }
        }

        private byte[] Fail(string message)
        {
            error = message;
            return null;
        }

        /// <summary>The local file a URL names: file:// URLs, and http(s) URLs of a host in localHosts.</summary>
        private static string LocalFile(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !localHosts.TryGetValue(uri.Host, out var folder)) return null;
            return Path.Combine(folder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data { get; private set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
        public bool isDone { get; private set; }

        /// <summary>Takes the downloaded data; returns an error message, or null.</summary>
        internal virtual string Receive(string name, byte[] bytes)
        {
            data = bytes;
            isDone = true;
            return null;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { this.hash = hash; this.crc = crc; }

        internal uint crc { get; }
        internal Hash128 hash { get; }

        /// <summary>The bundle read from the data, null when it could not be loaded.</summary>
        public AssetBundle assetBundle { get; private set; }

        internal override string Receive(string name, byte[] bytes)
        {
            base.Receive(name, bytes);
            string error;
            assetBundle = AssetBundle.Load(name, bytes, crc, out error);
            return error;
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            return handler == null ? null : handler.assetBundle;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc));
        }
    }
}

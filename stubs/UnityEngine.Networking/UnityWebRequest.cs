// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, UnityWebRequestAssetBundle, download
// handlers): a request completes when it is sent, with no network. A file:// URL reads the local file; an
// http(s) URL whose host is listed in UnityWebRequest.localHosts reads the file under that folder; any other
// host cannot be reached. Asset bundles are files of the stand-in's own format (see AssetBundle.cs); one
// fetched with a valid hash is kept in Caching. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public static readonly Dictionary<string, string> localHosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be changed");
            var bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
            byte[] data = bundleHandler != null ? Caching.Get(BundleName(), bundleHandler.hash) : null;
            if (data == null) data = Fetch();
            if (data != null && downloadHandler != null)
            {
                string handlerError = downloadHandler.Receive(BundleName(), data);
                if (handlerError != null) error = handlerError;
                else if (bundleHandler != null) Caching.Put(BundleName(), bundleHandler.hash, data);
            }
            // The request is already finished when SendWebRequest returns, so isDone is true at
            // the first check, whereas Unity's request runs over later frames.
            _operation = new UnityWebRequestAsyncOperation { isDone = true };
            return _operation;
        }

        /// <summary>
        /// The download handler is always disposed with the request here; Unity does so only while
        /// disposeDownloadHandlerOnDispose is true, which is its default.
        /// </summary>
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
            string file = LocalFile(url);
            if (file != null && File.Exists(file)) return File.ReadAllBytes(file);
            error = "Cannot connect to destination host: " + url;
            return null;
        }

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
        internal abstract string Receive(string name, byte[] bytes);

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { this.hash = hash; this.crc = crc; }

        internal uint crc { get; }
        internal Hash128 hash { get; }

        public AssetBundle assetBundle { get; private set; }

        internal override string Receive(string name, byte[] bytes)
        {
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
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle(uri, hash, crc));
        }
    }
}

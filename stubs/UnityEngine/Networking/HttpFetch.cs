// Stand-in helper (not in Unity): the one download routine behind WWW and BestHTTP. http(s) goes
// through HttpClient (after ServerUrl.Rewrite); file:// is read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    internal class HttpFetchResult
    {
        public int StatusCode;
        public string Message;
        public byte[] Data;
    }

    internal static class HttpFetch
    {
        /// <summary>Applied when the shared client is first made (BestHTTP's HTTPManager sets it).</summary>
        public static int MaxConnectionsPerServer = 4;

        private static readonly object _lock = new object();
        private static HttpClient _client;

        private static HttpClient Client
        {
            get
            {
                lock (_lock)
                {
                    if (_client == null)
                    {
                        SocketsHttpHandler handler = new SocketsHttpHandler();
                        handler.MaxConnectionsPerServer = Math.Max(1, MaxConnectionsPerServer);
                        _client = new HttpClient(handler);
                        _client.Timeout = Timeout.InfiniteTimeSpan;
                    }
                    return _client;
                }
            }
        }

        /// <summary>
        /// GETs the URL. Any answer from a server (404 included) is a result; a transport failure
        /// or cancellation throws. A missing file:// file gives status 404.
        /// </summary>
        public static async Task<HttpFetchResult> GetAsync(string url, CancellationToken token)
        {
            HttpFetchResult result = new HttpFetchResult();
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (!File.Exists(path))
                {
                    result.StatusCode = 404;
                    result.Message = "Not Found";
                    result.Data = new byte[0];
                    return result;
                }
                result.Data = await File.ReadAllBytesAsync(path, token);
                result.StatusCode = 200;
                result.Message = "OK";
                return result;
            }

            Uri uri = ServerUrl.Rewrite(new Uri(url));
            using (HttpResponseMessage response = await Client.GetAsync(uri, token))
            {
                result.StatusCode = (int)response.StatusCode;
                result.Message = response.ReasonPhrase ?? "";
                result.Data = await response.Content.ReadAsByteArrayAsync(token);
            }
            return result;
        }
    }
}

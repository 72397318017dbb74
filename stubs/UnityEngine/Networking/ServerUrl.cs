// Stand-in helper (not in Unity): points every http(s) URL the game builds at the stand-in server
// named by the NURIE_SERVER setting; used by both WWW and BestHTTP.
using System;

namespace UnityEngine.StandIn
{
    public static class ServerUrl
    {
        /// <summary>
        /// With NURIE_SERVER set (e.g. http://127.0.0.1:8931), an http or https URL gets that
        /// scheme, host and port; path and query stay. Other URLs, or no setting, are unchanged.
        /// </summary>
        public static Uri Rewrite(Uri uri)
        {
            string server = Environment.GetEnvironmentVariable("NURIE_SERVER");
            if (string.IsNullOrEmpty(server) || uri == null || !uri.IsAbsoluteUri)
            {
                return uri;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                return uri;
            }
            Uri target = new Uri(server);
            UriBuilder builder = new UriBuilder(uri);
            builder.Scheme = target.Scheme;
            builder.Host = target.Host;
            builder.Port = target.Port;
            return builder.Uri;
        }
    }
}

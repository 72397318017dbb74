// Stand-in for BestHTTP's HTTPManager: only the global connection cap the game sets.
using UnityEngine.StandIn;

namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>Connections per server of the shared HttpClient; takes effect before the first request.</summary>
        public static byte MaxConnectionPerServer
        {
            get { return (byte)HttpFetch.MaxConnectionsPerServer; }
            set { HttpFetch.MaxConnectionsPerServer = value; }
        }
    }
}

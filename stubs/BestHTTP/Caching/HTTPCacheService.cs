// Stand-in for BestHTTP's HTTPCacheService: the stand-in BestHTTP never caches (every request goes
// to the server), so there is never anything to clear.
namespace BestHTTP.Caching
{
    public static class HTTPCacheService
    {
        public static void BeginClear()
        {
        }
    }
}

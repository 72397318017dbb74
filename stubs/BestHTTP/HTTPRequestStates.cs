// Stand-in for BestHTTP's HTTPRequestStates: the game tests "State < Finished" for "still going",
// so the pending states come first and the final ones after Finished.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}

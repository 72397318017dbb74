// Stand-in for BestHTTP's HTTPRequest: a GET on a background task through HttpClient (URL
// redirected by NURIE_SERVER; file:// read from disk), finished on the main thread.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest : IDisposable
    {
        /// <summary>A request still going after this long ends as TimedOut.</summary>
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

        private OnRequestFinishedDelegate _callback;
        private CancellationTokenSource _cancel;
        private volatile bool _aborted;

        public HTTPRequest(Uri uri)
            : this(uri, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            _callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; private set; }

        /// <summary>Changes only on the main thread: at Send, and when the result is delivered.</summary>
        public HTTPRequestStates State { get; private set; }

        /// <summary>Set when the server answered (any status); null after an error, abort or timeout.</summary>
        public HTTPResponse Response { get; private set; }

        /// <summary>The transport error when State is Error.</summary>
        public Exception Exception { get; private set; }

        public object Tag { get; set; }

        /// <summary>
        /// Starts the download. At the start of a later frame State becomes final and the callback
        /// (if any) runs with the response.
        /// </summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            CancellationTokenSource cancel = new CancellationTokenSource(RequestTimeout);
            _cancel = cancel;
            string url = Uri.OriginalString;
            Task.Run(async () =>
            {
                HTTPRequestStates state;
                HTTPResponse response = null;
                Exception error = null;
                try
                {
                    HttpFetchResult result = await HttpFetch.GetAsync(url, cancel.Token);
                    response = new HTTPResponse(result.StatusCode, result.Message, result.Data);
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException)
                {
                    state = _aborted ? HTTPRequestStates.Aborted : HTTPRequestStates.TimedOut;
                }
                catch (Exception e)
                {
                    error = e;
                    state = HTTPRequestStates.Error;
                }
                MainThread.Post(() => Deliver(state, response, error));
            });
            return this;
        }

        /// <summary>Stops a request still going; it ends as Aborted (callback included). No effect once finished.</summary>
        public void Abort()
        {
            if (State == HTTPRequestStates.Initial || State >= HTTPRequestStates.Finished || _aborted)
            {
                return;
            }
            _aborted = true;
            _cancel.Cancel();
            MainThread.Post(() => Deliver(HTTPRequestStates.Aborted, null, null));
        }

        /// <summary>Forgets the result; the stand-in holds no form fields or headers to clear.</summary>
        public void Clear()
        {
            Response = null;
            Exception = null;
        }

        /// <summary>Drops the callback (it will not run) and stops a request still going.</summary>
        public void Dispose()
        {
            _callback = null;
            Abort();
        }

        private void Deliver(HTTPRequestStates state, HTTPResponse response, Exception error)
        {
            if (State >= HTTPRequestStates.Finished)
            {
                return;
            }
            State = state;
            Response = response;
            Exception = error;
            OnRequestFinishedDelegate callback = _callback;
            _callback = null;
            if (callback != null)
            {
                callback(this, response);
            }
        }
    }
}

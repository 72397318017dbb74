// Stand-in for UnityEngine.WWW: a GET download on a background task (http(s) redirected by
// NURIE_SERVER, file:// read from disk); it becomes done at the start of a frame.
using System;
using System.Text;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string _url;
        private bool _isDone;
        private string _error;
        private byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            _url = url;
            System.Threading.Tasks.Task.Run(async () =>
            {
                string error = null;
                byte[] data = new byte[0];
                try
                {
                    HttpFetchResult result = await HttpFetch.GetAsync(url, CancellationToken.None);
                    data = result.Data;
                    if (result.StatusCode < 200 || result.StatusCode >= 300)
                    {
                        error = result.StatusCode + " " + result.Message;
                    }
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
                MainThread.Post(() =>
                {
                    _bytes = data;
                    _error = error;
                    _isDone = true;
                });
            });
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>Null on success; otherwise "404 Not Found" or the transport error's message.</summary>
        public string error
        {
            get { return _error; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        /// <summary>A new texture decoded from the downloaded PNG/JPG bytes on each call.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(_bytes);
                return tex;
            }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        /// <summary>Frees the download; the stand-in drops the bytes it holds.</summary>
        public void Dispose()
        {
            _bytes = new byte[0];
        }
    }
}

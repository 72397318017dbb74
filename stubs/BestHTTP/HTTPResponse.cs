// Stand-in for BestHTTP's HTTPResponse: status, reason and body of a finished request.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private Texture2D _texture;

        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public byte[] Data { get; private set; }

        /// <summary>True for a 2xx status.</summary>
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        /// <summary>The stand-in keeps no cache, so nothing comes from one.</summary>
        public bool IsFromCache
        {
            get { return false; }
        }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }

        /// <summary>The body decoded as an image (made once).</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (_texture == null && Data != null)
                {
                    _texture = new Texture2D(0, 0);
                    _texture.LoadImage(Data);
                }
                return _texture;
            }
        }
    }
}

using System;

namespace Assets.Scripts.Framework.HttpServer
{
    /// <summary>
    /// Thrown by a request handler to answer with an HTTP error status and a message.
    /// </summary>
    public class HttpException : Exception
    {
        public int StatusCode { get; private set; }

        public HttpException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}

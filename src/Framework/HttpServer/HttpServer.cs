using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Framework.HttpServer
{
    /// <summary>
    /// A small HTTP server on System.Net.HttpListener. Each request's body is read as text and
    /// handed with the request URI to the handler; the handler's bytes are the answer (no body for
    /// null). An HttpException from the handler answers with its status, any other error with 500.
    /// </summary>
    public class HttpServer
    {
        /// <summary>
        /// Bound on this machine only.
        /// </summary>
        private const string Prefix = "http://127.0.0.1:8080/";

        private HttpListener _listener;
        private Func<Uri, string, byte[]> _onMessage;

        /// <summary>
        /// Starts listening on a worker thread; the returned thread ends once the server listens
        /// (or failed to, see its Exception). Requests are then served on pool threads.
        /// </summary>
        public ThreadedMethod Start(Func<Uri, string, byte[]> onMessage)
        {
            _onMessage = onMessage;
            return new ThreadedMethod(() =>
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add(Prefix);
                _listener.Start();
                _listener.BeginGetContext(OnContext, null);
            });
        }

        /// <summary>
        /// Stops listening and frees the port.
        /// </summary>
        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
            }
        }

        private void OnContext(IAsyncResult asyncResult)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(asyncResult);
            }
            catch (Exception)
            {
                // The listener was closed.
                return;
            }

            _listener.BeginGetContext(OnContext, null);
            Answer(context);
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string data;
                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
                {
                    data = reader.ReadToEnd();
                }

                var body = _onMessage(context.Request.Url, data);
                response.StatusCode = 200;
                if (body != null)
                {
                    response.ContentType = "application/json";
                    Write(response, body);
                }
            }
            catch (Exception ex)
            {
                var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                var httpError = error as HttpException;
                if (httpError == null)
                {
                    Debug.LogException(error);
                }
                response.StatusCode = httpError != null ? httpError.StatusCode : 500;
                response.ContentType = "text/plain";
                Write(response, Encoding.UTF8.GetBytes(error.Message));
            }
            finally
            {
                response.Close();
            }
        }

        private static void Write(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}

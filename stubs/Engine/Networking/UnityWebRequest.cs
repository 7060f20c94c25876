// Stands in for Unity's web request module (UnityEngine.UnityWebRequestModule and
// UnityWebRequestTextureModule): real HTTP through one shared HttpClient, completing asynchronously.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>The shared HTTP client, and reading of file:// addresses and plain paths.</summary>
    internal static class WebTransport
    {
        /// <summary>
        /// Requests here give up after 100 seconds and report Request timeout, whereas a
        /// UnityWebRequest waits indefinitely while its timeout is 0, the default.
        /// </summary>
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        /// <summary>Fetches the address; the result's error is null on success.</summary>
        internal static async Task<WebResult> FetchAsync(string url)
        {
            var result = new WebResult();
            try
            {
                string path = LocalPath(url);
                if (path != null)
                {
                    result.Data = await File.ReadAllBytesAsync(path).ConfigureAwait(false);
                    return result;
                }
                using (HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false))
                {
                    result.Data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        result.ProtocolError = true;
                        result.Error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                result.Error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            return result;
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            }
            return Path.IsPathRooted(url) && !url.Contains("://") ? url : null;
        }
    }

    internal sealed class WebResult
    {
        public byte[] Data;
        public string Error;
        public bool ProtocolError;
    }

    /// <summary>A web request; SendWebRequest starts it and gives the operation a coroutine can yield.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3
        }

        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url)
        {
            this.url = url;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>
        /// This holds 0 until the request completes, a value this enum leaves unnamed; Unity's
        /// Result names it InProgress.
        /// </summary>
        public Result result { get; private set; }

        public bool isDone
        {
            get { return _operation != null && _operation.isDone; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be retried");
            }
            _operation = new UnityWebRequestAsyncOperation();
            // The body, result and completion are set in a continuation of the fetch task, not on
            // the main thread during a frame as in Unity.
            WebTransport.FetchAsync(url).ContinueWith(task =>
            {
                WebResult r = task.Result;
                downloadHandler?.Receive(r.Data ?? new byte[0]);
                result = r.Error == null ? Result.Success : r.ProtocolError ? Result.ProtocolError : Result.ConnectionError;
                _operation.Complete();
            });
            return _operation;
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>Receives the body of a request.</summary>
    public abstract class DownloadHandler
    {
        private byte[] _data;

        public byte[] data
        {
            get { return _data; }
        }

        internal virtual void Receive(byte[] body)
        {
            _data = body;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Receives an image; its texture has the size read from the PNG or JPEG header.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D _texture;

        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            var texture = new Texture2D(2, 2);
            _texture = texture.LoadImage(body) ? texture : null;
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerTexture)?.texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}

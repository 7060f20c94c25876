// Stands in for the Unity engine's old WWW class (UnityEngine.UnityWebRequestWWWModule): real HTTP,
// or the file of a file:// address, fetched in the background.
using System;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>Starts fetching its address when created; a coroutine yielding it waits until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task<WebResult> _task;

        public WWW(string url)
        {
            this.url = url;
            _task = WebTransport.FetchAsync(url);
        }

        public string url { get; }

        public bool isDone
        {
            get { return _task.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>Null while running or on success.</summary>
        public string error
        {
            get { return isDone ? _task.Result.Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _task.Result.Data ?? new byte[0] : new byte[0]; }
        }

        public Texture2D textureNonReadable
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        /// <summary>No audio decoding: the clip is empty.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return new AudioClip { name = url };
        }

        public static string EscapeURL(string s)
        {
            return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public void Dispose()
        {
        }
    }
}

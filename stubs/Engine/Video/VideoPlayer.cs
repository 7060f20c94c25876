// Stands in for Unity's video module (UnityEngine.Video): the VideoPlayer keeps its settings and
// reports prepared; no video is decoded.
using UnityEngine;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public string url { get; set; }

        public float playbackSpeed { get; set; } = 1f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Reports prepared on the next frame when the url names a file that exists or a web address;
        /// a missing file never completes, as its preparation would fail.
        /// </summary>
        public void Prepare()
        {
            string path = url != null && url.StartsWith("file://", System.StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (string.IsNullOrEmpty(path) || (!path.Contains("://") && !System.IO.File.Exists(path)))
            {
                return;
            }
            EngineLoop.Post(() => prepareCompleted?.Invoke(this));
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}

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

        public bool isPlaying { get; private set; }

        /// <summary>Reports prepared on the next frame, as a real preparation would later.</summary>
        public void Prepare()
        {
            EngineLoop.Post(() =>
            {
                prepareCompleted?.Invoke(this);
            });
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

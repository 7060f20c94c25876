/*
 * Extends the two-slot image swapper so the background can also be a video played by the
 * VideoPlayer on the same object. SetAnimatedBackground gives the player a URL and prepares it.
 * Its prepareCompleted event then starts a coroutine that fades out the shown picture, starts
 * playback, flips the slot and fades in the other picture, which carries a video material. Setting
 * a still image stops the player and clears CurrentPlayingVideoPath. The base FadeIn reads that
 * path to decide how visible an incoming picture becomes.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Assets.Scripts.Components.Background
{
    [RequireComponent(typeof(VideoPlayer))]
    public class BackgroundsSwapperComponent : ImagesSwapperComponent
    {
        /// <summary>
        /// When true, a new still image sets its picture's AspectRatioFitter to the texture's width
        /// over height. For example, 1920 by 1080 gives about 1.78.
        /// </summary>
        [SerializeField] bool _respectAspectRatio = true;
        GraphicSwapperElement active;
        GraphicSwapperElement inactive;
        public string CurrentPlayingVideoPath { get; private set; }

        VideoPlayer _videoPlayer;

        private Coroutine _animatedBackgroundCoroutine;

        private string _animatedBackgroundName;

        void Awake()
        {
            _videoPlayer = GetComponent<VideoPlayer>();
            // Videos play at half speed.
            _videoPlayer.playbackSpeed = 0.5f;
            // Playback starts only after preparation completes. The handler is removed in
            // OnDestroy.
            _videoPlayer.prepareCompleted += ShowAndStartVideo;
        }

        /// <summary>
        /// set new image with id name
        /// </summary>
        /// <param name="name"> id  </param>
        /// <param name="source"> new image texture  </param>
        public override void SetImage(string name, Sprite source)
        {
            var newelement = GetInactiveGraphicElement;
            if (source != null && _respectAspectRatio)
            {
                newelement.Picture.GetComponent<AspectRatioFitter>().aspectRatio =
                    (float) source.texture.width / source.texture.height;
            }

            // Clearing the path means a later SetAnimatedBackground with the same URL prepares the
            // player again instead of reusing it. It also lets the base FadeIn make the new image
            // fully visible.
            CurrentPlayingVideoPath = string.Empty;
            _videoPlayer.Stop();
            base.SetImage(name, source);
        }

        public override void FadeIn(Image target)
        {
            if (_videoPlayer.url == null)
            {
                return;
            }

            base.FadeIn(target);
        }

        public override void FadeOut(Image target)
        {
            base.FadeOut(target);
        }

        private IEnumerator FadeInCoroutine(Image target)
        {
            // Each frame adds 0.025 to the alpha and forces the colour to white, so a fade from 0
            // takes about 40 frames.
            while (target.color.a < 1)
            {
                target.color = new Color(1, 1, 1, target.color.a + 0.025f);
                yield return null;
            }
        }

        private IEnumerator FadeOutCoroutine(Image target)
        {
            while (target.color.a > 0)
            {
                //добавлятель прозрачности
                target.color = new Color(1, 1, 1, target.color.a - 0.025f);
                yield return null;
            }
        }

        public void SetAnimatedBackground(string name, string animatedBackgroundPath)
        {
            string fullPath = animatedBackgroundPath;
            _animatedBackgroundName = name;
            if (_videoPlayer != null)
            {
                // The same URL is already loaded, so preparation is skipped and the show sequence
                // runs at once.
                if (CurrentPlayingVideoPath == animatedBackgroundPath)
                {
                    ShowAndStartVideo(_videoPlayer);
                    return;
                }

                // Frees the render texture before the URL changes. This expects a target texture
                // to be assigned to the player.
                _videoPlayer.targetTexture.Release();
                _videoPlayer.url = fullPath;
                _videoPlayer.Prepare();
            }
        }

        private void ShowAndStartVideo(VideoPlayer videoPlayer)
        {
            _animatedBackgroundCoroutine = StartCoroutine(ShowAndStartVideoCoroutine(videoPlayer));
        }

        private IEnumerator ShowAndStartVideoCoroutine(VideoPlayer videoPlayer)
        {
            // Waits one second before swapping the pictures.
            yield return new WaitForSeconds(1);
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement inactive = GetInactiveGraphicElement;

            //on annule si on charge à nouveau la même chose que le background
            if (_animatedBackgroundName == active.Name)
            {
                yield break;
            }

            // The incoming picture drops its sprite and shows the video through a material from
            // Resources. It starts as transparent black, and the fade-in turns it to opaque white.
            inactive.Name = _animatedBackgroundName;
            inactive.Picture.sprite = null;
            inactive.Picture.material = Resources.Load("Materials/VideoBackground") as Material;
            inactive.Picture.color = new Color(0, 0, 0, 0);

            // The steps run in order: fully fade out the shown picture, play, record the URL, flip
            // the slot, then fade in. After SwitchSlot, the picture being faded in is the active
            // one.
            _fadeOutCoroutine = StartCoroutine(FadeOutCoroutine(active.Picture));
            yield return _fadeOutCoroutine;
            videoPlayer.Play();
            CurrentPlayingVideoPath = videoPlayer.url;
            SwitchSlot();
            _fadeInCoroutine = StartCoroutine(FadeInCoroutine(inactive.Picture));
            yield return _fadeInCoroutine;
        }

        private void OnDestroy()
        {
            _videoPlayer.prepareCompleted -= ShowAndStartVideo;
        }

        /// <summary>
        /// Stops only the show sequence. Preparation and playback are left running.
        /// </summary>
        public void StopLoadingAnimatedBackground()
        {
            if (_animatedBackgroundCoroutine != null)
            {
                StopCoroutine(_animatedBackgroundCoroutine);
            }
        }

        public void StopVideoPlayer()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.Stop();
            }
        }
    }
}

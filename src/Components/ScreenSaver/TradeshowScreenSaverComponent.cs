/*
 * A slideshow screen saver that loads the sprites under the TradeshowBackgrounds resource folder
 * and cycles them on one Image. Each sprite fades in, stays TimeAlive seconds, fades out, and is
 * then swapped for the next one, driven by Invoke scheduling and a manually run TweenCanvasAlpha.
 * Kill sets State to Killing and runs the Close tween; DestroyMe sets it to Killed and destroys
 * the object, and OnDestroy then unloads the sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScreenSaver
{
    public class TradeshowScreenSaverComponent : MonoBehaviour, IScreenSaverComponent
    {
        public Image Image;
        public ScreenSaverState State
        {
            get; 
            private set;
        }

        private Sprite[] images;
        /// <summary>
        /// Holds the index of the sprite that SwapImage shows next; it wraps back to 0 after the
        /// last one.
        /// </summary>
        private int currImage;

        private TweenCanvasAlpha _fadeTween;

        /// <summary>
        /// The number of seconds after a fade-in starts before FadeIn schedules FadeOut.
        /// </summary>
        public int TimeAlive;

        private CanvasGroup _canvasgroup;

        // Use this for initialization
        void Start ()
        {
            images = Resources.LoadAll<Sprite>("TradeshowBackgrounds");
                
            _canvasgroup = Image.gameObject.AddComponent<CanvasGroup>();
            _canvasgroup.alpha = 0;

            _fadeTween = Image.gameObject.AddComponent<TweenCanvasAlpha>();
            _fadeTween.AlphaCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            _fadeTween.Duration = 0.75f;
            _fadeTween.Method = TweenMethod.Manual;

            SwapImage();

            this.RunTween("Open");

            // SwapImage has already scheduled a FadeIn; it is cancelled so the cycle starts once.
            CancelInvoke("FadeIn");
            FadeIn();
        }

        // Update is called once per frame
        void Update () {

        }

        public void FadeOut()
        {
            _fadeTween.FromAlpha = _canvasgroup.alpha;
            _fadeTween.ToAlpha = 0;
            _fadeTween.OnCompleted = new UnityEngine.Events.UnityEvent();
            // When the fade-out completes, it chains into SwapImage.
            _fadeTween.OnCompleted.AddListener(SwapImage);
            _fadeTween.DoRun();
        }

        public void FadeIn()
        {
            Image.enabled = true;
            _fadeTween.FromAlpha = _canvasgroup.alpha;
            _fadeTween.ToAlpha = 1;
            // This is cleared so that finishing a fade-in does not call SwapImage from the
            // previous fade-out's listener.
            _fadeTween.OnCompleted = null;
            _fadeTween.DoRun();

            // Schedules FadeOut TimeAlive seconds from now, which continues the cycle.
            InvokeRepeating("FadeOut", TimeAlive, 0);
        }

        private void SwapImage()
        {
            Image.enabled = false;
            // At least one loaded sprite is needed; with 3 sprites the wrap below gives the order
            // 0, 1, 2, 0.
            Image.sprite = images[currImage];
            _canvasgroup.alpha = 0;
            currImage++;

            if(currImage >= images.Length)
            {
                currImage = 0;
            }

            // FadeIn starts the next sprite half a second later.
            InvokeRepeating("FadeIn", 0.5f, 0f);
        }

        private void OnDestroy()
        {
            foreach (Sprite sprite in images)
            {
                Resources.UnloadAsset(sprite);
            }
        }

        public void Kill()
        {
            State = ScreenSaverState.Killing;
            this.RunTween("Close");
        }

        public void DestroyMe()
        {
            State = ScreenSaverState.Killed;
            Destroy(this.gameObject);
        }
    }   
}

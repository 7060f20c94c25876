/*
 * Shows an "up next" panel with a countdown that plays the next episode automatically when time
 * runs out. Init fills in the title and poster, selects the start button, fades the panel in and
 * starts the clock. From then on, Update drives the radial fill and the finish check, while the
 * ManageCountdown coroutine redraws the number once a second. Moving the selection off the start
 * button cancels the countdown for good. Reaching the limit, or calling LaunchNow, fades the panel
 * out and only then hands the stored episode to the player. The _started, _finished and
 * _countdownCanceled flags are shared by Update, the coroutine and the finish check.
 */
using Assets.Scripts.Business;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rvolution.Api.Common;
using Assets.Scripts.Controllers.Applications;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Business.Pictures;
using System;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components
{
    class NextEpisodeComponent : MonoBehaviour
    {
        #region Unity Components
        [SerializeField]
        private Text _nextEpisodeResultTitle;
        [SerializeField]
        private GameObject _buttonStart;
        [SerializeField]
        private GameObject _buttonCancel;
        [SerializeField]
        GridElement _buttonsGridElement;
        [SerializeField]
        private GameObject _loader;
        [SerializeField]
        private Image _poster;
        [SerializeField]
        private Image _chronoImage;
        [SerializeField]
        private Text _countdown;
        [SerializeField]
        AspectRatioFitter _imageAspectRatioFitter;
        #endregion Unity Components

        #region Field
        /// <summary>
        /// Seconds before autoplay, read from settings in Start; the radial fill and both countdown
        /// formulas are built on it.
        /// </summary>
        private float TimeLimit = 0.0f;

        private System.DateTime _startTime;

        private bool _started;

        private bool _finished;

        private bool _countdownCanceled;

        #endregion Field

        #region Unity Lifecycle

        private void Start()
        {
            TimeLimit = RvolutionBusiness.Instance.Settings.TimeBetweenEpisodes;
            _countdownCanceled = false;
            _finished = false;
            _started = false;
            // The panel stays hidden until Init's FadeIn, so nothing shows while the poster is
            // still loading.
            GetComponent<CanvasGroup>().alpha = 0;
        }
        #endregion Unity Lifecycle

        #region Public Methods
        public IEnumerator Init(Button nextEpisode)
        {
            _nextMedia = nextEpisode;
            string episodeT = "";
            // The episode code is split on 'x' and its second part is shown, so "2x05" gives "05";
            // a code without 'x' leaves only the translated label.
            if (!string.IsNullOrEmpty(nextEpisode.Episode))
            {
                var t = nextEpisode.Episode.Split('x');
                if (t.Length > 1)
                {
                    episodeT = t[1];
                }
            }
            var title = LocalizationComponent.TranslateText("NextEpisode.Episode") + " " + episodeT;
            _nextEpisodeResultTitle.text = title;

            // The poster loads before the fade, so the panel appears already complete.
            yield return LoadPoster(nextEpisode.Icon);
            // This must come before StartChrono, because Update cancels the countdown as soon as
            // the selected object is not the start button.
            EventSystem.current.SetSelectedGameObject(_buttonStart);
            FadeIn();
            StartChrono();
        }


        public void StartChrono()
        {
            _started = true;
            // Wall-clock UTC time is used, so the countdown is unaffected by Time.timeScale.
            _startTime = System.DateTime.UtcNow;
            StartCoroutine(ManageCountdown());
        }

        private IEnumerator ManageCountdown()
        {
            while (_started && !_finished && !_countdownCanceled)
            {
                AddFeedbackBeatToCountdown();
                // Adding 1 before truncating makes the shown number the remaining seconds rounded
                // up: with TimeLimit 10, 0.3 s elapsed gives (int)10.7 = 10, and 9.5 s gives 1.
                var t = (int)(TimeLimit + 1.0f - (System.DateTime.UtcNow - _startTime).TotalSeconds);
                _countdown.text = t.ToString();
                // The realtime wait keeps the once-a-second redraw independent of time scale; the
                // loop exits on the next tick after any flag stops it.
                yield return new WaitForSecondsRealtime(1.0f);
            }
        }

        private void AddFeedbackBeatToCountdown()
        {
            // Any running beat is removed first so only one Anim sits on the number and the scale
            // changes never stack.
            if (_countdown.GetComponent<Anim>() != null)
            {
                Destroy(_countdown.GetComponent<Anim>());
            }
            var anim = _countdown.gameObject.AddComponent<Anim>();
            anim.Duration = 0.1f;
            anim.OnProgress += p =>
            {
                // As p runs from 0 to 1, the scale shrinks from 1.5 to 1.0 over the 0.1 s
                // duration, giving a pop on each tick.
                var trans = 1.5f - (p / 2.0f);
                _countdown.transform.localScale = Vector3.one * trans;
            };
            anim.OnFinish += () =>
            {
                _countdown.transform.localScale = Vector3.one;
            };
        }

        private void Update()
        {
            if (!_started || _countdownCanceled || _finished)
            {
                return;
            }

            // Drains the chrono image from full to empty: with TimeLimit 10 and 2.5 s elapsed, the
            // fill is 0.75.
            _chronoImage.fillAmount = 1.0f - (float)((System.DateTime.UtcNow - _startTime).TotalSeconds / TimeLimit);
            CheckIfAnotherButtonIsSelected();
            if (TimeHasReachedTimeLimit())
            {
                // Setting _finished first stops Update, the coroutine and TimeHasReachedTimeLimit
                // from acting again, so FadeOut starts only once.
                _finished = true;
                AddFeedbackBeatToCountdown();
                _countdown.text = "0";
                FadeOut();
            }
        }

        private void CheckIfAnotherButtonIsSelected()
        {
            // Any other selection counts, including the cancel button or no selection at all; once
            // _countdownCanceled is set, Update returns early, so this branch runs only once.
            if (EventSystem.current.currentSelectedGameObject != _buttonStart)
            {
                _countdownCanceled = true;
                FadeOutCountdown();
                StartCoroutine(SlideUpButtons());
            }
        }

        IEnumerator SlideUpButtons()
        {
            // The 0.5 s wait matches the loader fade in FadeOutCountdown, so the buttons move
            // after the countdown has faded.
            yield return new WaitForSecondsRealtime(0.5f);
            _buttonsGridElement.RelativePosition.y = 5;
            _buttonsGridElement.Recalculate();
        }

        private void FadeOutCountdown()
        {
            // Needs a CanvasGroup on _loader; alpha goes from 1 to 0 and is pinned to 0 at the
            // end.
            var fadeanim = _loader.AddComponent<Anim>();
            fadeanim.Duration = 0.5f;
            fadeanim.OnProgress += p =>
            {
                _loader.GetComponent<CanvasGroup>().alpha = (1.0f - p);
            };
            fadeanim.OnFinish += () =>
            {
                _loader.GetComponent<CanvasGroup>().alpha = 0.0f;
            };
        }

        private void FadeIn()
        {
            var fadeanim = gameObject.AddComponent<Anim>();
            fadeanim.Duration = 0.5f;

            // Alpha is forced to 0 when the animation starts and to 1 at the end, so the fade
            // always spans the full range; the Anim removes itself once finished.
            fadeanim.OnStart += () =>
            {
                GetComponent<CanvasGroup>().alpha = 0.0f;
            };

            fadeanim.OnProgress += p =>
            {
                GetComponent<CanvasGroup>().alpha = p;
            };
            fadeanim.OnFinish += () =>
            {
                GetComponent<CanvasGroup>().alpha = 1.0f;
                Destroy(fadeanim);
            };
        }

        private void FadeOut()
        {
            var fadeanim = gameObject.AddComponent<Anim>();
            fadeanim.Duration = 0.5f;

            fadeanim.OnProgress += p =>
            {
                GetComponent<CanvasGroup>().alpha = (1.0f - p);
            };
            fadeanim.OnFinish += () =>
            {
                GetComponent<CanvasGroup>().alpha = 0.0f;
                // Playback begins only after the panel is fully transparent.
                LoadNextEpisode();
            };
        }

        /// <summary>
        /// The episode to play, set by Init; while it is null, LoadNextEpisode does nothing.
        /// </summary>
        Button _nextMedia = null;

        private void LoadNextEpisode()
        {
            if (_nextMedia == null)
            {
                return;
            }

            var safeRvoBtn = _nextMedia as Button;
            // Hands the episode to the player, then calls FocusOut on this object's ViewComponent
            // to leave the panel.
            RvolutionController.Instance.PlaySelected(safeRvoBtn);

            var comp = GetComponent<Components.NavigationHelpers.ViewComponent>();
            comp.FocusOut();
        }


        /// <summary>
        ///     Vérifie si le temps timeLimit s'est écoulé depuis le début du chrono.
        /// </summary>
        private bool TimeHasReachedTimeLimit()
        {
            // Uses the same rounded-up value as the on-screen number, so it turns true when the
            // display would read 0, that is once elapsed time exceeds TimeLimit: with TimeLimit
            // 10, 10.2 s gives (int)0.8 = 0. After _finished is set it returns false.
            return (_finished ? false : ((int)(TimeLimit + 1.0f - (System.DateTime.UtcNow - _startTime).TotalSeconds) <= 0));
        }

        public void LaunchNow()
        {
            // Setting _finished halts Update and the countdown loop, so the timer cannot start a
            // second FadeOut.
            _finished = true;
            _buttonStart.SetActive(false);
            _buttonCancel.SetActive(false);
            FadeOut();
        }

        public IEnumerator LoadPoster(string poster)
        {
            var imgSettings = RvolutionBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;

            Sprite spriteResult = null;
            // The sprite is requested at the theme's poster size and arrives through the callback,
            // which is why the result is read only after the yield.
            yield return RvolutionBusiness.Instance.GetSprite(poster, PictureTypeEnum.Poster
                , imgSettings.PosterWidth, imgSettings.PosterHeight, (Sprite result) =>
            {
                spriteResult = result;
            }, true);

            if (spriteResult == null)
            {
                // Without a sprite, the poster keeps whatever it showed before.
                yield break;
            }
            if (_imageAspectRatioFitter != null)
            {
                // Matches the fitter to the texture's proportions, for example 680x1000 gives
                // 0.68.
                _imageAspectRatioFitter.aspectRatio = ((float)spriteResult.texture.width / (float)spriteResult.texture.height);
            }
            _poster.sprite = spriteResult;
        }
        #endregion Public Methods
    }
}

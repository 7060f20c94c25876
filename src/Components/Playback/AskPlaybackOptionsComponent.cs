/*
 * Decides how a media file should start playing. It may show a choice between resuming from the
 * bookmark, playing from the start and opening the Blu-ray menu. CurrentPlayBackInformation must
 * be set before the Init coroutine runs. Init reads the file type, settings and bookmark, and
 * writes the result into PlayBackOptions. Some cases destroy the component straight away;
 * otherwise ShowChoices activates the matching buttons. Each button handler adjusts the flags and
 * destroys the object. OnDestroy sets _isDisposed, which ends WaitForClose, so a caller can yield
 * on it and then read the final options and the cancel flag.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Rvolution.Api.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Components.Playback
{
    public class AskPlaybackOptionsComponent : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private OutlinedButtonComponent _resumePlayingButton;
        [SerializeField] private OutlinedButtonComponent _playFromStartButton;
        [SerializeField] private OutlinedButtonComponent _launchBlurayMenuButton;
        private bool _isDisposed;
        public PlayBackInformation CurrentPlayBackInformation { get; set; }

        /// <summary>
        /// Runs the checks in order and stops at the first one that ends the component: unknown
        /// file type, any DVD, or a Blu-ray with the Always setting. Other Blu-ray settings leave
        /// the menu flag as it is, and non-Blu-ray media clear it. A bookmark of 0 clears resume
        /// before the choices are built.
        /// </summary>
        public IEnumerator Init()
        {
            CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed = false;
            CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false;

            CurrentPlayBackInformation.MediaFileType = AnalyseHelper.GetMediaFileType(CurrentPlayBackInformation.ContextualPath);
            if (CurrentPlayBackInformation.MediaFileType == MediaFileType.Unknown)
            {
                Destroy(gameObject);
                yield break;
            }

            // Trailers are only considered when both the playback option and the media allow them.
            if (CurrentPlayBackInformation.PlayBackOptions.DemoTrailerAllowed && CurrentPlayBackInformation.CurrentMedia.IsDemoTrailerEnabled)
            {
                yield return PrepareDemoTrailers();
            }

            if (AnalyseHelper.IsDvd(CurrentPlayBackInformation.MediaFileType))
            {
                CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false; // On ne peut pas ouvrir un menu DVD mais c'est jugÃ© inutile tant que l'on a un autre bouton a afficher.
                CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed = false; // Le setting ResumePlaying sur un DVD n'a pas de sens, on retombe dans ce cas sur le menu du DVD

                // Une copie DVD peut etre reprise mais aucun menu n'est lancable, quelque soit le setting Resume,
                // on sort directement de l'init pour etre en accord avec la spec V4.5 "Prise en charge DVD/Blue-Ray" 
                Destroy(gameObject);
                yield break;
            }

            if (AnalyseHelper.IsBluray(CurrentPlayBackInformation.MediaFileType))
            {
                // The setting is stored as text, so it is compared with the enum member names.
                if (RvolutionBusiness.Instance.Settings.BluRayMenuLaunchBehaviour == BluRayLaunchMenuBehaviourEnum.Never.ToString())
                {
                    CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false;
                }
                else if (RvolutionBusiness.Instance.Settings.BluRayMenuLaunchBehaviour == BluRayLaunchMenuBehaviourEnum.Always.ToString())
                {
                    LaunchBlurayMenu();
                    yield break;
                }
            }
            else
            {
                CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false;
            }

            if (CurrentPlayBackInformation.CurrentMedia.BookmarkVideoPosition == 0)
            {
                CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed = false;
            }

            ShowChoices();

        }

        /// <summary>
        /// PlayFromStart is added only when at least one other choice exists. With no choice, the
        /// component destroys itself without showing anything and leaves the flags unchanged.
        /// </summary>
        public void ShowChoices()
        {
            List<PlaybackChoice> choices = new List<PlaybackChoice>();
            if (CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed) choices.Add(PlaybackChoice.ResumePlaying);
            if (CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed) choices.Add(PlaybackChoice.LaunchBlurayMenu);
            if (choices.Count == 0)
            {
                Destroy(gameObject);
                return;
            }
            choices.Add(PlaybackChoice.PlayFromStart);

            ShowChoiceButtons(choices);
            _content.SetActive(true);
        }

        /// <summary>
        /// Turns the demo trailer option off and completes at once.
        /// </summary>
        private IEnumerator PrepareDemoTrailers()
        {
            CurrentPlayBackInformation.PlayBackOptions.DemoTrailerAllowed = false;
            yield break;
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }
        /// <summary>
        /// Marks the launch as cancelled in the shared playback information before closing.
        /// </summary>
        public void OnCancel()
        {
            CurrentPlayBackInformation.IsLaunchCanceled = true;
            Destroy(gameObject);
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        private void ShowChoiceButtons(List<PlaybackChoice> choices)
        {
            if (choices.Contains(PlaybackChoice.ResumePlaying))
            {
                // A bookmark of 3725 seconds becomes "1:02:05": hours are unpadded, while minutes
                // and seconds use two digits. The result fills the {0} placeholder of the
                // translated label.
                System.TimeSpan time = System.TimeSpan.FromSeconds(CurrentPlayBackInformation.CurrentMedia.BookmarkVideoPosition);
                string str = time.Hours.ToString() + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
                _resumePlayingButton.gameObject.SetActive(true);
                _resumePlayingButton.ButtonText.text = string.Format(LocalizationComponent.TranslateText("PlaybackOption.ResumePlaying"), str);
            }
            if (choices.Contains(PlaybackChoice.PlayFromStart))
            {
                _playFromStartButton.gameObject.SetActive(true);
                _playFromStartButton.ButtonText.text = LocalizationComponent.TranslateText("PlaybackOption.PlayFromStart");
            }
            if (choices.Contains(PlaybackChoice.LaunchBlurayMenu))
            {
                _launchBlurayMenuButton.gameObject.SetActive(true);
                _launchBlurayMenuButton.ButtonText.text = LocalizationComponent.TranslateText("PlaybackOption.LaunchBlurayMenu");
            }
            // Focus moves into the view only after the chosen buttons have been activated.
            GetComponent<ViewComponent>().FocusIn();
        }

        /// <summary>
        /// Leaves ResumePlayingAllowed as it is and turns off trailers and the menu. Of these three
        /// options, only the resume flag can still be set afterwards.
        /// </summary>
        public void ResumePlaying()
        {
            CurrentPlayBackInformation.PlayBackOptions.DemoTrailerAllowed = false;
            CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false;
            Destroy(gameObject);
        }

        /// <summary>
        /// Clears the resume and menu flags; the trailer flag is left unchanged.
        /// </summary>
        public void PlayFromStart()
        {
            CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed = false;
            CurrentPlayBackInformation.PlayBackOptions.BlurayMenuAllowed = false;

            Destroy(gameObject);
        }

        /// <summary>
        /// Clears only the resume flag, leaving BlurayMenuAllowed and the trailer flag as they are.
        /// Init also calls this directly when the Blu-ray setting is Always.
        /// </summary>
        public void LaunchBlurayMenu()
        {
            CurrentPlayBackInformation.PlayBackOptions.ResumePlayingAllowed = false;
            Destroy(gameObject);
        }
    }
}

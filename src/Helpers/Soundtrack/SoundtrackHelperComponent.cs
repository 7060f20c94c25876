/*
 * Plays a background soundtrack for the focused menu button or synopsis, loading it from a local
 * file cache or the back office. Callers only post requests: FindIdAndLaunchSoundtrack queues a
 * soundtrack in _nextSoundtrack or asks for a stop, and raises _stopLoadAndLaunchRequested so a
 * load under way quits at its next check. Update starts one coroutine at a time, a fade-out or a
 * load, and each coroutine clears its own handle when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

namespace Assets.Scripts.Helpers.Soundtrack
{
    public class SoundtrackHelperComponent : MonoBehaviour
    {
        /// <summary>
        /// One day in ticks (100 ns units), the unit of DateTime.Ticks and of the buttons'
        /// last-check timestamps.
        /// </summary>
        public const long TicksPerDay = TimeSpan.TicksPerDay;
        #region CONST
        /// <summary>
        /// Minimum wait between two server lookups for a button that has no soundtrack id.
        /// </summary>
        private const long DayBeforeRefreshWhenNoSoundtrack = TicksPerDay;
        private const long DayBeforeRefreshDefault = 2592000000000L;
        /// <summary>
        /// Seconds the selection must stay on a showcase or actor button before its soundtrack
        /// loads; moving on during the wait cancels the load.
        /// </summary>
        private const float DefaultDelay = 1.5f;
        /// <summary>
        /// Synopsis screens start their soundtrack with no wait.
        /// </summary>
        private const float SynopsisDelay = 0.0f;
        #endregion

        #region ATTRIBUTES
        //Current delay before soundtrack launching process
        private float _currentDelay = 0;

        //AudioSource to play sound
        private AudioSource _audioComponent;
        //Current soundtrackId already running
        private string _soundtrackRunning = null;
        //Describes if one coroutine is actually running
        private Coroutine _loadAndLaunchInProgress;
        /// <summary>
        /// Handle of the running fade-out; Update starts nothing while this or the load handle is
        /// set.
        /// </summary>
        private Coroutine _fadeOutInProgress;
        //Give the signal to stop the current soundtrack
        private bool _stopReadingRequested = false;
        /// <summary>
        /// Set by each new request or stop request and polled by LoadAndLaunchSoundtrack to abort
        /// early; Update clears it just before starting the next load.
        /// </summary>
        private bool _stopLoadAndLaunchRequested = false;

        /// <summary>
        /// Pending request, consumed by Update; a newer request overwrites it, so only the latest
        /// selection is loaded.
        /// </summary>
        private NextSoundtrack _nextSoundtrack;

        /// <summary>
        /// View types on which a selection may start a new soundtrack.
        /// </summary>
        private readonly List<Type> _currentViewAllowedToLaunchSoundtracks = new List<Type>
        {
            typeof(BaseMenuComponent)
        };

        /// <summary>
        /// View types that keep the current soundtrack playing but never start one.
        /// </summary>
        private readonly List<Type> _currentViewAllowedToListenToSoundtracks = new List<Type>
        {
            typeof(ImagePickerComponent),
            typeof (Assets.Scripts.Components.SetPicture.SetPictureComponent),
            typeof(Assets.Scripts.Components.PutInCache.LoadingOverlayComponent),
            typeof(PopupWithScrollViewComponent)
        };
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Lazily cached AudioSource from the same GameObject; it is null if the object has none.
        /// </summary>
        public AudioSource AudioComponent
        {
            get
            {
                if (_audioComponent == null)
                {
                    _audioComponent = GetComponent<AudioSource>();
                }
                return _audioComponent;
            }
        }
        #endregion

        /// <summary>
        /// Resets all request and coroutine state so the component starts idle.
        /// </summary>
        private void Start()
        {          
            _soundtrackRunning = null;
            _stopLoadAndLaunchRequested = false;
            _stopReadingRequested = false;
            _loadAndLaunchInProgress = null;
            _fadeOutInProgress = null;
            _nextSoundtrack = null;
        }

        /// <summary>
        /// Waits for any fade-out first, because the fade ends by restoring the volume it started
        /// from and would overwrite a value set here. The setting is parsed case-insensitively;
        /// text that is not an enum name makes Enum.Parse throw.
        /// </summary>
        public IEnumerator SetVolumeSoundtrack()
        {
            yield return new WaitUntil(() => _fadeOutInProgress == null);

            switch ((SoundtrackVolumeEnum)Enum.Parse(typeof(SoundtrackVolumeEnum), RvolutionBusiness.Instance.Settings.SoundVolume, true))
            {
                case SoundtrackVolumeEnum.Minimum:
                    AudioComponent.volume = 0.05f;
                    break;
                case SoundtrackVolumeEnum.Low:
                    AudioComponent.volume = 0.10f;
                    break;
                case SoundtrackVolumeEnum.Medium:
                    AudioComponent.volume = 0.25f;
                    break;
                case SoundtrackVolumeEnum.High:
                    AudioComponent.volume = 0.50f;
                    break;
                case SoundtrackVolumeEnum.Maximum:
                    AudioComponent.volume = 1.00f;
                    break;
            }
        }
        /// <summary>
        /// Load and launch the best soundtrack corresponding to the current selected button or synopsis
        /// </summary>
        public void FindIdAndLaunchSoundtrack()
        {
            // if soundtrack choice is disable, do nothing
            if (RvolutionBusiness.Instance.Settings == null
                || (!RvolutionBusiness.Instance.Settings.SoundOnSynopsis && !RvolutionBusiness.Instance.Settings.SoundOnPoster)
                || MenuManagerComponent.Instance.ControllerState != ControllerState.INITIALIZED
                || MenuManagerComponent.Instance.LastMenuComponent == null
                || MenuManagerComponent.Instance.LastMenuComponent.MenuModel == null
                || MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.Search)
                return;
            //check if the current view allow the loading and the launche of a soundtrack
            if (!IsCurrentViewAllowsSoundtrackLaunching())//not allow to launch
                return;
            //check if the current view is a synopsis screen
            bool isSynopsisScreen = NavigationController.Instance.CurrentActiveView.GetComponent<SynopsisComponent>();
            // Each branch ends with either a queued request or a stop: a launch that returns false
            // means there is nothing to play, so the previous track is faded out.
            if (isSynopsisScreen)
            {   //launch soundtrack corresponding to the synopsis

                if (!LaunchSynopsisSoundtrack())
                    AskForStopAndResetSoundtrack();
            }
            else if (EventSystem.current.currentSelectedGameObject == null)
            {  //if nothing is selected stop current launched soundtrack

                AskForStopAndResetSoundtrack();
            }
            else//find the corresponding button and launch the soundtrack related
            {
                if (!LaunchSelectedButtonSoundtrack())
                    AskForStopAndResetSoundtrack();
            }
        }

        /// <summary>
        /// Three outcomes: launch views return true; listen-only views return false and leave the
        /// current track alone; any other view, or no view, returns false and stops playback.
        /// </summary>
        private bool IsCurrentViewAllowsSoundtrackLaunching()
        {
            if (NavigationController.Instance.CurrentActiveView == null)
            {
                AskForStopAndResetSoundtrack();
                return false;
            }
            foreach (var viewType in _currentViewAllowedToLaunchSoundtracks)
            {
                if (NavigationController.Instance.IsCurrentViewTypeOf(viewType))//launchable
                    return true;
            }
            if (IsCurrentViewAllowsSoundtrackPlayback())//playable
                return false;
            AskForStopAndResetSoundtrack();
            return false;
        }

        private bool IsCurrentViewAllowsSoundtrackPlayback()
        {
            foreach (var viewType in _currentViewAllowedToListenToSoundtracks)
            {
                if (NavigationController.Instance.IsCurrentViewTypeOf(viewType))//playable
                    return true;
            }
            return false;
        }

        private bool LaunchSynopsisSoundtrack()
        {
            if (!RvolutionBusiness.Instance.Settings.SoundOnSynopsis)
                return false;

            // The request is queued on the controller's SoundtrackHelper instance, whose state
            // Update acts on.
            return RvolutionController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(MenuManagerComponent.Instance.CurrentSynopsis.GetCurrentlySelectedButton(), SynopsisDelay);
        }

        private bool LaunchSelectedButtonSoundtrack()
        {
            if (!RvolutionBusiness.Instance.Settings.SoundOnPoster)
                return false;

            // Showcase items use the normal delay; any other selection is tried as an actor
            // button.
            var showcaseComponent = EventSystem.current.currentSelectedGameObject?.GetComponent<ScrollListElementShowcaseModule>();
            if (showcaseComponent != null)
            {
                var button = showcaseComponent.Model.Button;

                return RvolutionController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(button, DefaultDelay);
            }
            else
                return LaunchSelectedActorButtonSoundtrack();
        }

        private bool LaunchSelectedActorButtonSoundtrack()
        {
            var actorButtonComponent = EventSystem.current.currentSelectedGameObject?.GetComponent<ActorButtonComponent>();
            if (actorButtonComponent == null)
                return false;
            if (actorButtonComponent.Button == null)
                return false;
            if (IsSoundtrackMustBePlayedImmediately(actorButtonComponent.Button))
                return RvolutionController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(actorButtonComponent.Button, 0);
            else
                return RvolutionController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(actorButtonComponent.Button, DefaultDelay);
        }

        /// <summary>
        /// Command buttons always play at once; actor buttons do so only when a last menu exists
        /// and the current menu has no next showcase. Such an actor button gets delay 0 instead of
        /// 1.5 s.
        /// </summary>
        private bool IsSoundtrackMustBePlayedImmediately(Button button)
        {
            if (button == null)
                return false;

            if ((MenuManagerComponent.Instance.LastMenuComponent != null && !MenuManagerComponent.Instance.IsCurrentMenuContainsNextShowcase() && button.Type == ButtonType.Actor) || button.Type == ButtonType.commande)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing new starts while a fade or load coroutine is alive. A pending stop wins over a
        /// pending soundtrack, and AskForStopAndResetSoundtrack also drops the pending soundtrack,
        /// so after a stop only a later request can start playback.
        /// </summary>
        private void Update()
        {
            if (_fadeOutInProgress != null || _loadAndLaunchInProgress != null)
                return;
            if (_stopReadingRequested)
            {
                _fadeOutInProgress = StartCoroutine(StopAndResetSoundtrack());
                _stopReadingRequested = false;
            }
            else if (_nextSoundtrack != null)
            {
                // Cleared here because the request that queued this soundtrack set it to cancel
                // the previous load; if it were left set, the new load would abort at its first
                // check.
                _stopLoadAndLaunchRequested = false;

                _loadAndLaunchInProgress = StartCoroutine(LoadAndLaunchSoundtrack(_nextSoundtrack));
                _nextSoundtrack = null;
            }
        }

        /// <summary>
        /// Picks the id by priority: personal, then default, then a server lookup. It returns false
        /// only when the lookup is throttled; nothing is queued then, and the caller stops
        /// playback.
        /// </summary>
        private bool AskForLoadAndLaunchSoundtrack(Button button, float delay)
        {
            if (!string.IsNullOrEmpty(button.PersonalSoundtrackId))
            {
                _nextSoundtrack = new NextSoundtrack
                {
                    SoundtrackId = button.PersonalSoundtrackId,
                    IsDefaultSoundtrack = false,
                    CurrentButton = button
                };
            }
            else if (!string.IsNullOrEmpty(button.DefaultSoundtrackId))
            {
                _nextSoundtrack = new NextSoundtrack
                {
                    SoundtrackId = button.DefaultSoundtrackId,
                    IsDefaultSoundtrack = true, // no personnal sondtrack
                    CurrentButton = button
                };
            }
            else
            {
                //to be sure we don't spam the back office for each show case, check if it's time to refresh
                var lastChecked = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshWhenNoSoundtrack;
                // Throttle example: last checked at tick T and now T plus 12 hours; T plus one day
                // is still ahead, so no lookup is queued until 24 hours have passed.
                if (lastChecked > DateTime.Now.Ticks)
                    return false;
                _nextSoundtrack = new NextSoundtrack
                {
                    SoundtrackId = null, // no soundtrack
                    IsDefaultSoundtrack = true, // no personnal sondtrack
                    CurrentButton = button,
                    NeedToUpdateButton = true
                };
            }

            // Cancels any load already running, so it gives way to this request at its next check.
            _stopLoadAndLaunchRequested = true;
            _currentDelay = delay;

            return true;
        }

        /// <summary>
        /// Also cancels a running load and drops the pending request; Update starts the fade-out
        /// once no coroutine is active.
        /// </summary>
        public void AskForStopAndResetSoundtrack()
        {
            _stopReadingRequested = true;
            _stopLoadAndLaunchRequested = true;
            _nextSoundtrack = null;
        }

        /// <summary>
        /// Load the soundtrack asynchronously with a specific delay
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadAndLaunchSoundtrack(NextSoundtrack soundtrackToLauch)
        {
            // The same id is already playing, so there is nothing to do, but the handle must still
            // be cleared so Update can go on.
            if (!string.IsNullOrEmpty(_soundtrackRunning) && _soundtrackRunning == soundtrackToLauch.SoundtrackId)
            {
                FinishLoadAndLaunchSoundtrack();
                yield break; // already launch
            }
            // A different track is playing, so it is faded out inline before the delay; that also
            // clears the clip, which lets the load below run.
            if (AudioComponent.isPlaying)
                yield return StopAndResetSoundtrack();

            //Delay
            float timer = 0;
            // The wait adds each frame's deltaTime and checks for cancellation every frame, so a
            // new selection during the wait aborts this load without touching the audio.
            while (timer < _currentDelay)
            {
                timer += Time.deltaTime;
                if (_stopLoadAndLaunchRequested)
                {
                    FinishLoadAndLaunchSoundtrack();
                    yield break;
                }
                yield return null;
            }
            if (soundtrackToLauch.NeedToUpdateButton)
            {
                // The server may supply an id here; if it does not, SoundtrackId stays null and
                // nothing is loaded or played.
                yield return UpdateDefaultSoundtrack(soundtrackToLauch.CurrentButton, k => soundtrackToLauch.SoundtrackId = k);
            }
            if (_stopLoadAndLaunchRequested)
            {
                FinishLoadAndLaunchSoundtrack();
                yield break;
            }
            string soundtrackFilePath = null;
            // A file is loaded only when no clip is bound and there is an id.
            if (AudioComponent.clip == null && !string.IsNullOrEmpty(soundtrackToLauch.SoundtrackId))
                yield return LoadSoundtrack(soundtrackToLauch, res => soundtrackFilePath = res);
            if (_stopLoadAndLaunchRequested)
            {
                FinishLoadAndLaunchSoundtrack();
                yield break;
            }

            // An empty path means the fetch failed or nothing was loaded; playback is skipped, but
            // the handle is still cleared below.
            if (!string.IsNullOrEmpty(soundtrackFilePath))
            {
                yield return BindSoundtrackToAudioSource(soundtrackFilePath,soundtrackToLauch?.CurrentButton?.Text);
                AudioComponent.Play();
                _soundtrackRunning = soundtrackToLauch.SoundtrackId;
            }

            FinishLoadAndLaunchSoundtrack();
        }

        /// <summary>
        /// Each exit of LoadAndLaunchSoundtrack calls this; leaving _loadAndLaunchInProgress set
        /// would stop Update from ever starting new work.
        /// </summary>
        private void FinishLoadAndLaunchSoundtrack()
        {
            _stopLoadAndLaunchRequested = false;
            _loadAndLaunchInProgress = null;
        }

        /// <summary>
        /// Fade and stop the current soundtrack if it is playing
        /// </summary>
        /// <returns></returns>
        private IEnumerator StopAndResetSoundtrack()
        {
            //Fade
            float fadeoutTime = .5f;
            // Linear fade over half a second: each frame removes startVolume × deltaTime / 0.5.
            // From 0.25 with 0.02 s frames, that is 0.01 a frame, about 25 frames. The starting
            // volume is restored afterwards, so the next track plays at the user's level.
            float startVolume = AudioComponent.volume;
            while (AudioComponent.volume > 0)
            {
                AudioComponent.volume -= startVolume * Time.deltaTime / fadeoutTime;
                yield return null;
            }
            //Stop & reset
            AudioComponent.Stop();
            AudioComponent.volume = startVolume;
            // Clearing the clip lets the next LoadAndLaunchSoundtrack load a new file.
            AudioComponent.clip = null;
            _soundtrackRunning = null;
            _fadeOutInProgress = null;
        }

        /// <summary>
        /// Asks the back office for the button's current soundtrack. On success it first applies
        /// the returned button refreshes, then passes a non-null id to the callback; on a null
        /// result or failure nothing is called, so the caller's id is unchanged.
        /// </summary>
        private IEnumerator UpdateDefaultSoundtrack(Button buttonToUpdate, Action<string> soundtrackId)
        {
            GetUpdatedSoundtrackResult getUpdatedSoundtrack = null;
            yield return VelmeLin.GetUpdatedSoundtrack(buttonToUpdate.Id, result => getUpdatedSoundtrack = result);
            if (getUpdatedSoundtrack == null) yield break;
            if (getUpdatedSoundtrack.ErrorCode == ErrorCode.Success)
            {
                yield return RvolutionController.Instance.ApplyButtonRefresh(getUpdatedSoundtrack.ButtonsToRefresh);
                if (soundtrackId != null && getUpdatedSoundtrack.SoundtrackId != null)
                    soundtrackId(getUpdatedSoundtrack.SoundtrackId);
            }
        }
        /// <summary>
        /// Cache lookup by id under SoundtrackPath: a hit returns the existing path with no network
        /// call. A miss downloads the file, decodes the base64, removes older versions and writes
        /// the new file; the callback gets null if the download fails.
        /// </summary>
        private IEnumerator LoadSoundtrack(NextSoundtrack soundtrackToLaunch, Action<string> soundtrackFilePath)
        {
            string soundtrackPath = Path.Combine(BusinessPath.Instance.SoundtrackPath, soundtrackToLaunch.SoundtrackId);
            // verify if the id is already present in the cache
            if (!File.Exists(soundtrackPath))
            {//get it from the back if necessary
                GetSoundtrackResult soundtrackResult = null;
                yield return VelmeLin.GetSoundtrack(soundtrackToLaunch.SoundtrackId, soundtrackToLaunch.IsDefaultSoundtrack, result => soundtrackResult = result);
                if (soundtrackResult == null || soundtrackResult.ErrorCode != ErrorCode.Success)
                {
                    if(soundtrackFilePath != null)
                        soundtrackFilePath(null);
                    yield break;
                }

                byte[] data = Convert.FromBase64String(soundtrackResult.BytesInBase64);

                //Remove old soundtracks
                CleandOldSoundtrackForItem(soundtrackToLaunch.SoundtrackId);
                soundtrackPath = SaveSoundtrackInCache(soundtrackToLaunch.SoundtrackId, data);
            }

            if (soundtrackFilePath != null)
                soundtrackFilePath(soundtrackPath);
        }

        private IEnumerator BindSoundtrackToAudioSource(string soundtrackFilePath, string title)
        {
            if (string.IsNullOrWhiteSpace(soundtrackFilePath))
                yield break;
           
            using (WWW file = new WWW("file://" + soundtrackFilePath))
            {
                yield return file;

                // Decoded as a 2D, non-streamed Ogg Vorbis clip.
                AudioComponent.clip = file.GetAudioClip(false, false, AudioType.OGGVORBIS);
            }
        }

        /// <summary>
        /// Clean soundtrack data if it is an old version for the object.
        /// </summary>
        /// <param name="newSoundtrackId"></param>
        /// <returns></returns>
        private bool CleandOldSoundtrackForItem(string newSoundtrackId)
        {
            // Ids are split on '_', and the first two parts form the file filter. For example,
            // '12_34_v2' gives '12_34*', which deletes files such as '12_34_v1'; an id with fewer
            // than two parts deletes nothing.
            string[] splitted = newSoundtrackId.Split('_');
            if (splitted.Length < 2) //no the right Id to remove old entry
                return false;
            //filter in  only the part which does't change
            string filter = splitted[0] + "_" + splitted[1] + "*";

            //delete all that match with the filter
            DirectoryInfo dir = new DirectoryInfo(BusinessPath.Instance.SoundtrackPath);
            foreach (FileInfo fi in dir.GetFiles(filter))
            {
                fi.Delete();
            }
            return true;
        }


        /// <summary>
        /// Save soundtrack data in cache
        /// </summary>
        /// <param name="soundtrackId"></param>
        /// <param name="data"></param>
        public string SaveSoundtrackInCache(string soundtrackId, byte[] data)
        {
            // Returns null without writing for an empty id; an existing file with the same name is
            // overwritten.
            if (string.IsNullOrEmpty(soundtrackId))
                return null;
            var filePath = Path.Combine(BusinessPath.Instance.SoundtrackPath, soundtrackId);
            File.WriteAllBytes(filePath, data);
            return filePath;
        }
        /// <summary>
        /// One pending request, passed from AskForLoadAndLaunchSoundtrack through Update into
        /// LoadAndLaunchSoundtrack; NeedToUpdateButton tells the loader to ask the server for the
        /// id first.
        /// </summary>
        private class NextSoundtrack
        {
            public string SoundtrackId { get; set; }
            public bool IsDefaultSoundtrack { get; set; }
            public bool NeedToUpdateButton { get; set; }
            public Button CurrentButton { get; set; }
        }

        /// <summary>
        /// Fills the cache for a button without touching playback, using the same id priority and
        /// one-day throttle as a play request. A throttled lookup ends at once, and a failed load
        /// is only logged.
        /// </summary>
        public IEnumerator UpdateAndLoadSoundtrackForButton(Button button)
        {
            NextSoundtrack nextSoundtrack = null;
            if (!string.IsNullOrEmpty(button.PersonalSoundtrackId))
            {
                nextSoundtrack = new NextSoundtrack
                {
                    SoundtrackId = button.PersonalSoundtrackId,
                    IsDefaultSoundtrack = false,
                    CurrentButton = button
                };
            }
            else if (!string.IsNullOrEmpty(button.DefaultSoundtrackId))
            {
                nextSoundtrack = new NextSoundtrack
                {
                    SoundtrackId = button.DefaultSoundtrackId,
                    IsDefaultSoundtrack = true, // no personnal sondtrack
                    CurrentButton = button
                };
            }
            else
            {
                //to be sure we don't spam the back office for each show case, check if it's time to refresh
                var lastChecked = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshWhenNoSoundtrack;
                if (lastChecked > DateTime.Now.Ticks)
                    yield break;
                nextSoundtrack = new NextSoundtrack
                {
                    IsDefaultSoundtrack = true, // no personnal sondtrack
                };
                // Here the id is fetched right away instead of inside a later load; it stays null
                // if the server supplies none, which skips loading.
                yield return UpdateDefaultSoundtrack(button, k => nextSoundtrack.SoundtrackId = k);
            }

            if (nextSoundtrack != null && !string.IsNullOrEmpty(nextSoundtrack.SoundtrackId))
            {
                string soundtrackFilePath = null;
                yield return LoadSoundtrack(nextSoundtrack, res => soundtrackFilePath = res);

                if (string.IsNullOrEmpty(soundtrackFilePath))
                    Debug.LogError("Fail to load soundtrack UpdateAndLoadSoundtrackForButton : " + nextSoundtrack.SoundtrackId);
            }
        }
    }
}

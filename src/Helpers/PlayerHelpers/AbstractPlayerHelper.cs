/*
 * Base for platform video players. Subclasses override the virtual playback hooks, and each
 * default here does nothing, returns false or empty, or calls back with false. The class also
 * supplies shared pieces. LaunchPlaybackVideoRemotely starts a video on another player device: it
 * first signals user activity, then serializes a request with keys from the business settings and
 * the folder resolved by the path helper. The request is sent on a worker thread, and the parsed
 * answer is handed to the callback from the coroutine. Awake registers the shared Instance.
 */
using Assets.Scripts.API;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Services.StartVideo;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Rvolution;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Helpers.PlayerHelpers
{

    /// <summary>
    /// Player strategy pattern. Different players manages differently video playing. This code factorizes it per plateform.
    /// </summary>
    public abstract class AbstractPlayerHelper : MonoBehaviour
    {
        protected DateTime _startTime;

        #region Abstract Methods
        public abstract IEnumerator PlayTrailer(string trailerUrl, Action<PlayErrorCode> isVideoStarted);
        #endregion

        #region Instance Variables
        /// <summary>
        /// The instance of this object managed by unity (behaviour)
        /// </summary>
        public static AbstractPlayerHelper Instance { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// The Awake method of unity behaviours
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        public virtual void OpenWithMpv(string url, string options = null)
        {
        }

        public virtual void OpenWithMpv(string path, int startTimer, int endTimer)
        {
        }

        /// <summary>
        /// The default calls back with false at once.
        /// </summary>
        public virtual IEnumerator PlayFavouriteScene(string contextualMediaPath, string uiMediaPath, Action<bool> playNatifReturn)
        {
            playNatifReturn?.Invoke(false);
            yield break;
        }

        /// <summary>
        /// The default ends without calling onPlayResult.
        /// </summary>
        public virtual IEnumerator PlayVideo(PlayBackOptions playbackOptions, string contextualMediaPath,
            Rvolution.Api.Common.Media media, Action<PlayErrorCode> onPlayResult)
        {
            yield break;
        }

        public virtual void SetIsPlaying(bool isPlaying)
        {
        }

        /// <summary>
        /// Calls back at once with the watch URL built from the id; nothing is awaited.
        /// </summary>
        public IEnumerator GetYoutubeLaunchUrl(string videoId, Action<string> onResult)
        {
            var url = string.Format("https://www.youtube.com/watch?v={0}", videoId);

            onResult?.Invoke(url);

            yield break;
        }

        /// <summary>
        /// Envoie l'information de lecture de video au serveur en mode cloud.
        /// </summary>
        /// <param name="mediaId"></param>
        /// <param name="databasePath"></param>
        /// <returns></returns>
        public IEnumerator LaunchPlaybackVideoRemotely(Guid mediaId, string databasePath, string rvolutionPlayerIPAdress, Action<StartVideoExResult> onResult)
        {
            yield return RootController.Instance.SimulateUserActivityOnPlayer();

            // The path helper instance must have woken before this runs; the folder is null when
            // the path matches no configured folder.
            var json = JsonFx.Json.JsonWriter.Serialize(new StartVideoExRequest
            {
                ApiKey = AbstractVelmeLin.GetApiKey(),
                AuthKey = RvolutionBusiness.Instance.AuthKey,
                Collection = RvolutionBusiness.Instance.Collection,
                Ip = RvolutionBusiness.Instance.Configuration.Ip,
                Port = RvolutionBusiness.Instance.Configuration.Port,
                MediaId = mediaId,
                DatabasePath = databasePath,
                Folder = AbstractPathHelper.Instance.GetFolderFromDatabasePath(databasePath)
            });
            // onResult is called without a null check, so it must be set.
            yield return SendVideoInformationToRvolutionPlayer(json, r => onResult(r), rvolutionPlayerIPAdress);
        }

        /// <summary>
        /// Send a json to rvolution player to start a video.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private IEnumerator SendVideoInformationToRvolutionPlayer(string json, Action<StartVideoExResult> onResult, string rvolutionPlayerIPAdress)
        {
            // Written by the worker thread and read after the thread ends; it stays null when the
            // reply is null.
            StartVideoExResult res = null;
            var launchVideoRequest = new ThreadedMethod(() =>
            {
                var data = Encoding.UTF8.GetBytes(json);
                var request = new WebRequestHelper();
                try
                {
                    var timeout = 20; // seconds
                    // Sends the UTF-8 JSON to the device's StartVideo endpoint over HTTP, with the
                    // timeout converted to milliseconds (20 000).
                    var responseResult = request.GetStringUtf8("http://" + rvolutionPlayerIPAdress + ":8990/StartVideo", null,
                        data,
                        timeout * 1000);

                    if (responseResult != null)
                    {
                        res = JsonFx.Json.JsonReader.Deserialize<StartVideoExResult>(responseResult);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a reply that cannot be parsed, becomes a Failed
                    // result.
                    res = new StartVideoExResult
                    {
                        ErrorCode = Rvolution.Api.Common.ErrorCode.Failed
                    };
                    Debug.LogError(ex);
                }
            });

            yield return launchVideoRequest.WaitThreadOver();
            // Called from the coroutine after the thread ends, so the callback runs on Unity's
            // main thread.
            onResult(res);
        }

        public virtual bool NeedsFourCC(string contextualPath)
        {
            return false;
        }

        public virtual string GetLastVideoBookmarkValues()
        {
            return "";
        }

        protected bool Exist(string videoPath)
        {
            // True for a file or a directory, because disc structures are folders.
            return File.Exists(videoPath) || Directory.Exists(videoPath);
        }

        public bool NeedToLaunchMenu(PlayBackInformation playBackInformation)
        {
            // The menu is launched only for disc images or disc folders, and only when the options
            // allow it.
            return
                (playBackInformation.MediaFileType == MediaFileType.IsoBluray ||
                 playBackInformation.MediaFileType == MediaFileType.StructureBluray) &&
                playBackInformation.PlayBackOptions.BlurayMenuAllowed;

        }
        #endregion
    }
}

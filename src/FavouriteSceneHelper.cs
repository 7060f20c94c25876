/*
 * Plays, records and illustrates favourite scenes of a media item through the firmware bridge.
 * Recording starts by clearing `_newScene`, emptying the temp file, starting the bridge task and
 * launching the video. `EndRecordingFavouriteScene` then parses the start and end timers into
 * `_newScene` and clears `IsRecording`, which `WaitEndOfRecording` polls.
 * `TakeFavouriteSceneThumbnail` writes `_newScene.MovieDuration`, so it must run after a recording
 * has produced a scene; it resolves disc structures to a stream file and offset and has the bridge
 * capture a frame with ffmpeg. `WaitEndOfThumbnailCreation` hands over the bytes, and stored
 * thumbnails are read from a cache folder and downloaded on a miss.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BlurayHelpers;
using Assets.Scripts.Helpers.MountIsoHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;
using RvolutionCommonApi = Rvolution.Api.Common;

public class FavouriteSceneHelper
{
    public bool IsPlaying = false;

    /// <summary>
    /// Set to true by `StartRecordingFavouriteScene` and to false by `EndRecordingFavouriteScene`;
    /// `WaitEndOfRecording` polls it every frame.
    /// </summary>
    public bool IsRecording { get; private set; } = false;
    /// <summary>
    /// True for the whole run of `TakeFavouriteSceneThumbnail`, and cleared in its finally block
    /// even on early exits, so `WaitEndOfThumbnailCreation` cannot wait forever on a failed
    /// capture.
    /// </summary>
    public bool IsThumbnailBeingTaken { get; private set; } = false;

    /// <summary>
    /// Null from the start of each recording until `EndRecordingFavouriteScene` parses the bridge
    /// result, and null again when that result is blank, unparsable or negative in duration.
    /// </summary>
    private RvolutionCommonApi.Containers.FavouriteSceneContainer _newScene = null;
    private string _filePath = "/tmp/FavouriteScene.txt";
    RvolutionCommonApi.Media _lastMedia = null;
    /// <summary>
    /// Reset to null at the start of each capture, so a failed capture reports null, not an earlier
    /// image.
    /// </summary>
    private byte[] _thumbnailBytes = null;

    /// <summary>
    /// Returns the parsed position or -1: "12345" gives 12345, while empty or non-numeric output,
    /// or an exception from the bridge, gives -1.
    /// </summary>
    public long GetCurrentPlayingTimer()
    {
        try
        {
            var timerResult = RvolutionPluginFirmwareBridge.Instance.ExecuteCommand("getprop dunehd.media.position");
            long timerResultInLong = 0;
            if (long.TryParse(timerResult, out timerResultInLong))
            {
                return timerResultInLong;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Erreur lors de la récupération du timer actuel de la vidéo : " + ex.Message);
        }
        return -1;
    }

    public void StopVideo()
    {
        try
        {
            // Errors are only logged, so callers cannot tell whether the video stopped.
            RvolutionPluginFirmwareBridge.Instance.ExecuteCommand("input keyevent BACK");
        }
        catch (Exception ex)
        {
            Debug.LogError("Erreur lors de l'arret de la vidéo : " + ex.Message);
        }
    }

    /// <summary>
    /// Completes at once without playing when the integrated player setting is off.
    /// </summary>
    public IEnumerator StartPlayingFavouriteScene(RvolutionCommonApi.Media media, int startTimer, int endTimer)
    {
        if (RvolutionBusiness.Instance.Settings.UseIntegratedPlayer)
        {
            yield return LaunchVideo(media, startTimer, endTimer);
        }
    }

    public void StopPlayingFavouriteScene()
    {
    }

    /// <summary>
    /// Returns early without playing for a failed mount, an ISO image or a folder, so disc
    /// structures are never opened here.
    /// </summary>
    IEnumerator LaunchVideo(RvolutionCommonApi.Media media, int startTimer = 0, int endTimer = 0)
    {
        string path = null;

        try
        {
            AbstractPlayerHelper.Instance.SetIsPlaying(false);
            AbstractPathHelper.GetUiPath(media.Path);
            using (MountResult mountResult = new MountResult())
            {
                // The coroutine cannot return a value, so the callback copies the mount outcome
                // into `mountResult`; the using block disposes it on every exit, including the
                // `yield break` paths.
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(media.Path, true, cmp =>
                {
                    mountResult.CopyFrom(cmp);
                });
                if (mountResult.MountErrorCode != MountErrorCode.Mounted)
                {
                    yield break;
                }
                path = mountResult.MountedPath;

                // GetExtension keeps the leading dot, so this yields ".iso".
                var fileExtension = System.IO.Path.GetExtension(path)?.ToLowerInvariant();
                if (fileExtension == ".iso")
                {
                    yield break;
                }

                if (Directory.Exists(path))
                {
                    yield break;
                }

                var playerProcessExitCode = 0;
                // When called from recording, both timers default to 0.
                AbstractPlayerHelper.Instance.OpenWithMpv(path, startTimer, endTimer);
                AbstractPlayerHelper.Instance.SetIsPlaying(false);
                if (playerProcessExitCode != 0)
                {
                    yield break;
                }
                yield return RootController.Instance.SimulateUserActivityOnPlayer();
            }
        }
        finally
        {
            // Runs on every exit path, including the early returns above.
            StopPlayingFavouriteScene();
        }
    }

    public IEnumerator StartRecordingFavouriteScene(RvolutionCommonApi.Media media)
    {
        // A null media ends the coroutine before any recording state changes.
        if (media == null)
        {
            yield break;
        }
        _lastMedia = media;
        IsRecording = true;
        _newScene = null;
        // Creates or truncates the file and releases the handle at once.
        File.Create(_filePath).Dispose();
    
        // The bridge task is started before the video launches; `EndRecordingFavouriteScene` stops
        // it by the name "StartRecordingFavouriteScene".
        RvolutionPluginFirmwareBridge.Instance.StartRecordingFavouriteScene();
        yield return LaunchVideo(media);
    }

    public IEnumerator EndRecordingFavouriteScene()
    {
        // The result is read before the bridge task is stopped.
        _newScene = GetFavouriteSceneValues();
        RvolutionPluginFirmwareBridge.Instance.StopTask("StartRecordingFavouriteScene");
        _lastMedia = null;
        IsRecording = false;
        yield break;
    }

    public IEnumerator WaitEndOfRecording()
    {
        // Yields one frame at a time until `EndRecordingFavouriteScene` clears the flag.
        while (IsRecording)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Expects at least two numeric strings, start then end in seconds. ["30","95"] gives start 30,
    /// end 95 and duration 65, while ["95","30"] gives null. A blank entry gives null, and a parse
    /// or index exception is caught, logged and also gives null.
    /// </summary>
    private RvolutionCommonApi.Containers.FavouriteSceneContainer GetFavouriteSceneValues()
    {
        var newFavouriteScene = new RvolutionCommonApi.Containers.FavouriteSceneContainer();
        try
        {
            var result = RvolutionPluginFirmwareBridge.Instance.GetStartRecordingFavouriteSceneResult();
            if (result == null || string.IsNullOrWhiteSpace(result[0]) || string.IsNullOrWhiteSpace(result[1]))
            {
                newFavouriteScene = null;
                return newFavouriteScene;
            }
            newFavouriteScene.StartTimer = int.Parse(result[0]);
            newFavouriteScene.EndTimer = int.Parse(result[1]);

            // The duration is computed before the order check, but the whole container is dropped
            // when it is negative.
            newFavouriteScene.DurationInSeconds = newFavouriteScene.EndTimer - newFavouriteScene.StartTimer;
            if (newFavouriteScene.EndTimer < newFavouriteScene.StartTimer)
            {
                newFavouriteScene = null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Erreur lors de la lecture des valeurs de scène favorites : " + ex.Message);
            newFavouriteScene = null;
        }
        return newFavouriteScene;
    }

    public IEnumerator TakeFavouriteSceneThumbnail(long timerStart, RvolutionCommonApi.Media media) 
    {
        IsThumbnailBeingTaken = true;
        bool needToUnmount = false;
        string contextualMediaPath = null;
        try
        {
            string ffmpegPath = "/tmp/ffmpeg";
            string thumbnailEndPath = "/tmp/favouriteSceneThumbnail.jpg";
            _thumbnailBytes = null;
            // Makes sure the ffmpeg binary exists at that path before the bridge is asked to use
            // it.
            CheckFfmpeg(ffmpegPath);

            using (MountResult mountResult = new MountResult())
            {
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(media.Path, true, cmp =>
                {
                    mountResult.CopyFrom(cmp);
                });
                if (mountResult.MountErrorCode != MountErrorCode.Mounted)
                {
                    yield break;
                }

                contextualMediaPath = mountResult.MountedPath;

                // The ISO is mounted here and flagged, so the finally block unmounts it.
                if (IsIsoFile(contextualMediaPath))
                {
                    contextualMediaPath = MountFactoryHelper.MountIso(contextualMediaPath);
                    needToUnmount = true;
                }
                MplsHelper mplsHelper = null;

                // A directory is treated as a disc structure: `MplsHelper` turns the absolute
                // position `timerStart` into the .m2ts file that holds it and the offset inside
                // that file.
                if (Directory.Exists(contextualMediaPath))
                {
                    mplsHelper = new MplsHelper();
                    var mplsInformationTuple = mplsHelper.GetFileAndTimer(contextualMediaPath, (int) timerStart);
                    if (mplsInformationTuple?.MplsInformation == null)
                    {
                        yield break;
                    }
                    _newScene.MovieDuration = mplsHelper.MovieDurationInSecondRoundedToUpperMinute;
                    // For a movie longer than 3600 seconds (one hour) whose stored runtime
                    // differs, the runtime is corrected and saved. The synopsis menu is refreshed
                    // when it is the previous menu.
                    if (media.Type == RvolutionCommonApi.MediaType.Movie &&
                        _newScene.MovieDuration > 3600 &&
                        media.TechnicalInfo.Runtime != _newScene.MovieDuration)
                    {
                        media.TechnicalInfo.Runtime = _newScene.MovieDuration;

                        yield return VelmeLin.SaveEditMedia(media, result => { });

                        if (MenuManagerComponent.Instance.PreviousMenuComponent is SynopsisComponent)
                        {
                            yield return MenuManagerComponent.Instance.PreviousMenuComponent.AskMenuFromServerCoroutine();
                        }
                    }
                    // From here on the capture uses the stream file and the relative offset, not
                    // the disc folder and the absolute time.
                    contextualMediaPath = mplsInformationTuple.M2tsFileName;
                    timerStart = mplsInformationTuple.RelativeTimerInSeconds;
                }
                else
                {
                    // For a plain file, the duration comes from media analysis and is 0 when no
                    // technical info is returned.
                    yield return MediaInfoWorkerComponent.Instance.AnalyseFile(contextualMediaPath, false, (info) => { _newScene.MovieDuration = info?.TechnicalInfo == null ? 0 : info.TechnicalInfo.Runtime; });
                }

                string thumbnailPathResult = null;
                // The bridge writes the frame at `timerStart` to `thumbnailEndPath` and reports
                // the path it produced; an empty report leaves `_thumbnailBytes` null.
                yield return RvolutionPluginFirmwareBridge.Instance.TakeVideoThumbnail(contextualMediaPath, timerStart, ffmpegPath, thumbnailEndPath, result =>
                {
                    thumbnailPathResult = result;
                });

                if (!string.IsNullOrWhiteSpace(thumbnailPathResult))
                {
                    _thumbnailBytes = File.ReadAllBytes(thumbnailPathResult);
                }
            }
        }
        finally
        {
            IsThumbnailBeingTaken = false;
            // Unmounts only when this method mounted an ISO.
            if (needToUnmount && !string.IsNullOrWhiteSpace(contextualMediaPath))
            {
                MountFactoryHelper.UnmountIso(contextualMediaPath);
            }
        }
    }

    public IEnumerator WaitEndOfThumbnailCreation(Action<byte[]> onResult)
    {
        while (IsThumbnailBeingTaken)
        {
            yield return null;
        }
        // Called exactly once, with null if the capture failed.
        onResult(_thumbnailBytes);
    }

    bool IsIsoFile(string filePath)
    {
        // Case-insensitive, so "Film.ISO" counts as an ISO.
        return filePath.EndsWith(".iso", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// When the binary is missing, it is fetched from streaming assets, waiting on the calling
    /// thread until the request is done. On a connection error it gives up without writing.
    /// Otherwise the bytes are written and made executable through su2 chmod.
    /// </summary>
    void CheckFfmpeg(string ffmpegPath) 
    {
        if(!File.Exists(ffmpegPath))
        {
            UnityWebRequest www = UnityWebRequest.Get(Application.streamingAssetsPath + "/Android/FFmpeg/ffmpeg");
            www.SendWebRequest();
            while(!www.isDone)
            {
                if(www.result == UnityWebRequest.Result.ConnectionError)
                {
                    break;
                }
            }
            if(www.result == UnityWebRequest.Result.ConnectionError)
            {
                return;
            }
            File.WriteAllBytes(ffmpegPath, www.downloadHandler.data);
            RvolutionPluginFirmwareBridge.Instance.Command("/system/xbin/su2 chmod a+x '/tmp/ffmpeg'");
        }
    }

    public RvolutionCommonApi.Containers.FavouriteSceneContainer GetNewFavouriteScene()
    {
        return _newScene;
    }

    /// <summary>
    /// Tries the cache first, then downloads into the same cache path and reads it again.
    /// `onCompleted` is only invoked when bytes were obtained; after two misses it is never called.
    /// </summary>
    public IEnumerator GetThumbnailCoroutine(string thumbnailHash, System.Action<byte[]> onCompleted)
    {
        if (string.IsNullOrWhiteSpace(thumbnailHash))
        {
            Debug.LogError("name is null");
            yield break;
        }
        
        string folderInCachePath = BusinessPath.Instance.GetContextualPath(PictureTypeEnum.Thumbnail.ToString());
        var fileName = string.Format("{0}.jpg", thumbnailHash);
        // Must match the path `IsThumbnailInCache` builds from the same folder and name, or the
        // cache check and the read would disagree.
        var picturePathInCache = Path.Combine(folderInCachePath, fileName);
        byte[] thumbnailBytes = null;
        yield return GetThumbnailFromCache(thumbnailHash, picturePathInCache, k => thumbnailBytes = k);
        if (thumbnailBytes == null)
        {
            yield return PictureDownloadManager.Instance.AskDownloadFavouriteSceneThumbnail(thumbnailHash, picturePathInCache, false);
            yield return GetThumbnailFromCache(thumbnailHash, picturePathInCache, k => thumbnailBytes = k);
        }
        if (thumbnailBytes == null)
        {
            yield break;
        }

        onCompleted?.Invoke(thumbnailBytes);
    }

    /// <summary>
    /// Calls `onResult` only when the thumbnail is cached, so on a miss the caller's variable keeps
    /// its previous value. The read runs inside `ThreadedMethod` and is awaited through
    /// `WaitThreadOver`.
    /// </summary>
    IEnumerator GetThumbnailFromCache(string name, string picturePathInCache, Action<byte[]> onResult)
    {
        if (IsThumbnailInCache(name))
        {
            byte[] bytes = null;
            ThreadedMethod threadedRead = new ThreadedMethod(() =>
            {
                bytes = File.ReadAllBytes(picturePathInCache);
            });
            yield return threadedRead.WaitThreadOver();
            onResult(bytes);
        }
    }

    bool IsThumbnailInCache(string name)
    {
        string folderInCachePath = BusinessPath.Instance.GetContextualPath(PictureTypeEnum.Thumbnail.ToString());
        string fileName = string.Format("{0}.jpg", name);
        var hasFile = File.Exists(Path.Combine(folderInCachePath, fileName));
        if (hasFile)
        {
            var info = new FileInfo(Path.Combine(folderInCachePath, fileName));
            // Files of 100 bytes or less count as absent, so an empty or truncated file is
            // downloaded again.
            return info.Length > 100;
        }
        return false;
    }

}

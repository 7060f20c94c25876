/*
 * Decides whether to play an animated background video for a given button, fetches background info
 * and the video file from the server when needed, and caches videos as .mp4 files in the animated
 * background folder. CheckAnimatedBackgroundCoroutine is the entry point: it cancels any earlier
 * check and then runs the work as a StoppableCoroutine held in _checkAnimatedBackgroundCoroutine.
 * CancelCurrentBackgroundLoading stops that coroutine whenever a new check begins or the
 * previous-menu event fires. The work asks VelmeLin for the button's background id and
 * modification ticks, and downloads the video if the local copy is missing or older. When request
 * caching is off, it then hands the file path to the background swapper.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Rvolution.Api.Common;
using UnityEngine;

using Rvolution.Api.Common.Results;

public class AnimatedBackgroundManagerComponent : MonoBehaviour
{
    /// <summary>
    /// Set at the start of each check and cleared only by CancelCurrentBackgroundLoading, so it
    /// stays non-null after a check finishes on its own.
    /// </summary>
    private StoppableCoroutine _checkAnimatedBackgroundCoroutine;

    public void CancelCurrentBackgroundLoading()
    {
        // Stops the swapper's own in-progress load as well as the coroutine, then clears the field
        // so a second call does nothing.
        if (_checkAnimatedBackgroundCoroutine != null)
        {
            ((BackgroundsSwapperComponent)RvolutionController.Instance.BackgroundManager).StopLoadingAnimatedBackground();
            _checkAnimatedBackgroundCoroutine.Stop();
            _checkAnimatedBackgroundCoroutine = null;
        }
    }

    private void Start()
    {
        // Paired with the unsubscribe in OnDestroy so the menu observable does not keep calling a
        // destroyed component.
        MenuObservable.Instance.OnPreviousMenuFocused += OnPreviousMenu;
    }

    private void OnPreviousMenu(BaseMenuComponent component)
    {
        CancelCurrentBackgroundLoading();
    }

    public IEnumerator CheckAnimatedBackgroundCoroutine(Button button)
    {
        // Cancelling first keeps at most one check alive, so a slower earlier check cannot
        // overwrite the background chosen for a newer button.
        CancelCurrentBackgroundLoading();
        _checkAnimatedBackgroundCoroutine = new StoppableCoroutine(this, CheckAnimatedBackgroundStoppableCoroutine(button));
        // A caller yielding on this method waits on the wrapped coroutine through WaitFor.
        yield return _checkAnimatedBackgroundCoroutine.WaitFor();
    }

    private IEnumerator CheckAnimatedBackgroundStoppableCoroutine(Button button)
    {
        // Nothing to do if the button's current id already maps to the video the swapper is
        // playing.
        if (button == null || IsSameVideoPlaying(button.AnimatedBackgroundId))
        {
            yield break;
        }

        if (!IsAnimatedBackgroundsAvailable() || !IsAnimatedBackgroundAllowed(button))
        {
            yield break;
        }

        // if no cache use old behavior and get animated background id from button cached
        if (!RvolutionBusiness.Instance.PutRequestResultsInCache && !DoesItNeedToAskAnimatedBackgroundInfoFromServer(button))
        {
            // This is the only case that never contacts the server: it plays whatever file the
            // stored id points to, if that file exists.
            SetAnimatedBackground(button);
            yield break;
        }

        GetAnimatedBackgroundInfoResult animatedBackgroundInfoResult = null;
        // The result comes back through a callback because an iterator cannot return a value; it
        // stays null when the call fails or returns no id.
        yield return StartCoroutine(GetAnimatedBackgroundInfo(button.Id, k =>
            {
                animatedBackgroundInfoResult = k;
            }));

        if (animatedBackgroundInfoResult == null || String.IsNullOrWhiteSpace(animatedBackgroundInfoResult.AnimatedBackgroundId))
        {
            yield break;
        }

        // Storing the fresh id on the button lets later checks reuse it and skip the server.
        button.AnimatedBackgroundId = animatedBackgroundInfoResult.AnimatedBackgroundId;

        yield return DownloadAnimatedBackgroundIfNeededCoroutine(button, animatedBackgroundInfoResult.LastModificationTicks);

        // With request caching on, this pass only refreshes the id and the cached file and does
        // not start playback.
        if (!RvolutionBusiness.Instance.PutRequestResultsInCache)
        {
            SetAnimatedBackground(button);
        }
    }

    private IEnumerator GetAnimatedBackgroundInfo(Guid buttonId, Action<GetAnimatedBackgroundInfoResult> onResult)
    {
        GetAnimatedBackgroundInfoResult getAnimatedBackgroundInfoResult = null;
        yield return VelmeLin.GetAnimatedBackgroundInfo(buttonId, result => getAnimatedBackgroundInfoResult = result);
        if (getAnimatedBackgroundInfoResult == null || getAnimatedBackgroundInfoResult.ErrorCode != ErrorCode.Success)
        {
            yield break;
        }

        // The callback runs only on success with a non-null id, so the caller sees null in every
        // other case.
        if (onResult != null && getAnimatedBackgroundInfoResult.AnimatedBackgroundId != null)
        {
            onResult(getAnimatedBackgroundInfoResult);
        }
    }

    private void SetAnimatedBackground(Button button)
    {
        if (String.IsNullOrWhiteSpace(button.AnimatedBackgroundId))
        {
            return;
        }
        string path = GetLocalAnimatedBackgroundFilePath(button.AnimatedBackgroundId);
        // Playback is skipped until the file has been downloaded.
        if (!File.Exists(path))
        {
            return;
        }
        ((BackgroundsSwapperComponent) RvolutionController.Instance.BackgroundManager).SetAnimatedBackground(button.Text, path);
    }

    private IEnumerator DownloadAnimatedBackgroundIfNeededCoroutine(Button button, long lastModificationTicksFromServer)
    {
        // Downloads when the file is absent or when its creation time, in ticks, is earlier than
        // the server's modification ticks.
        if (!DoesLocalAnimatedBackgroundFileExist(button.AnimatedBackgroundId) || IsLocalFileOlderThanServerFile(button.AnimatedBackgroundId, lastModificationTicksFromServer))
        {
            yield return DownloadAnimatedBackgroundFromServerCoroutine(button.AnimatedBackgroundId, button.Id);
        }
    }

    private IEnumerator DownloadAnimatedBackgroundFromServerCoroutine(string animatedBackgroundId, Guid buttonGuid)
    {
        // The id becomes a file name, so it is rejected before anything is requested or written.
        if (!IsValidAnimatedBackgroundFileName(animatedBackgroundId))
        {
            yield break;
        }

        GetAnimatedBackgroundResult getAnimatedBackgroundResult = null; 
        yield return VelmeLin.GetAnimatedBackground(animatedBackgroundId, buttonGuid, result => getAnimatedBackgroundResult = result);

        if (getAnimatedBackgroundResult == null || getAnimatedBackgroundResult.ErrorCode != ErrorCode.Success)
        {
            yield break;
        }

        if (getAnimatedBackgroundResult.BytesInBase64 == null)
        {
            yield break;
        }

        // Runs before the write, so earlier files sharing the id's first two underscore-separated
        // parts are removed. This includes any existing file with this same id, which the write
        // then replaces.
        CleandOldAnimatedBackgroundForItem(animatedBackgroundId);

        var data = Convert.FromBase64String(getAnimatedBackgroundResult.BytesInBase64);
        SaveAnimatedBackgroundInCache(animatedBackgroundId, data);
    }

    public bool IsAnimatedBackgroundsAvailable()
    {
        return true;
    }

    private bool IsAnimatedBackgroundAllowed(Button button)
    {
        return RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault
               &&
               (button.Type == ButtonType.Rvolution || button.IsAnimatedBackgroundEnabled);
    }

    private static bool IsValidAnimatedBackgroundFileName(string animatedBackgroundId)
    {
        // Rejects ".", ".." and any separator, so the id names a single file inside the folder
        // rather than a directory or a path elsewhere.
        if (String.IsNullOrWhiteSpace(animatedBackgroundId) || animatedBackgroundId == "." || animatedBackgroundId == "..")
        {
            return false;
        }
        return animatedBackgroundId.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
               && animatedBackgroundId.IndexOf(Path.DirectorySeparatorChar) < 0
               && animatedBackgroundId.IndexOf(Path.AltDirectorySeparatorChar) < 0;
    }

    private string SaveAnimatedBackgroundInCache(string animatedBackgroundId, byte[] data)
    {
        if (String.IsNullOrEmpty(animatedBackgroundId) || !IsValidAnimatedBackgroundFileName(animatedBackgroundId))
        {
            return null;
        }
        string path = GetLocalAnimatedBackgroundFilePath(animatedBackgroundId);
        File.WriteAllBytes(path, data);
        return path;
    }

    private bool CleandOldAnimatedBackgroundForItem(string newAnimatedBackgroundId)
    {
        //id format is "button_guid_modificationticks_localvalue"
        if (!IsValidAnimatedBackgroundFileName(newAnimatedBackgroundId))
        {
            return false;
        }
        // Example: the id "a_b_c_d" splits into a, b, c and d, which gives the pattern "a_b*".
        var split = newAnimatedBackgroundId.Split('_');
        if (split.Length < 2)
        {
            return false;
        }

        string pattern = String.Concat(split[0] + "_" + split[1], "*");

        var register = new DirectoryInfo(BusinessPath.Instance.AnimatedBackgroundPath);
        // The trailing * matches any suffix, including the .mp4 extension.
        var files = register.GetFiles(pattern);
        foreach (var file in files)
        {
            file.Delete();
        }

        return true;
    }

    private bool IsLocalFileOlderThanServerFile(string animatedBackgroundId, long lastModificationTicksFromServer)
    {
        // Creation time works as the download time because each download deletes the old file and
        // then writes a new one.
        return File.GetCreationTimeUtc(GetLocalAnimatedBackgroundFilePath(animatedBackgroundId)).Ticks < lastModificationTicksFromServer;
    }

    private string GetLocalAnimatedBackgroundFilePath(string animatedBackgroundId)
    {
        // Example: the id "x" maps to "x.mp4" inside the animated background folder.
        return Path.Combine(BusinessPath.Instance.AnimatedBackgroundPath, animatedBackgroundId + ".mp4");
    }

    /// <summary>
    /// Check if local animated background file exist.
    /// </summary>
    /// <param name="animatedBackgroundId">File name in cache, without the .mp4 extension</param>
    /// <returns></returns>
    private bool DoesLocalAnimatedBackgroundFileExist(string animatedBackgroundId)
    {
        if (String.IsNullOrWhiteSpace(animatedBackgroundId))
        {
            return false;
        }
        return File.Exists(GetLocalAnimatedBackgroundFilePath(animatedBackgroundId));
    }

    private bool IsDeadLineMet(long ticksToTest, int days)
    {
        // Example: with days = 1, a check made 30 hours ago gives 30h + 24h... more precisely, its
        // ticks plus one day of ticks are still earlier than now, so this returns true.
        return ticksToTest + TimeSpan.TicksPerDay * days < DateTime.UtcNow.Ticks;
    }

    private bool DoesItNeedToAskAnimatedBackgroundInfoFromServer(Button button)
    {
        // Without a stored id, the server is asked again after one day. With an id, it is asked if
        // the file is missing or after three days.
        if (String.IsNullOrWhiteSpace(button.AnimatedBackgroundId))
        {
            if (IsDeadLineMet(button.LastTimeAnimatedBackgroundChecked.Value, 1))
            {
                return true;
            }
        }
        else
        {
            if (!DoesLocalAnimatedBackgroundFileExist(button.AnimatedBackgroundId) || IsDeadLineMet(button.LastTimeAnimatedBackgroundChecked.Value, 3))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsSameVideoPlaying(string animatedBackgroundId)
    {
        if (String.IsNullOrWhiteSpace(animatedBackgroundId))
        {
            return false;
        }

        var videoName = animatedBackgroundId + ".mp4";
        var path = Path.Combine(BusinessPath.Instance.AnimatedBackgroundPath, videoName);
        // Plain string comparison against the swapper's path, so it matches only when both are
        // built the same way as GetLocalAnimatedBackgroundFilePath builds them.
        return ((BackgroundsSwapperComponent)RvolutionController.Instance.BackgroundManager).CurrentPlayingVideoPath == path;
    }

    private void OnDestroy()
    {
        MenuObservable.Instance.OnPreviousMenuFocused -= OnPreviousMenu;
    }
}

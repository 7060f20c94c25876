/*
 * Plays media on macOS, either through the bundled player executable or through the system "open"
 * command. PlayVideo first waits for the playback options popup to close. OpenVideoFile then picks
 * the launcher: disc folders open their best file, disc images open with the default application,
 * and other files use the bundled player when the integrated player setting is on. Only one
 * bundled player process is tracked, and a new launch kills the running one. Failures are shown as
 * notifications and reported as GenericError.
 */
using Assets.Scripts.API;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Services.StartVideo;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Playback;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Models.Popups;
using Rvolution;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class OSXPlayerHelper : AbstractPlayerHelper
    {
        /// <summary>
        /// The last process started by OpenWithMpv, checked so that a new launch kills it first.
        /// </summary>
        private Process _playbackProcess;

        private string _mpvPath => UnityEngine.Application.streamingAssetsPath + "/OSX/Mpv/mpv.app/Contents/MacOS/mpv";


        /// <summary>
        /// Wraps the value in double quotes and escapes backslashes and quotes with a backslash, so
        /// a"b becomes "a\"b"; null gives an empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null) return "\"\"";
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private void OpenWithDefaultSystemApplication(string url)
        {
            // With shell execution off, the open command runs directly, and the quoted path is its
            // only argument.
            Process.Start(new ProcessStartInfo("open", QuoteArgument(url))
            {
                UseShellExecute = false,
            });
        }

        public override void OpenWithMpv(string url, string options = null)
        {
            if (_playbackProcess != null && !_playbackProcess.HasExited)
            {
                _playbackProcess.Kill();
            }

            // Full-screen and caching switches come first; extra options go after them and before
            // the path.
            var strCmdText = "--fs --cache=yes --demuxer-readahead-secs=20";
            if (!string.IsNullOrWhiteSpace(options))
            {
                strCmdText += " " + options;
            }

            var startInfo = new ProcessStartInfo();
            startInfo.FileName = _mpvPath;
            startInfo.Arguments = strCmdText + " " + QuoteArgument(url);
            // Output is redirected and read asynchronously, then discarded.
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            _playbackProcess = new Process();
            _playbackProcess.StartInfo = startInfo;
            _playbackProcess.Start();
            // Asynchronous reading can only begin after Start, because it throws on a process that
            // has not started.
            _playbackProcess.BeginOutputReadLine();
            _playbackProcess.BeginErrorReadLine();
        }

        public override void OpenWithMpv(string path, int startTimer, int endTimer)
        {
            if (_playbackProcess != null && !_playbackProcess.HasExited)
            {
                _playbackProcess.Kill();
            }

            var startInfo = new ProcessStartInfo();
            startInfo.FileName = _mpvPath;
            // Plays a clip with on-screen controls hidden; the length counts both ends, so start
            // 10 and end 20 give 11 seconds.
            startInfo.Arguments = "--fs --script-opts=osc-visibility=never" + " --start=" + startTimer + " --length=" + (endTimer - startTimer + 1) +
                                  " " + QuoteArgument(path);
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            _playbackProcess = new Process();
            _playbackProcess.StartInfo = startInfo;
            _playbackProcess.Start();
            _playbackProcess.BeginOutputReadLine();
            _playbackProcess.BeginErrorReadLine();
        }

        public override IEnumerator PlayVideo(PlayBackOptions playbackOptions, string contextualMediaPath, Rvolution.Api.Common.Media media, Action<PlayErrorCode> onPlayResult)
        {
            // Ask for playback options
            yield return DisplayPlaybackOptions(new PlayBackInformation(contextualMediaPath, media, playbackOptions));

            // The playable path also serves as the display path, so error messages show it.
            PlayErrorCode playResult =
                OpenVideoFile(contextualMediaPath, contextualMediaPath) ==
                true
                    ? PlayErrorCode.None
                    : PlayErrorCode.GenericError;

            onPlayResult?.Invoke(playResult);
        }

        public override IEnumerator PlayTrailer(string trailerUrl, Action<PlayErrorCode> trailerStarted)
        {
            // A null URL ends without calling back.
            if (trailerUrl == null) yield break;
            OpenWithMpv(trailerUrl, "--script-opts=osc-visibility=never");

            trailerStarted?.Invoke(PlayErrorCode.None);
        }

        private bool OpenVideoFile(string contextualMediaPath, string uiMediaPath)
        {
            try
            {
                // A missing path is reported as a notification and returns false without throwing.
                if (!Exist(contextualMediaPath))
                {
                    string errorMessage = LocalizationComponent.TranslateText("Messages.ErrorMissingMedia", uiMediaPath ?? contextualMediaPath);
                    NotificatorComponent.Instance.Show(errorMessage, NotificationType.Information);
                    return false;
                }

                var isStructure = ((File.GetAttributes(contextualMediaPath) & FileAttributes.Directory) == FileAttributes.Directory);
                if (isStructure)
                {
                    StructureType structureType = RvolutionBusiness.Instance.GetStructureType(contextualMediaPath);
                    string locationPath = AnalyseHelper.GetBestFileInStructure(contextualMediaPath, out _);
                    if (structureType > StructureType.NOT_A_STRUCTURE && structureType == StructureType.BDMV)
                    {
                        // For BDMV, the chosen clip-info path is mapped to its stream file, for
                        // example ".../CLIPINF/00001.clpi" to ".../STREAM/00001.m2ts".
                        locationPath = locationPath.Replace("CLIPINF", "STREAM").Replace("clpi", "m2ts");
                    }

                    OpenWithDefaultSystemApplication(locationPath);
                }
                else if (contextualMediaPath.EndsWith(".iso", StringComparison.InvariantCultureIgnoreCase))
                {
                    OpenWithDefaultSystemApplication(contextualMediaPath);
                }
                else if (RvolutionBusiness.Instance.Settings.UseIntegratedPlayer)
                {
                    // ouvre avec le player intégré
                    OpenWithMpv(contextualMediaPath);
                }
                else
                {
                    OpenWithDefaultSystemApplication(contextualMediaPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                var message = LocalizationComponent.TranslateText("Messages.ErrorPlayMedia");
                // The translated text takes the display path as its argument, falling back to the
                // playable path, then to an empty string.
                message = string.Format(message, uiMediaPath ?? contextualMediaPath ?? string.Empty);
                NotificatorComponent.Instance.Show(message, NotificationType.Information);
                return false;
            }
        }

        private IEnumerator DisplayPlaybackOptions(PlayBackInformation playBackInformation)
        {
            // Shows the options popup with the given playback information and waits until it
            // closes; if the popup cannot be created, playback goes on without it.
            AskPlaybackOptionsComponent component = null;
            yield return
                Prefabs.Instance.InstanciatePopupComponentWithGrid
                    <AskPlaybackOptionsComponent>(
                        "ContextualViews/PopupWindows/OutlinedAskPlayBackOptionsPopup",
                        result => { component = result; });
            if (component == null) yield break;
            component.CurrentPlayBackInformation = playBackInformation;
            yield return component.Init();
            yield return component.WaitForClose();
        }
    }
}

/*
 * When online, deletes the soundtrack files that the database check listed for removal. It then
 * starts soundtrack volume setup as a separate coroutine on AuthSequence. Each listed name is
 * joined to the soundtrack folder and skipped unless its full path lies inside that folder.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class PrepareSoundtracksAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // Started but not awaited, so the step completes before the volume is set.
            AuthSequence.Instance.StartCoroutine(RvolutionController.Instance.SoundtrackHelper.SetVolumeSoundtrack());
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!context.Configuration.IsOffline)
            {
                // CheckDatabaseResult is read only when online; a null list deletes nothing.
                if (context.CheckDatabaseResult.ListSoundtrackToDelete != null)
                {
                    var soundtrackPath = BusinessPath.Instance.SoundtrackPath;
                    foreach (var soundtrackName in context.CheckDatabaseResult.ListSoundtrackToDelete)
                    {
                        var soundtrackFile = Path.Combine(soundtrackPath, soundtrackName);
                        // Names such as "../x.mp3", or rooted names (which Path.Combine returns
                        // unchanged), resolve outside the folder and are skipped.
                        if (!IsInsideFolder(soundtrackPath, soundtrackFile))
                        {
                            continue;
                        }

                        // File.Delete does nothing for a missing file; other IO errors propagate
                        // out of the step.
                        File.Delete(soundtrackFile);
                    }
                }
            }

            AuthSequence.Instance.StartCoroutine(RvolutionController.Instance.SoundtrackHelper.SetVolumeSoundtrack());
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.PrepareSoundtracks");
        }

        /// <summary>
        /// Compares the normalized full paths ordinally, so the comparison is case-sensitive. The
        /// trailing separator stops a sibling prefix from matching: root "/data/sound" becomes
        /// "/data/sound/", so "/data/soundtracks/x" is rejected.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder is treated as the current directory.
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                root += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }
    }
}

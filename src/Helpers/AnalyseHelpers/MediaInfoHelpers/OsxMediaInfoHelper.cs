/*
 * Runs the bundled mediainfo command-line tool on macOS to write a full raw XML report for a media
 * file. Disk images are mounted before the analysis and unmounted after it. GetBestMediaPath
 * mounts an .iso, records mount point to image path in MountedIsos when the mount directory
 * exists, then picks the best file in any directory. GenerateMediaInfoFile analyses that file and
 * reports success by whether the report file appeared. UMountAllIsos unmounts every recorded mount
 * point.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using System.Diagnostics;
using Assets.Scripts.Helpers.MountIsoHelpers;

namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    public class OsxMediaInfoHelper : AbstractMediaInfoHelper
    {
        public override string ResultFilePath
        {
            get
            {
                string persistentDataPath = Application.persistentDataPath;
                return Path.Combine(persistentDataPath, "mediaInfoResult.xml");
            }
        }

        public override IEnumerator GenerateMediaInfoFile(string mediaContextualPath, string bestContextualMediaPath, Action<bool> doesMediaInfoSucceeded)
        {
            var mediaInfoProcessStartInfo = new ProcessStartInfo();
            mediaInfoProcessStartInfo.CreateNoWindow = true;
            mediaInfoProcessStartInfo.UseShellExecute = false;
            mediaInfoProcessStartInfo.FileName = Path.Combine(Application.dataPath, "Resources", "Data", "StreamingAssets", "OSX", "MediaInfo", "mediainfo");
            mediaInfoProcessStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Double quotes inside the media path are backslash-escaped so the quoted argument
            // stays one token. A null path yields an empty quoted argument.
            mediaInfoProcessStartInfo.Arguments = "-f --Language=raw --Output=XML --LogFile=\"" + ResultFilePath + "\" \"" + bestContextualMediaPath?.Replace("\"", "\\\"") + "\"";

            // The old report is deleted first, so a file that exists afterwards shows this run
            // wrote it.
            File.Delete(ResultFilePath);
            Process mediaInfoProcess = Process.Start(mediaInfoProcessStartInfo);
            yield return new WaitUntil(() =>
            {
                return mediaInfoProcess.HasExited;
            });
            if (!File.Exists(ResultFilePath))
            {
                doesMediaInfoSucceeded?.Invoke(false);
                yield break;
            }

            // The mount point is derived again from the original path. It is unmounted only if it
            // was recorded here and still exists, and it is forgotten only once its directory is
            // gone.
            var conventionnedDirectoryPath = OsxMountIsoHelper.GetMountPointFromIsoPath(mediaContextualPath);
            if (MountedIsos.ContainsKey(conventionnedDirectoryPath) && Directory.Exists(conventionnedDirectoryPath))
            {
                MountFactoryHelper.UnmountIso(conventionnedDirectoryPath);
                if (!Directory.Exists(conventionnedDirectoryPath))
                {
                    MountedIsos.Remove(conventionnedDirectoryPath);
                }
            }

            doesMediaInfoSucceeded?.Invoke(true);
        }

        public override string GetBestMediaPath(string mediaContextualPath)
        {
            if (mediaContextualPath.EndsWith(".iso", StringComparison.OrdinalIgnoreCase))
            {
                var directoryPath = OsxMountIsoHelper.Instance.MountIso(mediaContextualPath);
                if (Directory.Exists(directoryPath))
                {
                    MountedIsos[directoryPath] = mediaContextualPath;
                    mediaContextualPath = directoryPath;
                }
            }
            if (Directory.Exists(mediaContextualPath))
            {
                string dummy;
                mediaContextualPath = AnalyseHelper.GetBestFileInStructure(mediaContextualPath, out dummy);
            }
            return mediaContextualPath;
        }

        public override bool IsMediaInfoAvailable()
        {
            return true;
        }

        public override void UMountAllIsos()
        {
            foreach (var iso in MountedIsos)
            {
                MountFactoryHelper.UnmountIso(iso.Key);
            }
        }
    }
}

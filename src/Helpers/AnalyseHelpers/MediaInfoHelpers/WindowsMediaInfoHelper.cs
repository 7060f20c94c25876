/*
 * Runs the bundled MediaInfo.exe on Windows to write a full raw XML report for a media file.
 * Images ending in .iso are mounted before the analysis and unmounted after it. GetBestMediaPath
 * mounts the image, records the returned path against the image path in MountedIsos and picks the
 * best file under it. GenerateMediaInfoFile analyses that file and reports success by whether the
 * report appeared. It then unmounts the drive holding the file, but only if PowerShell confirms
 * the drive still holds the recorded image. UMountAllIsos unmounts every recorded key.
 */
using Assets.Scripts.Helpers.MountIsoHelpers;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    public class WindowsMediaInfoHelper : AbstractMediaInfoHelper
    {
        public override string ResultFilePath
        {
            get
            {
                return Path.Combine(Application.persistentDataPath, "mediaInfoResult.xml");
            }
        }

        public override IEnumerator GenerateMediaInfoFile(string mediaContextualPath, string bestMediaContextualPath, Action<bool> doesMediaInfoSucceeded)
        {
            var process = new System.Diagnostics.ProcessStartInfo();
            process.CreateNoWindow = true;
            process.UseShellExecute = false;
            process.FileName = Path.Combine(Application.dataPath, "StreamingAssets", "Windows", "MediaInfo", "MediaInfo.exe");
            process.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            process.Arguments = "-f --Language=raw --Output=XML --LogFile=\"" + ResultFilePath + "\" \"" + bestMediaContextualPath?.Replace("\"", "\\\"") + "\"";

            // Removing any old report lets the existence check below tell whether this run
            // produced one.
            if (File.Exists(ResultFilePath))
            {
                File.Delete(ResultFilePath);
            }

            System.Diagnostics.Process mediaInfoProcess = System.Diagnostics.Process.Start(process);

            yield return new WaitUntil(() =>
            {
                return mediaInfoProcess.HasExited;
            });
            if (!File.Exists(ResultFilePath))
            {
                doesMediaInfoSucceeded?.Invoke(false);
                yield break;
            }

            // The drive key is the path root with backslashes removed: E:\BDMV\STREAM\00001.m2ts
            // gives root E:\ and key E:. That key is then looked up among the paths
            // GetBestMediaPath stored.
            var conventionnedDirectoryPath = Path.GetPathRoot(bestMediaContextualPath).Replace("\\", "");
            if (MountedIsos.ContainsKey(conventionnedDirectoryPath) && IsMountedIsoValid(conventionnedDirectoryPath))
            {
                // UnmountIso receives the analysed file path, not the drive key. The entry is
                // dropped only once the drive directory no longer exists.
                MountFactoryHelper.UnmountIso(bestMediaContextualPath);
                if (!Directory.Exists(conventionnedDirectoryPath))
                {
                    MountedIsos.Remove(conventionnedDirectoryPath);
                }
            }

            doesMediaInfoSucceeded?.Invoke(true);
        }

        /// <summary>
        /// Asks PowerShell for the disk image behind the volume with this drive letter. It returns
        /// true only if an output line equals the recorded image path, ignoring case. An empty
        /// recorded path returns false without starting PowerShell.
        /// </summary>
        private bool IsMountedIsoValid(string driveLetter)
        {
            var imagePath = MountedIsos[driveLetter];
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                return false;
            }

            // Single quotes in the key are doubled so it stays inside the PowerShell single-quoted
            // literal.
            var processStartInfo = new System.Diagnostics.ProcessStartInfo()
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = "PowerShell.exe",
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                Arguments = $"$DiskImage = Get-Volume -DriveLetter '{driveLetter.Replace("'", "''")}' | Get-DiskImage\n" +
                "echo $DiskImage.ImagePath",
                RedirectStandardOutput = true,
            };
            var diskImageProcess = System.Diagnostics.Process.Start(processStartInfo);

            var line = string.Empty;
            var standardOutput = diskImageProcess.StandardOutput;
            while (!standardOutput.EndOfStream)
            {
                line = standardOutput.ReadLine();
                if (line?.ToLowerInvariant() == imagePath.ToLowerInvariant())
                {
                    return true;
                }
            }
            return false;
        }

        public override string GetBestMediaPath(string mediaContextualPath)
        {
            if (mediaContextualPath.EndsWith(".iso", StringComparison.OrdinalIgnoreCase))
            {
                var directoryPath = WindowsMountIsoHelper.Instance.MountIso(mediaContextualPath);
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

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Assets.Scripts.Helpers.MountIsoHelpers
{
    /// <summary>
    /// Mounts disc images as a drive through PowerShell's Mount-DiskImage. Outside Windows there
    /// is no such command and every mount fails.
    /// </summary>
    public class WindowsMountIsoHelper
    {
        private static WindowsMountIsoHelper _instance;

        public static WindowsMountIsoHelper Instance
        {
            get { return _instance ?? (_instance = new WindowsMountIsoHelper()); }
        }

        /// <summary>
        /// Gives the drive the image is mounted on ("E:"), or null when the mount failed.
        /// </summary>
        public string MountIso(string isoPath)
        {
            var letter = RunPowerShell("(Mount-DiskImage -ImagePath '" + isoPath.Replace("'", "''") + "' -PassThru | Get-Volume).DriveLetter");
            return string.IsNullOrWhiteSpace(letter) ? null : letter.Trim() + ":";
        }

        /// <summary>
        /// Dismounts the image mounted on the drive of this path ("E:\BDMV\x.m2ts" or "E:").
        /// </summary>
        public void UnmountIso(string mountedPath)
        {
            if (string.IsNullOrEmpty(mountedPath) || mountedPath.Length < 2 || mountedPath[1] != ':')
            {
                return;
            }
            RunPowerShell("Get-Volume -DriveLetter '" + mountedPath[0] + "' | Get-DiskImage | Dismount-DiskImage");
        }

        /// <summary>
        /// The command's output, or null when not on Windows or when PowerShell failed.
        /// </summary>
        private static string RunPowerShell(string command)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return null;
            }

            try
            {
                var startInfo = new ProcessStartInfo("PowerShell.exe")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                };
                startInfo.ArgumentList.Add("-NoProfile");
                startInfo.ArgumentList.Add("-Command");
                startInfo.ArgumentList.Add(command);
                using (var process = Process.Start(startInfo))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 ? output : null;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}

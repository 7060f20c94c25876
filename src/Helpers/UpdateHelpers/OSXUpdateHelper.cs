/*
 * Supplies the macOS package name and install step. Install writes a bash script to the update
 * folder, makes it executable and starts it with a mount point and the downloaded disk image. It
 * then quits the app, so the script can detach, mount, run the installer and reopen the app.
 */
using System;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
    using System.Diagnostics;
    using System.IO;
    using Rvolution.Api.Common.Results;

    internal class OSXUpdateHelper : StanaloneUpdateHelper
    {
        /// <summary>
        /// E.g. version "2.3.1" gives "rvolution-osx-v2.3.1.dmg".
        /// </summary>
        public override string GetPackageName(VersionInfo version)
        {
            return $"rvolution-osx-v{version.Version}.dmg";
        }

        public override string Application => "R_video";
        protected override string Platform => "OSX";

        /// <summary>
        /// Wraps a value in double quotes and backslash-escapes inner quotes, so a path with spaces
        /// stays one shell argument; null becomes an empty quoted string.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        public override void Install(string installerPackage)
        {
            var osXMainPath = this.GetUpdateLocation();

            /* The content of this script responds to the following :
               1) Unmount currently mounted disk
               2) Mount disk image
               3) Launch installer (usually R_video.pkg)
               4) Unmount disk image
               5) Start R_video.app */

            string scriptBashUpdate = 
@"#! /bin/bash
/usr/bin/hdiutil detach ""$1"";
/usr/bin/hdiutil attach ""$2"" -mountpoint ""$1"";
/usr/bin/open -W ""$1/R_video.pkg"";
/usr/bin/hdiutil detach ""$1"";
/bin/bash -c ""sleep 2; open /Applications/R_video.app; exit;""";

            var scriptPath = osXMainPath + "/InstallUpdate.sh";
            File.WriteAllText(scriptPath, scriptBashUpdate);

            // give script execution rights
            var chmodScript = new Process();
            chmodScript.StartInfo.CreateNoWindow = true;
            chmodScript.StartInfo.UseShellExecute = false;
            chmodScript.StartInfo.FileName = "chmod";
            chmodScript.StartInfo.Arguments = "a+x " + QuoteArgument(scriptPath);
            chmodScript.Start();
            // Waiting makes sure the permission change has finished before the script is started.
            chmodScript.WaitForExit();

            var updateMountPoint = QuoteArgument(osXMainPath + "/RvolutionUpdate/");
            var args = updateMountPoint + " " + QuoteArgument(installerPackage);

            var loadInstallerProcess = new Process();
            loadInstallerProcess.StartInfo.CreateNoWindow = true; // doesn't show a windows for the process
            loadInstallerProcess.StartInfo.UseShellExecute = false;
            loadInstallerProcess.StartInfo.FileName = "sh";
            loadInstallerProcess.StartInfo.Arguments = QuoteArgument(scriptPath) + " " + args;
            // The script is not awaited and keeps running after the app quits; it first detaches
            // the mount point in case an earlier mount is still there.
            loadInstallerProcess.Start();

            UnityEngine.Application.Quit();
        }
    }
}

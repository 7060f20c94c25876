using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Helpers.MacHelpers
{
    /// <summary>
    /// The macOS command-line tools the browsing and path helpers rely on (smbutil, mount,
    /// umount, arp, osascript). Each call gives the lines the tool printed, or null when it
    /// failed, which callers treat as a failed call.
    /// </summary>
    public static class OSXSystemCallsHelper
    {
        /// <summary>
        /// Where macOS mounts shared folders and disks.
        /// </summary>
        public const string MountTarget = "/Volumes";

        public static List<string> GetNetbiosNameSystemCall()
        {
            return RunCommand("defaults", "read", "/Library/Preferences/SystemConfiguration/com.apple.smb.server", "NetBIOSName");
        }

        /// <summary>
        /// The addresses of the ARP table, still in brackets ("(192.168.1.20)").
        /// </summary>
        public static List<string> GetIpListOnNetwork()
        {
            var lines = RunCommand("arp", "-a", "-n");
            return lines?.Select(line => line.Split(' ')).Where(words => words.Length > 1 && words[1].StartsWith("(")).Select(words => words[1]).ToList();
        }

        /// <summary>
        /// The NetBIOS names the machine at this address answers with.
        /// </summary>
        public static List<string> GetHostNameFromIp(string ip)
        {
            var lines = RunCommand("smbutil", "status", ip);
            return lines?.Where(line => line.StartsWith("Server:")).Select(line => line.Substring("Server:".Length).Trim()).ToList();
        }

        /// <summary>
        /// The shared folder names of a device. The password is the stored, encrypted one.
        /// </summary>
        public static List<string> SmbutilViewCall(string deviceName, string user, string cryptedPassword)
        {
            var lines = RunCommand("smbutil", "view", "-N", "//" + GetCredentials(user, cryptedPassword) + deviceName);
            if (lines == null)
            {
                return null;
            }

            // Rows read "<share name>   Disk|Pipe|Printer   <comment>"; the name may hold spaces.
            var row = new Regex(@"^(.+?)\s+(Disk|Pipe|Printer|Device)\b");
            return lines.Select(line => row.Match(line)).Where(match => match.Success).Select(match => match.Groups[1].Value.Trim()).ToList();
        }

        /// <summary>
        /// Mounts the share of a "//host/share/..." path through the Finder, which puts it in
        /// MountTarget/share, and gives the path's folder in it (MountTarget/share/...); null when
        /// the mount failed or that folder is not there.
        /// </summary>
        public static string MountSystemCall(string path, string user, string cryptedPassword)
        {
            var parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return null;
            }

            var url = "smb://" + GetCredentials(user, cryptedPassword) + parts[0] + "/" + Uri.EscapeDataString(parts[1]);
            if (RunCommand("osascript", "-e", "mount volume \"" + url + "\"") == null)
            {
                return null;
            }

            var mountedPath = MountTarget + "/" + string.Join("/", parts.Skip(1));
            return Directory.Exists(mountedPath) ? mountedPath : null;
        }

        /// <summary>
        /// Unmounts every network share, so no share of a previous session is left in use.
        /// </summary>
        public static void UnmountAll()
        {
            RunCommand("umount", "-A", "-t", "smbfs");
        }

        /// <summary>
        /// The source of the mount holding this path with the rest of the path after it:
        /// "/Volumes/films/a.mkv" on "//user@nas/films" gives "//user@nas/films/a.mkv".
        /// </summary>
        public static List<string> GetOriginalPathFromMountedPath(string path)
        {
            var lines = RunCommand("mount");
            if (lines == null)
            {
                return null;
            }

            var row = new Regex(@"^(.+) on (.+) \(");
            return lines.Select(line => row.Match(line))
                .Where(match => match.Success && (path == match.Groups[2].Value || path.StartsWith(match.Groups[2].Value + "/")))
                .OrderByDescending(match => match.Groups[2].Value.Length)
                .Select(match => match.Groups[1].Value + path.Substring(match.Groups[2].Value.Length))
                .ToList();
        }

        /// <summary>
        /// Runs a tool and gives its output lines; null when the tool cannot be started or when it
        /// exits with an error.
        /// </summary>
        internal static List<string> RunCommand(string fileName, params string[] arguments)
        {
            try
            {
                var startInfo = new ProcessStartInfo(fileName)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                foreach (var argument in arguments)
                {
                    startInfo.ArgumentList.Add(argument);
                }
                using (var process = Process.Start(startInfo))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        return null;
                    }
                    return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.TrimEnd('\r')).ToList();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static string GetCredentials(string user, string cryptedPassword)
        {
            if (string.IsNullOrEmpty(user))
            {
                return string.Empty;
            }

            var credentials = Uri.EscapeDataString(user);
            if (!string.IsNullOrEmpty(cryptedPassword))
            {
                credentials += ":" + Uri.EscapeDataString(CryptoHelper.Decrypt(cryptedPassword, "ENCRYPTION_KEY_PLACEHOLDER"));
            }
            return credentials + "@";
        }
    }
}

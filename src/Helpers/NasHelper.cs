/*
 * Finds network storage hosts whose names start with one of three known prefixes, mounts their
 * Videos share and works with a token file kept there. TryToRegisterRvolutionNas keeps one folder
 * per upper-cased matching host and runs TryToRegister for each in turn. TryToRegister mounts the
 * token folder, reads the token text, checks it with the cloud client and then activates it with
 * the current auth key. CheckRvolutionNASPath reports whether that token file exists for a guest
 * mount; TryToAddNasFolders uses it to rebuild the settings' folder list, and
 * MoveVideoToCorrectFolder files a video under a mounted share. All mounts go through
 * AbstractPathHelper.Instance, and results arrive through callbacks that are read only after the
 * yielded call returns.
 */
using System;
using System.Linq;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers.PathHelpers;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class NasHelper
    {
        /// <summary>
        /// Exact hostnames probed by TryToAddNasFolders; each also passes the prefix test in
        /// IsHostNamePotentialRvolutionNas.
        /// </summary>
        private static readonly string[] _nasPossibleNames = new string[] { "RVOLUTIONNAS", "RENVETECNAS", "RENVETEC-NAS" };
        public const string DefaultVideoFolderName = "Videos";
        public const string DefaultMoviesFolderName = "Movies";
        public const string DefaultTvShowsFolderName = "TvShows";

        /// <summary>
        /// Runs TryToRegister once per distinct matching host, using the credentials of the first
        /// folder seen for that host; a null or empty list yields nothing.
        /// </summary>
        public static IEnumerator TryToRegisterRvolutionNas(List<Folder> folders)
        {
            if (folders != null)
            {
                if (!folders.Any()) 
                    yield break;

                var hostnames = new Dictionary<string, Folder>();
                foreach (var folder in folders)
                {
                    if (folder?.Host == null) 
                        continue;

                    // Upper-casing matters because the prefix test is case-sensitive against
                    // upper-case prefixes, and it makes hosts that differ only in case share one
                    // dictionary key.
                    var upperHostname = folder.Host.ToUpperInvariant();
                    if (!IsHostNamePotentialRvolutionNas(upperHostname))
                        continue;
                    // Later folders on a host already seen are skipped, so the first folder's user
                    // name and password are the ones used.
                    if (hostnames.Keys.Contains(upperHostname))
                        continue;

                    hostnames.Add(upperHostname, folder);
                }

                foreach (var hostname in hostnames)
                {
                    // Each registration is yielded in turn, so hosts are handled one after another
                    // rather than at the same time.
                    yield return TryToRegister(hostname.Key, hostname.Value.UserName, hostname.Value.UserCryptedPassword);
                }
            }
        }
        /// <summary>
        /// Reports true through onResult only when the first path segment passes the prefix test
        /// and the token file exists after a guest mount of that host's token folder; every early
        /// exit reports false, so onResult is called once on each path through the method.
        /// </summary>
        public static IEnumerator CheckRvolutionNASPath(string path, Action<bool> onResult)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                onResult?.Invoke(false);
                yield break;
            }

            // For "\\HOST\Videos" or "//HOST/Videos" the empty leading entries are dropped and the
            // first entry is "HOST"; a bare hostname, as TryToAddNasFolders passes, yields itself.
            var hostnameResult = path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (string.IsNullOrWhiteSpace(hostnameResult))
            {
                onResult?.Invoke(false);
                yield break;
            }

            // The hostname is tested exactly as it appears in the path, without upper-casing.
            if (!IsHostNamePotentialRvolutionNas(hostnameResult)) 
            {
                onResult?.Invoke(false);
                yield break;
            }
            
            var tokenFolderPath = @"\\" + hostnameResult + @"\Videos\.RvolutionToken";

            // Guest access with an empty password is used here, whatever credentials the host may
            // have elsewhere.
            Folder folder = new Folder { Path = tokenFolderPath, Host = hostnameResult, UserName = "guest", UserCryptedPassword = "" };
            string mountedPath = "";
            yield return AbstractPathHelper.Instance.GetContextualFolderPath(folder, res =>
            {
                mountedPath = res?.MountedPath;
            });
            // The callback sets mountedPath to null when it gets no result or no mounted path,
            // which is the failure case tested here.
            if (mountedPath == null)
            {
                onResult?.Invoke(false);
                yield break;
            }

            onResult?.Invoke(File.Exists(Path.Combine(mountedPath, "RvolutionNasToken.txt")));
        }
        
        /// <summary>
        /// Mounts the host's token folder as guest with an empty password when no password is
        /// given, otherwise with the given user name and password. It stops without reporting at
        /// the first failure: no mount, no token file, or a check result other than success; only a
        /// successfully checked token is activated.
        /// </summary>
        private static IEnumerator TryToRegister(string hostname, string username, string password)
        {
            var path = @"\\" + hostname + @"\Videos\.RvolutionToken";
            Folder folder = null;
            if (string.IsNullOrWhiteSpace(password))
            {
                folder = new Folder { Path = path, Host = hostname, UserName = "guest", UserCryptedPassword = "" };
            }
            else
            {
                folder = new Folder { Path = path, Host = hostname, UserName = username, UserCryptedPassword = password };
            }

            string mountedPath = "";
            yield return AbstractPathHelper.Instance.GetContextualFolderPath(folder, res =>
            {
                mountedPath = res?.MountedPath;
            });
            if (mountedPath == null)
                yield break;

            var pathToken = Path.Combine(mountedPath, "RvolutionNasToken.txt");
            if (!File.Exists(pathToken))
                yield break;

            var tokenFound = File.ReadAllText(pathToken);
            if (tokenFound == null)
                yield break;

            Rvolution.Api.Common.Results.ErrorCodeResult errorCodeCheckToken = null;
            // The check must complete before activation, so both cloud calls are yielded in this
            // order.
            yield return RvolutionCloudClient.CheckToken(tokenFound, (result) =>
            {
                errorCodeCheckToken = result;
            });
            // A null result also stops here, since null never equals ErrorCode.Success.
            if (errorCodeCheckToken?.ErrorCode != Rvolution.Api.Common.ErrorCode.Success)
                yield break;

            Rvolution.Api.Common.Results.ErrorCodeResult errorCodeToken = null;
            // Activation uses RvolutionBusiness.Instance.AuthKey, so that key needs to be set
            // before this coroutine runs.
            yield return RvolutionCloudClient.ActivateToken(RvolutionBusiness.Instance.AuthKey, tokenFound, null, (result) =>
            {
                errorCodeToken = result;
            });
        }
        
        /// <summary>
        /// Case-sensitive prefix test, so any hostname that begins with one of the upper-case
        /// prefixes matches, including one with a suffix such as a number.
        /// </summary>
        private static bool IsHostNamePotentialRvolutionNas(string hostname)
        {
            return hostname.StartsWith("RENVETECNAS") || hostname.StartsWith("RENVETEC-NAS") || hostname.StartsWith("RVOLUTIONNAS");
        }

        /// <summary>
        /// Uses the same first-segment extraction as CheckRvolutionNASPath but mounts nothing; the
        /// answer rests on the hostname prefix alone.
        /// </summary>
        public static bool IsPathFromRvolutionNas(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            var hostnameResult = path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (string.IsNullOrWhiteSpace(hostnameResult))
                return false;
            
            return IsHostNamePotentialRvolutionNas(hostnameResult);
        }

        /// <summary>
        /// Moves a movie or TV-episode file from its database path into the host's Movies folder or
        /// a per-series folder, renamed to mediaName plus the original extension. onSuccess runs in
        /// the finally block, so it receives the new path on success and null otherwise, including
        /// for other item types or when an exception escapes.
        /// </summary>
        public static IEnumerator MoveVideoToCorrectFolder(ItemType itemType, string videoDatabasePath, string mediaName, string seasonAndEpisodeNumber, Action<string> onSuccess)
        {
            string finalPath = null;
            try
            {
                if (itemType == ItemType.Movie || itemType == ItemType.TV_EPISODE)
                {
                    // For "\\HOST\Videos\in\a.mkv" split is [HOST, Videos, in, a.mkv]; split[0] is
                    // the host and split[1] decides the prefix below.
                    var split = videoDatabasePath.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    var hostname = split[0];
                    var folder = new Folder { Path = @"\\" + Path.Combine(hostname, DefaultVideoFolderName), Host = hostname, UserName = "guest", UserCryptedPassword = "" };
                    MountResult mountResult = null;
                    Debug.LogError("Host => " + folder.Host);

                    // The callback replaces this placeholder; a null result means the mount failed
                    // and the coroutine ends with finalPath still null.
                    mountResult = new MountResult();
                    yield return AbstractPathHelper.Instance.GetContextualFolderPath(folder, k => { mountResult = k; });
                    
                    if (mountResult == null)
                    {
                        yield break;
                    }

                    // When the second segment is "videos" in any case, the "\\HOST\Videos" prefix
                    // is replaced by the mount point, otherwise only "\\HOST" is; e.g.
                    // "\\HOST\Videos\a.mkv" becomes the mount point followed by "\a.mkv".
                    var finalVideoDatabasePath = split[1].ToLowerInvariant() == "videos" ? @"\\" + hostname + @"\Videos" : @"\\" + hostname;
                    var realPath = videoDatabasePath.Replace(finalVideoDatabasePath, mountResult.MountedPath);
                    // The series folder name differs in case from
                    // DefaultTvShowsFolderName.
                    var folderToCheck = itemType == ItemType.Movie ? DefaultMoviesFolderName : "TVShows";
                    // The destination folder lies under the mounted Videos share, not under the
                    // file's current folder.
                    var fullFolderPath = Path.Combine(mountResult.MountedPath, folderToCheck);
                    var extension = Path.GetExtension(videoDatabasePath);
                    var videoName = mediaName + extension;
                    if (itemType == ItemType.TV_EPISODE)
                    {
                        // Episodes go into a subfolder named after the series, created on first
                        // use; Directory.CreateDirectory also creates any missing parents.
                        fullFolderPath = Path.Combine(fullFolderPath, mediaName);
                        if (!Directory.Exists(fullFolderPath))
                        {
                            Directory.CreateDirectory(fullFolderPath);
                        }

                        // For example mediaName "Show", seasonAndEpisodeNumber "S01E02" and
                        // extension ".mkv" give "Show.S01E02.mkv".
                        videoName = mediaName + "." + seasonAndEpisodeNumber + extension;
                    }
                    
                    try
                    {
                        var finalPath2 = fullFolderPath + @"\" + videoName;
                        File.Move(realPath, finalPath2);
                        // finalPath is set only after File.Move returns and cleared again if the
                        // file is not found at the destination, so the caller gets a path only
                        // when the file is really there.
                        finalPath = finalPath2;
                        if (!File.Exists(finalPath2))
                        {
                            finalPath = null;
                        }
                    }
                    catch(Exception e)
                    {
                        // Move failures are logged and reported to onSuccess as null rather than
                        // rethrown.
                        Debug.LogError("Failed to move file => " + e.Message);
                        finalPath = null;
                    }
                }
            }
            finally
            {
                onSuccess?.Invoke(finalPath);
            }
        }

        /// <summary>
        /// Probes each known hostname as a guest token path and, for each one that has the token
        /// file, builds a Movies and a TvShows folder under its Videos share. When at least one
        /// host is found, the settings' folder list is replaced, not extended, by these folders and
        /// saved; when none is, settings are left unchanged.
        /// </summary>
        public static IEnumerator TryToAddNasFolders()
        {
            var nasFolders = new List<Folder>();
            foreach (var hostname in _nasPossibleNames)
            {
                var exist = false;
                yield return CheckRvolutionNASPath(hostname, (k) => { exist = k; });
                if (exist)
                {
                    // The trailing backslash lets the folder names be appended directly, giving
                    // for example "\\HOST\Videos\Movies".
                    var path = @"\\" + hostname + @"\Videos\";
                    var movieFolder = new Folder
                    {
                        Path = path + DefaultMoviesFolderName, Host = hostname, Type = FolderType.Movies, UserName = "guest", UserCryptedPassword = ""
                    };
                    nasFolders.Add(movieFolder);

                    var tvShowFolder = new Folder
                    {
                        Path = path + DefaultTvShowsFolderName, Host = hostname, Type = FolderType.TvShows, UserName = "guest", UserCryptedPassword = ""
                    };
                    nasFolders.Add(tvShowFolder);
                }
            }

            if (nasFolders.Count == 0)
                yield break;

            RvolutionBusiness.Instance.Settings.Folders = nasFolders.ToArray();
            RvolutionController.Instance.SaveSettings();
        }
    }
}

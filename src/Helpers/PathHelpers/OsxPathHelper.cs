/*
 * Implements the path helper for macOS. Shares are mounted through system calls on a worker
 * thread. Removable drives are found by placing the stored relative path under each local drive
 * and comparing storage ids. GetContextualMediaPathCoroutine repeats the folder lookup while the
 * user chooses retry in the error popup, then joins the result with the rest of the database path
 * and turns backslashes into slashes. MountVolume rewrites a share path into the "//host/share"
 * form before mounting, and a failed mount of a guest or unnamed folder is tried once more with
 * the other of those two.
 */
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.MacHelpers;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers.PathHelpers
{
    public class OsxPathHelper : AbstractPathHelper
    {
        public static string MountPath
        {
            // Built from the persistent data path on each read.
            get { return Path.Combine(Application.persistentDataPath, "ffmpegMount"); }
        }

        public override IEnumerator Mount(Folder folder, Action<MountResult> action, bool tryAlternative = true)
        {
            string mountPath = null;
            // Mounting blocks, so it runs on a worker thread; the coroutine resumes once the
            // thread ends and then reads the mountPath the thread wrote.
            var mountJob = new ThreadedMethod(() =>
            { mountPath = MountVolume(folder.Path, folder.UserName, folder.UserCryptedPassword); });
            yield return mountJob.WaitThreadOver();

            // Only a failed first attempt is retried, and the retry can still leave mountPath
            // null.
            if (tryAlternative && mountPath == null)
            {
                yield return RetryMountWithAlternativeBasicCredentials(folder, (string k) => mountPath = k);
            }

            // MountedPath holds only the mount point; GetContextualMediaPathCoroutine adds the
            // rest of the media path.
            action?.Invoke(new MountResult { MountErrorCode = mountPath == null ? MountErrorCode.Failed : MountErrorCode.Mounted, MountedPath = mountPath });
        }

        public override string LookForRemovableDevice(string folderPath, Guid storageId)
        {
            // Stored paths use backslashes, so they are converted before being appended to a drive
            // path.
            folderPath = folderPath.Replace("\\", "/");
            var drives = OsxBrowsingHelper.GetLocalDrivesPath();
            foreach (var drive in drives)
            {
                // Example: folder path "Movies" under drive "/Volumes/Disk" is tested as
                // "/Volumes/Disk/Movies".
                var testPath = drive + "/" + folderPath;

                // The first drive whose id for the tested path equals the stored id wins; null
                // means no drive matched.
                var driveguid = AbstractBrowsingHelper.Instance.GetStorageId(testPath, false);

                if (storageId == driveguid)
                {
                    return testPath;
                }
            }
            return null;
        }

        /// <summary>
        /// Retourne le path contextuel du chemin passé. Si on est amené a monter un partage smb. gère la boite de dialogue d'erreur aussi.
        /// </summary>
        /// <param name="databasePath">le database path, le path venant de la DB.</param>
        /// <param name="retryPopUp">si activé, alors on affiche le pop up</param>
        /// <returns></returns>
        public override IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp,
            Folder folder, Action<MountResult> action)
        {
            // A null folder ends at once with a null result and no popup.
            if (folder == null)
            {
                action?.Invoke(null);
                yield break;
            }
            MountResult mountResult = null;
            bool redo;
            // Runs once, and runs again only while the user picks retry; without retryPopUp, or
            // when the result is null, there is no popup and no repeat.
            do
            {
                redo = false;
                // Reset on each pass so a result from an earlier attempt is not reused.
                mountResult = null;
                yield return GetContextualFolderPath(folder, result => mountResult = result);

                if (retryPopUp && mountResult != null)
                {
                    switch (mountResult.MountErrorCode)
                    {
                        // Mounted and any other code show no popup and end the loop.
                        case MountErrorCode.DriveNotFound:
                            {
                                yield return ShowErrorPopUp("MountErrorPopup.DriveNotFound", new string[] { folder.VolumeLabel }, (bool k) => redo = k);
                                break;
                            }

                        case MountErrorCode.Failed:
                        case MountErrorCode.BadCredentials:
                        case MountErrorCode.BadHostName:
                        case MountErrorCode.BadSharedFolder:
                            {
                                yield return ShowErrorPopUp("MountErrorPopup.Failed", new string[] { folder.VolumeLabel }, (bool k) => redo = k);
                                break;
                            }
                    }
                }


            } while (redo);

            // A failure on the last attempt is reported as a null result, not as the failing
            // MountResult.
            if (mountResult == null || mountResult.MountedPath == null)
            {
                action?.Invoke(null);
                yield break;
            }

            //adapter les path
            if (databasePath.StartsWith("<"))
            {
                // For a removable drive, the part after "<id>" is appended to the drive path.
                // Example: drive path "/Volumes/Disk/Movies" and "<id>\a.mkv" give
                // "/Volumes/Disk/Movies/a.mkv" once backslashes are converted.
                string[] path = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
                // The path must split into exactly two pieces; any other split gives a null
                // result.
                if (path.Length != 2)
                {
                    action?.Invoke(null);
                    yield break;
                }
                mountResult.MountedPath = string.Format("{0}{1}", mountResult.MountedPath, path[1]);
                mountResult.MountedPath = mountResult.MountedPath.Replace("\\", "/");
                action?.Invoke(mountResult);
            }
            else
            {
                // For a share, every occurrence of the folder path inside the database path is
                // swapped for the mount point. Example: folder \\srv\Movies mounted at
                // "/Volumes/Movies" turns \\srv\Movies\a.mkv into "/Volumes/Movies/a.mkv".
                mountResult.MountedPath = databasePath.Replace(folder.Path, mountResult.MountedPath);
                mountResult.MountedPath = mountResult.MountedPath.Replace("\\", "/");
                action?.Invoke(mountResult);
            }
        }

        #region no coroutine
        public static string MountVolume(string path, string user = null, string cryptedPassword = null)
        {
            string mountPath;
            // Paths already under the mount target are returned unchanged and nothing is mounted.
            if (!path.StartsWith(OSXSystemCallsHelper.MountTarget))
            {
                mountPath = null;

                try
                {
                    // The first segment is the host, and the others are joined with slashes, so
                    // \\srv\Movies\HD becomes "//srv/Movies/HD".
                    var filepathParts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

                    // check if the hostname used is the same as the local machine, replace it with the "hostname.local" to optimize response time
                    if (GetNetbiosName() == filepathParts[0])
                    {
                        path = string.Format("//{0}/{1}", Environment.MachineName,
                            string.Join("/", filepathParts.Skip(1).ToArray()));
                    }
                    else
                    {
                        path = string.Format("//{0}/{1}", filepathParts[0],
                        string.Join("/", filepathParts.Skip(1).ToArray()));
                    }

                    mountPath = OSXSystemCallsHelper.MountSystemCall(path, user, cryptedPassword);
                    // An empty or blank answer counts as failure and returns null.
                    if (string.IsNullOrWhiteSpace(mountPath))
                    {
                        Debug.LogError("Mount command has failed");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves mountPath null, which callers treat as a failed mount.
                    Debug.LogError(ex);
                }
                return mountPath;
            }

            return path;
        }

        public static string GetNetbiosName()
        {
            var result = OSXSystemCallsHelper.GetNetbiosNameSystemCall();
            // Takes the first line the system call returns, or null when it returns nothing.
            return result == null ? null : result.FirstOrDefault();
        }
        #endregion

        protected override IEnumerator RetryMountWithAlternativeBasicCredentials<T>(Folder folder, Action<T> onCompleted)
        {
            // A folder with no user name is retried as guest, and a guest folder is retried with
            // no user name; any other user name ends without a retry or a callback.
            BrowsingErrorMessage.ClearErrorMessages(); //clear previous error.

            if (folder.UserName != null && folder.UserName != "guest") yield break; //on ne recuse pas pour les credential customs.
                                                                                    //ON tente d'aller en anonyme
            var launchServerJob = new ThreadedMethod(() =>
            {
                var mountPath = MountVolume(folder.Path, folder.UserName == null ? "guest" : null, folder.UserCryptedPassword);
                // Runs on the worker thread and may pass null; the cast through object works only
                // when T is string or a type string converts to by reference, which is the case
                // for Mount's string callback.
                onCompleted((T)(object)mountPath);
            });
            yield return launchServerJob.WaitThreadOver();
        }
    }
}

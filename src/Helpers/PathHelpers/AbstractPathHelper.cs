/*
 * Maps paths stored in the database to configured folders and to paths that can be opened now,
 * with a platform subclass doing the mounting and the removable-drive lookup. A stored path is
 * either "<storage id>rest" for a removable drive or a network path starting with two backslashes.
 * GetFolderFromDatabasePath finds the matching settings folder. GetContextualFolderPath then
 * either searches for the drive or mounts the share. The subclass's
 * GetContextualMediaPathCoroutine builds the full media path from that result. Results come back
 * through MountResult callbacks because the work runs as coroutines, and static helpers convert
 * paths for storage and display.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Models.Popups;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers.PathHelpers
{
    /// <summary>
    /// Unity component whose platform subclass in the scene registers itself as the shared instance
    /// on Awake.
    /// </summary>
    public abstract class AbstractPathHelper : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it stays null until a subclass has woken, and the last one to wake
        /// replaces any earlier one.
        /// </summary>
        public static AbstractPathHelper Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Retourne le folder correspondant de la base de donnée
        /// </summary>
        /// <param name="databasePath"></param>
        /// <returns></returns>
        public Folder GetFolderFromDatabasePath(string databasePath)
        {
            // A null path maps to no folder.
            if (databasePath == null) return null;
            //adapter les path
            if (databasePath.StartsWith("<"))
            {
                // Example: "<abc>\Movies\a.mkv" splits into "abc" and "\Movies\a.mkv"; only the
                // first piece, the storage id text, is compared below.
                string[] path = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
                // A path of just "<>" splits into no pieces, so path[0] throws and the catch
                // reports the folder as unavailable; any exception while reading the settings ends
                // the same way.
                try
                {
                    foreach (var folder in RvolutionBusiness.Instance.Settings.Folders)
                    {
                        // Guid.ToString gives the lowercase hyphenated form, so the text between
                        // the brackets must be stored in exactly that form to match.
                        if (folder.StorageId.ToString() == path[0])
                        {
                            return folder;
                        }
                    }
                }
                catch (Exception)
                {
                    //pas un guid? Dans ce cas on considère le dossier désactivé
                    return null;
                }

                //ce disque amovible n'est  pas connu de nous. C'est dommage...
                return null;
            }
            else if (databasePath.StartsWith("\\\\"))
            {
                // The first settings folder whose path prefixes the share path wins, so with
                // nested folders configured, their order in the settings decides the result.
                foreach (var candidateFolder in RvolutionBusiness.Instance.Settings.Folders)
                {
                    if (IsFileBelowDirectory(databasePath, candidateFolder.Path, "\\"))
                    {
                        return candidateFolder;
                    }
                }

            }
            // Paths in neither form, such as local absolute paths, get no folder.
            return null;
        }

        /// <summary>
        /// Appends the separator to the directory unless it is already there, so \\srv\Movies
        /// matches \\srv\Movies\a.mkv but not \\srv\Movies2\a.mkv; string.StartsWith with one
        /// string argument compares case-sensitively and culture-sensitively.
        /// </summary>
        static bool IsFileBelowDirectory(string fileInfo, string directoryInfo, string separator)
        {
            var directoryPath = string.Format("{0}{1}", directoryInfo, (directoryInfo.EndsWith(separator) ? "" : separator));
            return fileInfo.StartsWith(directoryPath);
        }

        /// <summary>
        /// Retourne le path contextuel du dossier
        /// </summary>
        /// <param name="folder">Le folder que l'on souhaite inspecter</param>
        /// <param name="onCompleted">Si Le path contextuel </param>
        /// <returns></returns>
        public IEnumerator GetContextualFolderPath(Folder folder, Action<MountResult> onCompleted)
        {
            // A null folder is reported as a null result, not as a MountResult with an error code,
            // so callbacks must accept null.
            if (folder == null)
            {
                onCompleted?.Invoke(null);
                yield break;
            }

            // A non-empty storage id marks a removable drive: nothing is mounted, the drive is
            // searched by id, and a null answer becomes DriveNotFound.
            if (folder.StorageId != Guid.Empty) //local drive
            {
                var mountedPath = LookForRemovableDevice(folder.Path, folder.StorageId);
                onCompleted?.Invoke(new MountResult { MountedPath = mountedPath, MountErrorCode = mountedPath == null ? MountErrorCode.DriveNotFound : MountErrorCode.Mounted });
            }
            else if (folder.Host != null) //we mount the share
            {
                // Shares are handed to the subclass's Mount, which reports through the same
                // callback.
                yield return Mount(folder, onCompleted);
            }
            else
            {
                // A folder with neither a storage id nor a host yields a null result.
                onCompleted?.Invoke(null);
            }

        }

        /// <summary>
        /// Retourne le path contextuel du chemin passé. Si on est amené a monter un partage smb. gère la boite de dialogue d'erreur aussi.
        /// </summary>
        /// <param name="databasePath">le database path, le path venant de la DB.</param>
        /// <param name="retryPopUp">si activé, alors on affiche le pop up</param>
        /// <returns></returns>
        public IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Action<MountResult> action)
        {
            //gestion des drive amovibles
            var folder = GetFolderFromDatabasePath(databasePath);

            // The folder is resolved here and passed on, so the override can end with a null
            // result at once when no configured folder matches.
            yield return GetContextualMediaPathCoroutine(databasePath, retryPopUp, folder, action);
        }

        /// <summary>
        /// Overrides receive the already resolved folder, which may be null.
        /// </summary>
        public abstract IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Folder folder, Action<MountResult> action);

        /// <summary>
        /// This methods check if the target is mounted. If was mounted by rvo it will return the mount point else return the original path to the folder
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public abstract string LookForRemovableDevice(string folderPath, Guid storageId);

        /// <summary>
        /// Reduces the full result to its error code; the result is disposed right after the
        /// callback, so any release action attached to it runs here.
        /// </summary>
        public IEnumerator Mount(Folder folder, Action<MountErrorCode> mountResult, bool tryAlternative = true)
        {
            yield return
                Mount(folder,
                    new Action<MountResult>(result =>
                    {
                        using (result)
                        {
                            mountResult?.Invoke(result.MountErrorCode);
                        }
                    }), tryAlternative);
        }

        /// <summary>
        /// The callback fires only when the mount succeeded and gets the mounted path; on any other
        /// outcome it is not called. The result is disposed once the path has been handed over.
        /// </summary>
        [Obsolete("Utiliser Mount à la place")]
        public IEnumerator MountAndGetContextualPath(Folder folder, Action<string> mountResult)
        {
            return Mount(folder,
                new Action<MountResult>(result =>
                {
                    using (result)
                    {
                        if (result != null && result.MountErrorCode == MountErrorCode.Mounted)
                            mountResult?.Invoke(result.MountedPath);
                    }
                }));
        }

        /// <summary>
        /// Overrides report through mountResult; tryAlternative allows a second attempt with
        /// fallback credentials.
        /// </summary>
        public abstract IEnumerator Mount(Folder folder, Action<MountResult> mountResult, bool tryAlternative = true);

        /// <summary>
        /// The callback type is generic, and an override may cast its own value to T through
        /// object, so T has to match what the override produces.
        /// </summary>
        protected abstract IEnumerator RetryMountWithAlternativeBasicCredentials<T>(Folder folder, Action<T> onCompleted);

        /// <summary>
        /// Strips the volume part from a path on a removable drive and joins the rest with
        /// backslashes, without a leading separator. Examples: "E:\Movies\a.mkv" gives
        /// "Movies\a.mkv", and "/Volumes/Disk/Movies/a.mkv" drops two segments to give the same
        /// result. Paths with no known prefix come back unchanged.
        /// </summary>
        public static string ConvertAmoviblePathToDatabasePath(string folderPath)
        {
            // Splitting on both separators with empty entries removed makes each skip count below
            // a number of path segments.
            var fileparts = folderPath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (folderPath.Substring(1).StartsWith(":\\")) //Windows local drive
            {
                return string.Join("\\", fileparts.Skip(1).ToArray());
            }
            else if (folderPath.StartsWith("/Volumes") || folderPath.StartsWith("/storage")) //OSX
            {
                return string.Join("\\", fileparts.Skip(2).ToArray());
            }
            else if (folderPath.StartsWith("/mnt/media_rw/")) //android
            {
                // Skips "mnt", "media_rw" and the volume name.
                return string.Join("\\", fileparts.Skip(3).ToArray());
            }
            else if (folderPath.StartsWith("/tmp/mnt/storage/")) //OSXPlayer
            {
                // Skips "tmp", "mnt", "storage" and the volume name.
                return string.Join("\\", fileparts.Skip(4).ToArray());
            }
            else
            {
                return folderPath;
            }
        }

        /// <summary>
        /// Builds the stored prefix for a folder: the plain path for network folders, or the
        /// storage id in angle brackets for removable ones, which is the "&lt;id&gt;" form parsed
        /// by GetFolderFromDatabasePath and GetFakePath.
        /// </summary>
        public static string CalcPrefix(Folder folder)
        {
            if (folder.StorageId == Guid.Empty)
            {
                return folder.Path;
            }
            return string.Format("<{0}>", folder.StorageId);
        }

        /// <summary>
        /// Returns the part after "&lt;id&gt;". For example, "&lt;abc&gt;\Movies\a.mkv" gives
        /// "\Movies\a.mkv". A path in any other form, or one that does not split into exactly two
        /// pieces, is returned as given.
        /// </summary>
        public static string GetFakePath(string databasePath)
        {
            if (databasePath == null) return null;
            //adapter les path
            if (databasePath.StartsWith("<"))
            {
                string[] path = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
                if (path.Length == 2)
                {
                    return path[1];
                }
            }
            return databasePath;
        }

        /// <summary>
        /// Same split as GetFakePath, but it keeps a prefix and replaces the storage id with the
        /// translated removable-drive label in angle brackets, so the path can be shown to the
        /// user.
        /// </summary>
        public static string GetUiPath(string databasePath)
        {
            if (databasePath == null) return null;
            //adapter les path
            if (databasePath.StartsWith("<"))
            {
                string[] path = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
                if (path.Length == 2)
                {
                    return string.Format("<{0}>{1}", LocalizationComponent.TranslateText("FolderSelect.Amovible"), path[1]);
                }
            }
            return databasePath;
        }


        /// <summary>
        /// For a disc image or disc folder, scans every file below the path and returns the largest
        /// one; any other type returns the input path. Because the comparison is strict, a tie
        /// keeps the first file found. If the scan throws, the exception is logged and the input
        /// path is returned.
        /// </summary>
        public static string GetFilepathInStructureIso(string filenameToCompute)
        {
            MediaFileType mediaFileType = AnalyseHelper.GetMediaFileTypeFromFolder(filenameToCompute);
            string videoFile = filenameToCompute;

            try
            {
                // Starting at -1 lets even an empty first file become the choice.
                long maxSize = -1;
                if (mediaFileType == MediaFileType.IsoBluray || mediaFileType == MediaFileType.StructureBluray)
                {
                    foreach (var file in Directory.GetFiles(filenameToCompute, "*.*", SearchOption.AllDirectories))
                    {
                        var fileInfo = new System.IO.FileInfo(file);
                        if (fileInfo.Length > maxSize)
                        {
                            maxSize = fileInfo.Length;
                            videoFile = file;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return videoFile;
        }

        /// <summary>
        /// Used to show error popup when connection is lost with share
        /// </summary>
        /// <param name="message"></param>
        /// <param name="additionnalMessage"></param>
        /// <param name="onCompleted"></param>
        /// <returns></returns>
        internal IEnumerator ShowErrorPopUp(string message, string[] additionnalMessage, Action<bool> onCompleted)
        {
            // Builds a retry/cancel popup and waits for it to close; onCompleted gets true for
            // retry and false for cancel. It is not called if the popup cannot be created.
            SimpleFlexibleQuestionPopupComponent mountErrorPopUp = null;
            yield return
                Prefabs.Instance.InstanciatePopupComponentWithGrid
                    <SimpleFlexibleQuestionPopupComponent>(
                        "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                        result => { mountErrorPopUp = result; });
            // Without a popup there is no callback, so a caller's retry flag keeps whatever value
            // it had.
            if (mountErrorPopUp == null) yield break;

            SimpleFlexibleQuestionButtonModel[] choises = new SimpleFlexibleQuestionButtonModel[]
            {
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Retry",
                    DefaultSelected = true,
                    OnSelected = () =>
                    {
                        onCompleted?.Invoke(true);
                    }
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Cancel",
                    OnSelected = () =>
                    {
                        onCompleted?.Invoke(false);
                    }
                }
            };


            // The message is a translation key, and the string array supplies the format arguments
            // for its text, such as the volume label in {0}.
            mountErrorPopUp.Init(choises, "MountErrorPopup.Title", string.Format(LocalizationComponent.TranslateText(message), additionnalMessage),
                () => mountErrorPopUp.DestroyThis());

            // Holds the coroutine until the popup closes, so a caller looping on the answer sees
            // the choice before it decides whether to repeat.
            yield return mountErrorPopUp.WaitForClose();
        }

        /// <summary>
        /// Check if any file or directory is hidden
        /// </summary>
        /// <param name="directorypath">The filepath the check</param>
        /// <returns>True if the file is hidden</returns>
        public bool IsDirectoryHidden(string directorypath)
        {
            // Any exception, such as an invalid path, counts as not hidden.
            try
            {
                DirectoryInfo di = new DirectoryInfo(directorypath);
                if ((di.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

    }
}

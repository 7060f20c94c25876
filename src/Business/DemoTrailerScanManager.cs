/*
 * Brings the known demo trailer list, returned by VelmeLin.GetAllDemoTrailers, in line with the
 * video files present in the configured demo trailer folders, as a chain of coroutines.
 * ScanDemoTrailerFoldersCoroutine first loads the known trailers into _demoTrailersInDatabase. It
 * then resolves each folder to a local path, by removable device lookup or by mount, and walks it
 * through ThreadedMethod, collecting NewDemoTrailer entries into one shared list. Known trailers
 * whose path was not found are sent for disabling, and every found file is sent in batches of 100.
 * A folder that cannot be resolved has its known trailers dropped from the comparison list, so
 * they are not disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;

using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Business
{
    public class DemoTrailerScanManager
    {
        /// <summary>
        /// Known trailers to compare against. InitDatabaseDemoTrailerList resets it,
        /// ExcludeFileFromFolder narrows it, and DisableObsoletesDemoTrailers reads it.
        /// </summary>
        private List<DemoTrailerModel> _demoTrailersInDatabase;

        /// <summary>
        /// The steps must run in this order. The known list must be loaded before folder scans can
        /// exclude entries from it, and every folder must be scanned before obsolete entries are
        /// computed.
        /// </summary>
        public IEnumerator ScanDemoTrailerFoldersCoroutine()
        {
            yield return InitDatabaseDemoTrailerList();

            var demoTrailersFound = new List<NewDemoTrailer>();
            var demoTrailerHelper = new DemoTrailerHelper();
            foreach (var demoTrailerFolder in demoTrailerHelper.GetDemoTrailerFolders())
            {
                yield return ScanDemoTrailerFolder(demoTrailersFound, demoTrailerFolder);
            }

            yield return DisableObsoletesDemoTrailers(demoTrailersFound);
            yield return SendDemoTrailersToAdd(demoTrailersFound);
        }

        /// <summary>
        /// The prefix is the stored form of the folder root. ScanFile rewrites local paths to start
        /// with it, so found paths can be compared with known ones. The mount result is disposed
        /// when the scan ends or the folder is skipped.
        /// </summary>
        private IEnumerator ScanDemoTrailerFolder(List<NewDemoTrailer> demoTrailersFound, Folder demoTrailerFolder)
        {
            var prefix = AbstractPathHelper.CalcPrefix(demoTrailerFolder);
            string contextualFolderPath = null;
            using(var mountResult = new MountResult())
            {
                yield return GetDemoTrailerFolderContextualPath(mountResult, demoTrailerFolder, (k) => { contextualFolderPath = k; });
                if(contextualFolderPath == null)
                {
                    // No local path: this folder's known trailers are removed from the comparison,
                    // so an unreachable folder does not get them disabled.
                    ExcludeFileFromFolder(prefix);
                    yield break;
                }

                // The coroutine yields on WaitThreadOver before moving on to the next folder.
                var threadedMethod = new ThreadedMethod(() => ScanDemoTrailer(demoTrailersFound, demoTrailerFolder, contextualFolderPath, prefix));
                yield return threadedMethod.WaitThreadOver();
            }
        }

        /// <summary>
        /// A folder with a non-empty StorageId is resolved at once through LookForRemovableDevice.
        /// Any other folder is mounted, the result is copied into the caller's mountResult, and its
        /// MountedPath is reported. When the mount result is null the callback is not called, which
        /// leaves the caller's path null.
        /// </summary>
        public IEnumerator GetDemoTrailerFolderContextualPath(MountResult mountResult, Folder folder, Action<string> onContextualFolderPathResult)
        {
            if(folder.StorageId != Guid.Empty)
            {
                if(onContextualFolderPathResult != null)
                {
                    onContextualFolderPathResult(AbstractPathHelper.Instance.LookForRemovableDevice(folder.Path, folder.StorageId));
                }
                yield break;
            }

            yield return AbstractPathHelper.Instance.Mount(folder, result =>
            {
                mountResult.CopyFrom(result);
                if(result != null && onContextualFolderPathResult != null)
                {
                    onContextualFolderPathResult(result.MountedPath);
                }
            }, true);
        }

        /// <summary>
        /// Callback for each batch; a non-success error code shows the server scan error
        /// notification, once per failing batch.
        /// </summary>
        private void TestResultScanMedias(ScanMediasResult result)
        {
            if(result.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.ServerScanError", NotificationType.Error);
            }
        }

        /// <summary>
        /// On a null result or an error code the list stays empty, so no trailer is disabled later
        /// in the run.
        /// </summary>
        private IEnumerator InitDatabaseDemoTrailerList()
        {
            _demoTrailersInDatabase = new List<DemoTrailerModel>();
            GetAllDemoTrailersResult demoTrailersResult = null;
            yield return VelmeLin.GetAllDemoTrailers((result) =>
            {
                demoTrailersResult = result;
            });

            if(demoTrailersResult == null || demoTrailersResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            _demoTrailersInDatabase = demoTrailersResult.DemoTrailers.ToList();
        }

        /// <summary>
        /// Sends found trailers in slices of at most 100. Example: 250 entries go as 100, 100 and
        /// 50, with GetRange starting at 0, 100 and 200. An empty list sends nothing.
        /// </summary>
        private IEnumerator SendDemoTrailersToAdd(List<NewDemoTrailer> prescannedDemoTrailersList)
        {
            for(int i = 0; i < prescannedDemoTrailersList.Count; i += 100)
            {
                var demoTrailersToAdd = prescannedDemoTrailersList.GetRange(i, Math.Min(100, prescannedDemoTrailersList.Count - i)).ToArray();
                yield return VelmeLin.ScanDemoTrailers(demoTrailersToAdd, TestResultScanMedias);
            }
        }

        /// <summary>
        /// Any known trailer whose Path has no exact, case-sensitive match among the found paths is
        /// disabled, all in one call. If two found entries shared a path, SingleOrDefault would
        /// throw InvalidOperationException.
        /// </summary>
        private IEnumerator DisableObsoletesDemoTrailers(List<NewDemoTrailer> demoTrailersFound)
        {
            var demoTrailersToDisable = new List<DemoTrailerModel>();
            foreach(var databaseModel in _demoTrailersInDatabase)
            {
                var demoTrailerFoundWithSameName = demoTrailersFound.SingleOrDefault(k => k.Path == databaseModel.Path);
                if(demoTrailerFoundWithSameName != null) continue;
                demoTrailersToDisable.Add(databaseModel);
            }
            
            if(demoTrailersToDisable.Count > 0)
            {
                yield return VelmeLin.DisableDemoTrailers(demoTrailersToDisable.ToArray(), null);
            }
        }

        private IEnumerator CheckIfDemoTrailerFileExist(DemoTrailerModel demoTrailerModel, List<DemoTrailerModel> demoTrailersToDisable)
        {
            var mountResult = new MountResult();
            yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(demoTrailerModel.Path, false, result =>
            {
                mountResult.CopyFrom(result);
            });

            if(mountResult.MountedPath == null) yield break;

            try
            {
                if(!File.Exists(mountResult.MountedPath) && !Directory.Exists(mountResult.MountedPath)) // Path can be a folder/file with an null size... (We can check if the folder exist for exemple)
                {
                    demoTrailersToDisable.Add(demoTrailerModel);
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps only the known trailers whose path does not begin with the folder prefix.
        /// </summary>
        private void ExcludeFileFromFolder(string folderPrefix)
        {
            _demoTrailersInDatabase = _demoTrailersInDatabase.Where(k => !k.Path.StartsWith(folderPrefix)).ToList();
        }

        /// <summary>
        /// Breadth-first walk from the local root: each dequeued folder queues its subfolders, then
        /// adds its files. An exception in one folder is logged and the walk goes on with the
        /// queue. That folder's files are lost, and its subtree too if listing subfolders failed.
        /// Folders not of type DemoTrailer are ignored.
        /// </summary>
        public void ScanDemoTrailer(List<NewDemoTrailer> demoTrailersFound, Folder folderToScan, string contextualFolderPath, string prefix)
        {
            if(folderToScan.Type != FolderType.DemoTrailer)
                return;
            
            Queue<string> foldersQueue = new Queue<string>();
            foldersQueue.Enqueue(contextualFolderPath);

            while(foldersQueue.Count > 0)
            {
                var folderPath = foldersQueue.Dequeue();
                try
                {
                    ScanForFolders(foldersQueue, contextualFolderPath, folderPath);

                    foreach(var file in Directory.GetFiles(folderPath))
                    {
                        ScanFile(demoTrailersFound, file, contextualFolderPath, prefix);
                    }
                }
                catch(Exception ex)
                {
                    Debug.LogError("Error while scanning a DemoTrailer folder, ex : " + ex);
                }
            }
        }

        /// <summary>
        /// Below the root, a folder that has any subfolder accepted by IsStructure is treated as
        /// one unit. None of its subfolders are queued, though its own files are still scanned. The
        /// root's subfolders are always queued.
        /// </summary>
        private void ScanForFolders(Queue<string> foldersQueue, string rootFolder, string folderToScan)
        {
            var directories = Directory.GetDirectories(folderToScan);
            if(folderToScan != rootFolder && directories.Any(RvolutionBusiness.Instance.IsStructure))
                return;

            foreach(var dir in directories)
            {
                foldersQueue.Enqueue(dir);
            }
        }

        /// <summary>
        /// Turns the local path into the stored form. The local root is replaced by the prefix,
        /// forward slashes become backslashes, and the result is Unicode-normalized (form C by
        /// default). Example: root "/mnt/x", prefix "P" and file "/mnt/x/a/b.mkv" give "P\a\b.mkv".
        /// </summary>
        private void ScanFile(List<NewDemoTrailer> demoTrailersFound, string file, string contextualFolderPath, string prefix)
        {
            if(this.IsFileCannotBeDemoTrailer(file))
                return;

            var path = file.Replace(contextualFolderPath, prefix).Replace("/", @"\").Normalize();
            demoTrailersFound.Add(new NewDemoTrailer { Path = path });
        }

        /// <summary>
        /// Rejects files with no extension, names starting with a dot, .iso images, and extensions
        /// missing from ScanConst.VideoExtension after lowercasing.
        /// </summary>
        private bool IsFileCannotBeDemoTrailer(string file)
        {
            var extension = Path.GetExtension(file);
            return string.IsNullOrEmpty(extension)
                   || PathHelper.GetFileName(file).StartsWith(".")
                   || extension.ToLowerInvariant() == ".iso"
                   || !ScanConst.VideoExtension.Contains(extension.ToLowerInvariant());
        }
    }
}

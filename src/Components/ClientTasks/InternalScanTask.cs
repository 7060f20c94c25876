/*
 * Runs a library scan as a coroutine task. It first stops if the server reports a conflicting
 * task. It then loads the server's path-to-hash maps for movies, home videos and episodes, and
 * walks every configured folder except random-trailer ones to collect new media and fill in
 * missing technical info. Afterwards it asks the server to remove database entries whose hash was
 * not found and whose file is gone, and uploads the new media in batches of 100. The three path
 * dictionaries are shared state: GetPathHash fills them, ExcludeFileFromFolder prunes them per
 * folder, and GetPathsToCheck reads what is left.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.ClientTasks
{
    /// <summary>
    /// Coroutine task whose state lives for one ProtectedRun. The three database dictionaries are
    /// recreated at the start of each run, while the trial limits keep whatever ExcludeFiles left
    /// in them.
    /// </summary>
    public class InternalScanTask : ClientTask
    {
        /// <summary>
        /// Only read in IsAlreadyServerTask, where it hides the migration notification. The other
        /// notifications still show.
        /// </summary>
        public bool IsSilentScan { get; set; }

        /// <summary>
        /// When true, ProtectedRun clears the server's error list instead of downloading it. The
        /// flag is also passed to ScanOptimized.
        /// </summary>
        public bool IsWantingToScanMediaScasError { get; set; }

        /// <summary>
        /// Stays null until ProtectedRun builds it from the prescanned media. SendFilesToAdd then
        /// reads it, so SendFilesToAdd must not run before that assignment.
        /// </summary>
        private List<NewMedia> _filesToAdd = null;

        /// <summary>
        /// Database path to hash, one dictionary per media type. They are null until ProtectedRun
        /// creates them; AddMediaPathHashToDictionnary would throw on a null dictionary.
        /// </summary>
        private Dictionary<string, string> _moviesInDatabase = null;
        private Dictionary<string, string> _customVideosInDatabase = null;
        private Dictionary<string, string> _tvShowsInDatabase = null;

        /// <summary>
        /// Remaining trial-mode allowance per folder type. ExcludeFiles lowers it per folder,
        /// clamped at 0, and ScanOptimized also receives it.
        /// </summary>
        private Dictionary<FolderType, int> _currentLimitsPerFolderType = new() 
        {
            {FolderType.Episodes, 40},
            {FolderType.HomeVideos, 5},
            {FolderType.Movies, 5}
        };

        private Dictionary<string, string> _mediaPathHashInDatabase = null;

        /// <summary>
        /// Initial progress model. ValueActuel and ValueMax start at 0, and the Cancel button is
        /// wired to Cancel below.
        /// </summary>
        protected override TaskItemModel InitTaskItemModel()
        {
            return new TaskItemModel
            {
                Id = "InternalScan",
                Info = LocalizationComponent.TranslateText("Task.InternalScanDisclaimer"),
                ValueActuel = 0,
                ValueMax = 0,
                UiElement = new Elements.UiElement
                {
                    Type = Elements.UiElementTypes.Button,
                    Caption = LocalizationComponent.TranslateText("Button.Cancel"),
                    OnClickAction = Cancel
                }
            };
        }

        public void Cancel()
        {
            // The global scan flag is cleared before the base cancellation, so it is down even if
            // the finally in ProtectedRun never runs.
            RvolutionBusiness.Instance.InternalScan = false;
            base.Cancel();
        }

        /// <summary>
        /// Reports true, meaning "do not scan", in three cases: the task list could not be fetched,
        /// a SCAS or Rescrap task is running, or a MigrationActivate task is running. It reports
        /// false otherwise, including when TaskArrays is null.
        /// </summary>
        private IEnumerator IsAlreadyServerTask(Action<bool> onResult)
        {
            TaskListResult taskListResult = null;
            yield return VelmeLin.GetTaskList(k =>
            {
                taskListResult = k;
            });
            // A missing or failed reply is treated like a busy server, so the scan stops rather
            // than running without knowing the server state.
            if (taskListResult == null || taskListResult.ErrorCode != ErrorCode.Success)
            {
                if (onResult != null)
                {
                    onResult(true);
                }
                yield break;
            }
            if (taskListResult.TaskArrays != null)
            {
                if (taskListResult.TaskArrays.Any(k => k.Id == "SCAS" || k.Id == "Rescrap"))
                {
                    NotificatorComponent.Instance.Show("Messages.AnotherIdentificationRunning", NotificationType.Information);
                    if (onResult != null)
                    {
                        onResult(true);
                    }
                    yield break;
                }
                if (taskListResult.TaskArrays.Any(k => k.Id == "MigrationActivate"))
                {
                    if (!IsSilentScan)
                    {
                        NotificatorComponent.Instance.Show("Messages.IdentificationMigrationActivate", NotificationType.Information);
                    }
                    if (onResult != null)
                    {
                        onResult(true);
                    }
                    yield break;
                }
            }
            if (onResult != null)
            {
                onResult(false);
            }
        }

        /// <summary>
        /// Fetches movie hashes, then episode hashes. If either call fails it ends without invoking
        /// onResult, so the caller's flag keeps its initial false and the run aborts.
        /// </summary>
        private IEnumerator GetPathHash(Action<bool> onResult)
        {
            GetAllPathHashMoviesResult moviesPathHashResult = null;
            yield return VelmeLin.GetAllMoviesHashPath(result =>
            {
                moviesPathHashResult = result;
            });

            if (moviesPathHashResult == null || moviesPathHashResult.ErrorCode != ErrorCode.Success)
                yield break;

            GetAllPathHashTvShowsEpisodeResult tvShowsPathHashResult = null;
            yield return VelmeLin.GetAllTvShowsHashPath(result =>
            {
                tvShowsPathHashResult = result;
            });

            if (tvShowsPathHashResult == null || tvShowsPathHashResult.ErrorCode != ErrorCode.Success)
                yield break;

            // Both responses go through the same routing by mediaType, so each entry lands in the
            // dictionary of its own type, whichever call returned it.
            OrderMediaPathHashInDictionnary(moviesPathHashResult.MoviesPathHash);
            OrderMediaPathHashInDictionnary(tvShowsPathHashResult.TvShowsPathHash);

            onResult?.Invoke(true);
        }

        /// <summary>
        /// A null array is ignored. Entries of a type other than the three handled cases are
        /// dropped.
        /// </summary>
        private void OrderMediaPathHashInDictionnary(MediaPathHash[] mediaPathHashs)
        {
            if (mediaPathHashs is null)
                return;
            foreach (MediaPathHash mediaPathHash in mediaPathHashs)
            {
                switch (mediaPathHash.mediaType)
                {
                    case MediaType.Tvshows:
                        AddMediaPathHashToDictionnary(_tvShowsInDatabase, mediaPathHash);
                        break;
                    case MediaType.Movies:
                        AddMediaPathHashToDictionnary(_moviesInDatabase, mediaPathHash);
                        break;
                    case MediaType.HomeVideo:
                        AddMediaPathHashToDictionnary(_customVideosInDatabase, mediaPathHash);
                        break;
                }
            }
        }

        /// <summary>
        /// Skips empty paths. If a path appears more than once, the first hash seen is kept and
        /// later ones are ignored without error.
        /// </summary>
        private static void AddMediaPathHashToDictionnary(Dictionary<string, string> dictionary, MediaPathHash mediaPathHash)
        {
            if (!string.IsNullOrEmpty(mediaPathHash.Path) && !dictionary.ContainsKey(mediaPathHash.Path))
            {
                dictionary.Add(mediaPathHash.Path, mediaPathHash.Hash);
            }
        }

        private IEnumerator ScanFilesInFolderAndOptimize(Dictionary<string, NewMediaContainer> prescannedMedias, List<MediaScas> mediaScasErrors)
        {
            // Cleared before scanning. ProtectedRun reads it after the upload to decide whether to
            // start the trial tip.
            RvolutionController.Instance.NeedToDisplayTrialTip = false;

            // The hash component is created only when it is missing. It is destroyed after all
            // folders are done.
            if (RvolutionController.Instance.getHash == null)
            {
                RvolutionController.Instance.getHash = RvolutionController.Instance.gameObject.AddComponent<GetHashComponent>();
            }

            // ---- première boucle : ajout des fichiers ----
            int newMediaCount = 0;
            // Starts as a copy of the downloaded errors. After each folder it is replaced by the
            // list ScanOptimized returns, so each folder's scan sees the previous folder's result.
            List<MediaScas> totalMediaScasErrorToDelete;

            if (mediaScasErrors != null)
            {
                totalMediaScasErrorToDelete = new List<MediaScas>(mediaScasErrors);
            }
            else
            {
                totalMediaScasErrorToDelete = new List<MediaScas>();
            }

            var foldersToSanitise = RvolutionBusiness.Instance.Settings.Folders;
            for (var i = 0; i < foldersToSanitise.Length; i++)
            {
                #region boucle principale sur les folders
                var folder = foldersToSanitise[i];
                // on ignore les "folders" de type randomtrailer
                if (folder.Type != FolderType.RandomTrailer)
                {
                    // Translations store a literal backslash-n; it is turned into a real line
                    // break before formatting.
                    TaskItemModel.Info = string.Format(LocalizationComponent.TranslateText("ScanTask.ScanFolder").Replace("\\n", "\n"),
                        AbstractPathHelper.GetUiPath(folder.Path), 0);

                    // Database keys that start with this prefix belong to this folder.
                    // ExcludeFiles uses it to drop them from the deletion check.
                    var prefix = AbstractPathHelper.CalcPrefix(folder);
                    string contextualFolderPath = null;
                    // The mount result is disposed when this folder's iteration ends, after the
                    // thread scan and media analysis.
                    using (var mountResult = new MountResult())
                    {
                        // Folders tied to a storage id are looked up as removable devices. Other
                        // folders are mounted, which also surfaces per-folder permission problems.
                        if (folder.StorageId != Guid.Empty)
                        {
                            contextualFolderPath = AbstractPathHelper.Instance.LookForRemovableDevice(folder.Path, folder.StorageId);
                        }
                        // sinon on essaye de voir s'il y a un problème de droits spécifiques à un dossier
                        else
                        {
                            yield return AbstractPathHelper.Instance.Mount(folder, (result) =>
                            {
                                mountResult.CopyFrom(result);
                                if (result != null)
                                {
                                    contextualFolderPath = result.MountedPath;
                                }
                            }, true);
                        }

                        // A null path means the folder could not be reached. Its database entries
                        // are excluded further down, so they are not removed just because the
                        // folder is missing.
                        if (contextualFolderPath != null)
                        {
                            var isEmpty = true;
                            var mediaScasErrorsToDelete = new List<MediaScas>();
                            // ScanOptimized runs on a worker thread and WaitThreadOver yields
                            // until it ends. The out and ref values are written inside the lambda
                            // and read only after that.
                            yield return new ThreadedMethod(() =>
                            {
                                RvolutionBusiness.Instance.ScanOptimized(prescannedMedias, _moviesInDatabase, _customVideosInDatabase, _tvShowsInDatabase, folder, contextualFolderPath, prefix, this, out isEmpty, ref newMediaCount, totalMediaScasErrorToDelete, IsWantingToScanMediaScasError, _currentLimitsPerFolderType, out mediaScasErrorsToDelete);
                                totalMediaScasErrorToDelete = mediaScasErrorsToDelete;
                            }).WaitThreadOver();
                            // An empty folder on fixed storage is treated like an unreachable one
                            // and its entries are excluded. An empty removable folder still goes
                            // through media analysis.
                            if (isEmpty && folder.StorageId == Guid.Empty)
                            {
                                ExcludeFileFromFolder(folder, prefix);
                            }
                            else
                            {
                                // deuxième boucle pour récupérer les mediainfos
                                if (prescannedMedias != null)
                                {
                                    // The task id is switched to "MediaInfo" during analysis and
                                    // restored to "InternalScan" afterwards, together with zeroed
                                    // counters.
                                    this.TaskItemModel.Id = "MediaInfo";
                                    this.TaskItemModel.ValueActuel = 0;
                                    // Counts every collected entry without technical info, not
                                    // only those from this folder, because prescannedMedias grows
                                    // across folders.
                                    this.TaskItemModel.ValueMax = prescannedMedias.Where(k => k.Value != null && (k.Value.NewMedia.TechnicalInfo == null)).Count();
                                    foreach (var mediaToAnalyze in prescannedMedias.Where(k => k.Value != null && (k.Value.NewMedia.TechnicalInfo == null)))
                                    {
                                        // Shows the folder followed by the file name, taken as the
                                        // last segment after splitting on both slash kinds.
                                        this.TaskItemModel.Info = AbstractPathHelper.GetUiPath(folder.Path) + " : \n " + mediaToAnalyze.Value.NewMedia.Path?.Split('/', '\\')?.Last();
                                        yield return MediaInfoWorkerComponent.Instance.AnalyseFile(mediaToAnalyze.Value.ContextualPath, false, (k) =>
                                        {
                                            // A null analysis result leaves TechnicalInfo null.
                                            mediaToAnalyze.Value.NewMedia.TechnicalInfo = k?.TechnicalInfo;
                                        });
                                        this.TaskItemModel.ValueActuel++;
                                    }

                                    this.TaskItemModel.ValueActuel = 0;
                                    this.TaskItemModel.ValueMax = 0;
                                    this.TaskItemModel.Id = "InternalScan";
                                }
                                // Yields one frame before the next folder.
                                yield return null;
                            }
                        }
                        else
                        {
                            ExcludeFileFromFolder(folder, prefix);
                        }
                    }
                }
                #endregion
            }

            // Once all folders are done, the error list that accumulated across them is removed on
            // the server.
            yield return RvolutionController.Instance.MediaScasErrorManagerComponent.RemoveListOfMediaScasError(totalMediaScasErrorToDelete);
            
            // Matches the component created at the start of this method.
            UnityEngine.Object.Destroy(RvolutionController.Instance.getHash);
        }

        /// <summary>
        /// Episodes folders prune the episode dictionary. Movies and HomeVideos folders both prune
        /// the movie and home-video dictionaries with the same prefix.
        /// </summary>
        private void ExcludeFileFromFolder(Folder folder, string prefix)
        {
            switch (folder.Type)
            {
                case FolderType.Episodes:
                    _tvShowsInDatabase = ExcludeFiles(FolderType.Episodes, prefix, _tvShowsInDatabase);
                    break;
                case FolderType.Movies:
                case FolderType.HomeVideos:
                    _moviesInDatabase = ExcludeFiles(FolderType.Movies, prefix, _moviesInDatabase);
                    _customVideosInDatabase = ExcludeFiles(FolderType.HomeVideos, prefix, _customVideosInDatabase);
                    break;
            }
        }

        /// <summary>
        /// Returns a new dictionary without the keys under prefix, so those entries escape the
        /// deletion check. In trial mode only the first currentLimit of them stay out. For example,
        /// with limit 5 and 8 matching entries, the entries after the fifth in enumeration order
        /// are added back, and the limit becomes 0.
        /// </summary>
        private Dictionary<string, string> ExcludeFiles(FolderType folderType, string prefix, Dictionary<string, string> databaseDictionnary)
        {
            Dictionary<string, string> concatenatedDatabaseDictionnary = databaseDictionnary
                .Where(k => !k.Key.StartsWith(prefix))
                .ToDictionary(k => k.Key, k => k.Value);

            if (!RvolutionBusiness.Instance.IsCurrentUserInTrialMode)
            {
                return concatenatedDatabaseDictionnary;
            }

            var currentLimit = _currentLimitsPerFolderType[folderType];
            Dictionary<string, string> databaseMediaOfTheCurrentFolder = databaseDictionnary
                .Where(k => k.Key.StartsWith(prefix))
                .ToDictionary(k => k.Key, k => k.Value);

            // Math.Max keeps the limit from going negative. For example, 5 − 8 gives 0.
            _currentLimitsPerFolderType[folderType] = Math.Max(0, (currentLimit - databaseMediaOfTheCurrentFolder.Count()));

            // Skip(currentLimit) uses the limit read before the update, so the folder's first
            // entries consume the allowance.
            foreach (var file in databaseMediaOfTheCurrentFolder.Skip(currentLimit).ToDictionary(k => k.Key, k => k.Value))
            {
                concatenatedDatabaseDictionnary.Add(file.Key, file.Value);
            }

            return concatenatedDatabaseDictionnary;
        }

        /// <summary>
        /// In trial mode every path is returned for disabling, with no checks. Otherwise a path is
        /// disabled if it lies under no configured folder, or if its mounted path exists as neither
        /// a file nor a directory.
        /// </summary>
        private IEnumerator CheckFilesToDisable(List<string> pathsList, Action<List<string>> onResult)
        {
            if (RvolutionBusiness.Instance.IsCurrentUserInTrialMode)
            {
                onResult?.Invoke(pathsList);
                yield break;
            }

            List<string> toDisable = new();

            foreach (var pathToCheck in pathsList)
            {
                // A path outside all configured folders is disabled without being mounted.
                if (!RvolutionBusiness.Instance.Settings.Folders.Any(k => pathToCheck.StartsWith(k.Path)))
                {
                    toDisable.Add(pathToCheck);
                    continue;
                }

                MountResult mountResult = new MountResult();

                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(pathToCheck, false, result => 
                {
                    mountResult.CopyFrom(result);
                });

                // A path whose mount gave no result is kept, not disabled.
                if (mountResult.MountedPath != null)
                {
                    try
                    {
                        // Any exception from the existence check is swallowed, so the path is
                        // kept.
                        if (!File.Exists(mountResult.MountedPath) && !Directory.Exists(mountResult.MountedPath))
                        {
                            toDisable.Add(pathToCheck);
                        }
                    }
                    catch { }
                }
            }

            onResult?.Invoke(toDisable);
        }

        /// <summary>
        /// Makes no server call when there is nothing to remove.
        /// </summary>
        private IEnumerator DeactivateItemsFromDatabase(List<string> toDisable)
        {
            if (toDisable is null || toDisable.Count == 0)
                yield break;

            yield return VelmeLin.RemoveMedias(toDisable.ToArray(), NotifyItemDeactivation);
        }

        /// <summary>
        /// On failure nothing happens. On success the buttons named by the server are refreshed in
        /// a coroutine on the controller.
        /// </summary>
        private void NotifyItemDeactivation(RemoveMediasResult removeMediasResult)
        {
            if (removeMediasResult.ErrorCode != ErrorCode.Success)
                return;

            RvolutionController.Instance.StartCoroutine(RvolutionController.Instance.ApplyButtonRefresh(removeMediasResult.ButtonsToRefresh));
        }

        /// <summary>
        /// Sends the new media in chunks of 100, with the total count passed on every call. For
        /// example, 250 items go as 0–99, 100–199 and 200–249; the last chunk has 50 items. With no
        /// items, only the "task over" notice is shown.
        /// </summary>
        private IEnumerator SendFilesToAdd()
        {
            var prescannedMediasArray = _filesToAdd.ToArray();

            Debug.Log("prescannedMediasArray.Length : " + prescannedMediasArray.Length);

            if (prescannedMediasArray.Length > 0)
            {
                for (var i = 0; i < prescannedMediasArray.Length; i += 100)
                {
                    var mediasRequest = _filesToAdd.GetRange(i, Math.Min(100, prescannedMediasArray.Length - i)).ToArray();
                    yield return VelmeLin.ScanMedias(mediasRequest, prescannedMediasArray.Length, TestResultScanMedias);
                }
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.TaskOver", NotificationType.Information);
            }
        }

        /// <summary>
        /// A failed batch only triggers a notification. The remaining batches are still sent.
        /// </summary>
        private void TestResultScanMedias(ScanMediasResult result)
        {
            if (result.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.ServerScanError", NotificationType.Error);
            }
        }

        /// <summary>
        /// Order of the run: server-task check, demo trailers, error-list handling, path hashes,
        /// folder scan, a second server-task check, removal of vanished files, then upload. Each
        /// step that fails ends the run early.
        /// </summary>
        protected override IEnumerator ProtectedRun()
        {
            try
            {
                var isAlreadyServerTask = false;
                yield return IsAlreadyServerTask(k =>
                    {
                        isAlreadyServerTask = k;
                    });
                if (isAlreadyServerTask)
                {
                    yield break;
                }

                NotificatorComponent.Instance.Show("Messages.StartScan", NotificationType.Information);

                // Demo-trailer folders are handled here by their own manager, which is why the
                // folder loop skips RandomTrailer folders.
                var demoTrailerScanManager = new DemoTrailerScanManager();
                yield return demoTrailerScanManager.ScanDemoTrailerFoldersCoroutine();

                // creation de 3 dictionnaires pour récuperer un path + la valeur d'un hash
                _tvShowsInDatabase = new Dictionary<string, string>();
                // l'un pour les MOVIES
                _moviesInDatabase = new Dictionary<string, string>();
                // l'autre pour les HOME_VIDEOS
                _customVideosInDatabase = new Dictionary<string, string>();

                // gestion des erreurs de scas
                List<MediaScas> mediaScasErrors = new List<MediaScas>();
                // When rescanning errors, the server list is cleared and mediaScasErrors stays
                // empty. Only a null reply aborts; the reply's error code is not checked.
                if (IsWantingToScanMediaScasError)
                {
                    // on requete le serveur pour vider les erreurs de scas
                    ErrorCodeResult clearMediaScasErrorResult = null;
                    yield return VelmeLin.ClearMediaScasError(k =>
                    {
                        clearMediaScasErrorResult = k;
                    });
                    if (clearMediaScasErrorResult is null)
                    {
                        yield break;
                    }
                }
                else
                {
                    yield return GetAllMediaScasError(k => mediaScasErrors.AddRange(k));
                }

                bool succes = false;
                // Without the hash maps there is nothing to compare against, so the run stops.
                yield return GetPathHash(k => succes = k);
                if (!succes)
                    yield break;

                var prescannedMedias = new Dictionary<string, NewMediaContainer>();
                yield return ScanFilesInFolderAndOptimize(prescannedMedias, mediaScasErrors);

                // suppressions des fichiers qui n'existent plus en local :
                // sans les médias ajoutés au serveur
                var stillAlreadyServerTask = false;
                // Checked again because the folder scan can take a long time. A conflicting task
                // that started meanwhile stops the run before any removal or upload.
                yield return IsAlreadyServerTask(k =>
                {
                    stillAlreadyServerTask = k;
                });
                if (stillAlreadyServerTask)
                {
                    yield break;
                }

                var filesToDisable = new List<string>();
                List<Dictionary<string, string>> databaseDictionariesToCheck = new List<Dictionary<string, string>>();
                databaseDictionariesToCheck.Add(_moviesInDatabase);
                databaseDictionariesToCheck.Add(_customVideosInDatabase);
                databaseDictionariesToCheck.Add(_tvShowsInDatabase);
                // Keeps only database entries whose hash was not matched by the scan and that were
                // not excluded per folder.
                var pathsToCheck = GetPathsToCheck(databaseDictionariesToCheck, prescannedMedias);

                yield return CheckFilesToDisable(pathsToCheck, k =>
                {
                    filesToDisable.AddRange(k);
                });

                yield return DeactivateItemsFromDatabase(filesToDisable);

                // on calcule les fichiers à ajouter
                _filesToAdd = prescannedMedias
                       .Where(k => k.Value != null)
                       .Select(k => k.Value.NewMedia)
                       .ToList();

                yield return SendFilesToAdd();
                // Waits two seconds after the upload before the trial tip may start.
                yield return new WaitForSeconds(2);

                if (RvolutionController.Instance.NeedToDisplayTrialTip)
                    RvolutionController.Instance.StartTrialTipWithDelay(0);
            }
            finally
            {
                // Iterator finally blocks run on yield break and on disposal as well, so every
                // early exit above still clears the flag.
                RvolutionBusiness.Instance.InternalScan = false;
            }
        }

        /// <summary>
        /// Gets the total first, then pages through the list 100 at a time. For example, a count of
        /// 230 gives offsets 0, 100 and 200. If the count is missing, failed or zero, or a page
        /// fails, onResult is not called and the caller's list stays empty.
        /// </summary>
        private IEnumerator GetAllMediaScasError(Action<List<MediaScas>> onResult)
        {
            CountMediaScasErrorResult count = null;
            yield return VelmeLin.CountScasMediaError(result =>
            {
                count = result;
            });

            if (count == null || !count.ErrorCode.Equals(ErrorCode.Success) || count.CountMedias == 0)
            {
                yield break;
            }

            ScasMediaErrorListResult errorList = new ScasMediaErrorListResult();
            errorList.MediaScasErrors = new List<MediaScas>();

            int loaded = 0;
            while (loaded < count.CountMedias)
            {
                ScasMediaErrorListResult listResult = null;

                yield return VelmeLin.GetScasMediaErrorList(loaded, 100, delegate (ScasMediaErrorListResult result)
                {
                    listResult = result;
                });

                if (listResult == null || !listResult.ErrorCode.Equals(ErrorCode.Success))
                {
                    Debug.LogError("Impossible de récupérer la liste des MediaScasError");
                    yield break;
                }

                // An empty page ends the loop early, even if fewer items than counted have
                // arrived, so the loop cannot spin.
                if (listResult.MediaScasErrors == null || listResult.MediaScasErrors.Count == 0)
                {
                    break;
                }

                errorList.MediaScasErrors.AddRange(listResult.MediaScasErrors);

                loaded += listResult.MediaScasErrors.Count;
            }

            onResult?.Invoke(errorList.MediaScasErrors);
        }

        /// <summary>
        /// Collects database paths whose hash is neither empty nor a key of the scanned media,
        /// meaning the scan did not find that content again.
        /// </summary>
        private List<string> GetPathsToCheck(List<Dictionary<string, string>> dictionariesFromDb, Dictionary<string, NewMediaContainer> mediasFound)
        {
            List<string> paths = new List<string>();
            foreach (var dictionaryFromDb in dictionariesFromDb)
            {
                // on n'ajoute les éléments qu'il faut supprimer (le hashcode n'est plus trouvé après le scan)
                foreach (KeyValuePair<string, string> mediaPathHash in dictionaryFromDb)
                {
                    // on ajoute juste les médias qui ne sont pas déjà représentés dans la liste des medias scannés (mediasFound) 
                    if (!(string.IsNullOrEmpty(mediaPathHash.Value))
                        && !mediasFound.ContainsKey(mediaPathHash.Value)
                    )
                    {
                        paths.Add(mediaPathHash.Key);
                    }
                }
            }
            return paths;
        }
    }
}

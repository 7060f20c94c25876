/*
 * Manages the user's list of media folders shown in a scroll list. On start it refreshes the
 * volume labels of folders tied to a removable storage, then fills the list from the saved
 * settings. Adding or editing goes through a chain of popup coroutines: type choice, folder
 * selection, then a share wizard for non-local folders. The chain ends in UpdateFolderList, which
 * rejects folders overlapping another entry. The _folderToEdit field, set before the chain starts,
 * decides whether the result is appended or replaces an entry, and _needScan records that the list
 * changed. Closing writes the list back to the settings, saves, scans if needed and destroys the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Components.FoldersManager
{
    public class FoldersManagerComponent : MonoBehaviour
    {
        [Tooltip("Prefab d'un dossier")] [SerializeField]
        private FoldersManagerEntryComponent _foldersManagerEntryPrefab;
        [SerializeField]
        private ScrollListFoldersManager _scrollListFoldersManager;

        /// <summary>
        /// Set by UpdateFolderList once a folder is added or replaced, and only then does closing
        /// launch a scan; removing a folder alone does not set it.
        /// </summary>
        private bool _needScan;
        
        /// <summary>
        /// On utilise folderToEdit pour savoir si on a sélectionné add (null) ou edit(pas null)
        /// </summary>
        private Folder _folderToEdit;
        
        #region MonoBehaviour

        /// <summary>
        /// Labels are reloaded first, then each saved folder gets its VolumeLabel updated in place
        /// before PrepareScrollList hands those same Folder objects to the list, so the entries
        /// show the refreshed labels.
        /// </summary>
        public void Start()
        {
            AbstractBrowsingHelper.Instance.ReloadVolumeLabels();

            for (int i=0;i < RvolutionBusiness.Instance.Settings.Folders.Length; i++)
            {
                UpdateVolumeLabel(RvolutionBusiness.Instance.Settings.Folders[i]);
            }

            PrepareScrollList();
        }
        
        #endregion
        
        #region Set Up and Close

        public void PrepareScrollList()
        {
            // Init is called before Add, giving the list the entry prefab and this manager, which
            // the entries use to call back for edit and remove.
            _scrollListFoldersManager.Init(_foldersManagerEntryPrefab.gameObject, this);

            _scrollListFoldersManager.Add(RvolutionBusiness.Instance.Settings.Folders);
        }

        /// <summary>
        /// Order matters: the list is written to the settings and saved before any scan starts, and
        /// the object is destroyed last.
        /// </summary>
        public void OnCancel()
        {
            SaveFolders();
            LaunchScanIfNeeded();
            Destroy(gameObject);
        }

        private void SaveFolders()
        {
            // The settings receive a new array built from the list's current models, so additions,
            // edits and removals made on this screen become persistent here.
            RvolutionBusiness.Instance.Settings.Folders = _scrollListFoldersManager.GetModels().ToArray();
            RvolutionController.Instance.SaveSettings(false);

        }

        private void LaunchScanIfNeeded()
        {
            if (_needScan)
            {
                // attention, on sauvegarde juste avant
                RvolutionController.Instance.Scan(false, false);
            }
        }
        
        #endregion

        #region Folder management

        /// <summary>
        /// Only folders tied to a storage id are looked up; the label changes only when both a
        /// mount point and a label are found, otherwise the stored label is kept.
        /// </summary>
        private void UpdateVolumeLabel(Folder folder)
        {
            if (folder.StorageId == Guid.Empty)
            {
                return;
            }

            string volumeMountPoint =
                AbstractPathHelper.Instance.LookForRemovableDevice(folder.Path, folder.StorageId);
            if (volumeMountPoint == null)
            {
                return;
            }
            
            string volumeLabel = AbstractBrowsingHelper.Instance.GetLabelIfAny(volumeMountPoint);
            if (volumeLabel != null)
            {
                folder.VolumeLabel = volumeLabel;
            }
        }

        /// <summary>
        /// Permet de modifier la liste des dossiers pour l'ajout d'un nouveau dossier.
        /// </summary>
        public void AddNewFolder()
        {
            // Null marks the add case for UpdateFolderList.
            _folderToEdit = null;
            StartCoroutine(ShowFolderTypeSelectorPopupCoroutine());
        }

        /// <summary>
        /// Permet de modifier la liste des dossiers pour l'édition d'un dossier existant.
        /// </summary>
        /// <param name="entry">Chemin d'accès du dossier à éditer dans la liste</param>
        public void EditExistingFolder(FoldersManagerEntryComponent entry)
        {
            // Keeping the model reference lets UpdateFolderList exclude this entry from the
            // conflict check and replace it in the list.
            _folderToEdit = entry.Model;
            StartCoroutine(ShowFolderTypeSelectorPopupCoroutine());
        }

        /// <summary>
        /// Permet de supprimer définitvement un dossiers dans la liste
        /// </summary>
        /// <param name="entry">Chemin d'accès du dossier à éditer dans la liste</param>
        public void RemoveFolder(FoldersManagerEntryComponent entry)
        {
            // Removal does not set _needScan, so deleting folders alone launches no scan on close.
            _scrollListFoldersManager.Remove(entry.Model);
        }

        #endregion
        
        #region Popups and creation


        /// <summary>
        /// Waits for the popup to be instantiated, fills it with every FolderType name, then waits
        /// until it closes; a confirmed choice starts ValidateTypeSelected as its own coroutine so
        /// the type chooser stays open while the folder selector is shown.
        /// </summary>
        private IEnumerator ShowFolderTypeSelectorPopupCoroutine()
        {
            OutlinedChoicesPopupComponent outlinedChoicesPopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>(
                "ContextualViews/FoldersManager/OutlinedChoicesPopup",
                component => { outlinedChoicesPopupComponent = component; });

            // init  NB: soundtracks types should be names as their texts for the tanslation
            List<string> types = Enum.GetNames(typeof(FolderType)).ToList();
            // The raw enum names are passed as choices, which is what lets ValidateTypeSelected
            // turn the chosen string back into a FolderType with Enum.Parse.
            outlinedChoicesPopupComponent.Init( "FolderTypeSelectorPopup.Title", types, "FolderType" );

            //traitre le choix effectué si confirmé
            outlinedChoicesPopupComponent.OnConfirm += choice =>
            {
                StartCoroutine(ValidateTypeSelected(choice, outlinedChoicesPopupComponent));
            };
            
            yield return outlinedChoicesPopupComponent.WaitForClose();
        }

        public IEnumerator ValidateTypeSelected(string choice, OutlinedChoicesPopupComponent previousPopup)
        {
            // Enum.Parse throws on a string that is not a FolderType name; the choices come from
            // Enum.GetNames, so each offered choice parses.
            FolderType folderType = (FolderType)Enum.Parse(typeof(FolderType), choice);

            // This coroutine returns once the selector popup exists and its confirm handler is
            // attached, without waiting for it to close, so the previous popup is destroyed right
            // after.
            yield return ShowFolderSelectorPopupcoroutine( folderType );
            
            // destroys previous popup
            Destroy( previousPopup );
        }

        public IEnumerator ShowFolderSelectorPopupcoroutine( FolderType folderType )
        {
            OutlinedFolderSelectorPopupComponent outlinedFolderSelectorPopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedFolderSelectorPopupComponent>(
                "ContextualViews/FoldersManager/OutlinedFolderSelectorPopup",
                component => { outlinedFolderSelectorPopupComponent = component; });

            // The chosen type is captured by the closure and passed with the selector's path trail
            // when the user confirms.
            outlinedFolderSelectorPopupComponent.OnConfirm += () =>
            {
                UpdateFolderInfos(folderType, outlinedFolderSelectorPopupComponent.PathListKeeper);
            };
        }

        /// <summary>
        /// The last trail entry gives the chosen path. If any step went through local drives, the
        /// folder is built locally and listed at once; otherwise the first Device,
        /// NetworkSharedFolder or RvolutionShare step supplies the FolderInfo and the folder goes
        /// through the share wizard first. An empty trail makes Last throw, and a non-local trail
        /// with none of those three types makes First throw.
        /// </summary>
        public void UpdateFolderInfos(FolderType type, List<FolderSelectorInfo> pathListKeeper )
        {
          
            string path = pathListKeeper.Last().Path;
            Folder folder;

            if (pathListKeeper.Any(k => k.FolderSelectorType == FolderSelectorEntryType.LocalDrives))
            {
                folder = AbstractBrowsingHelper.Instance.GetLocalFolderInfo(path, type);
                UpdateFolderList(folder);
            }
            else
            {
                FolderInfo folderInfo = pathListKeeper
                    .First(k => k.FolderSelectorType == FolderSelectorEntryType.Device ||
                                k.FolderSelectorType == FolderSelectorEntryType.NetworkSharedFolder ||
                                k.FolderSelectorType == FolderSelectorEntryType.RvolutionShare).FolderInfo;

                folder = AbstractBrowsingHelper.Instance.GetNetworkFolderInfo(path, type, folderInfo);
                ShareFolder(folder);
            }
        }

        /// <summary>
        /// The folder is only listed if the wizard is confirmed; going back from it leaves the list
        /// untouched.
        /// </summary>
        public void ShareFolder(Folder folder)
        {
            StartCoroutine(ShowOSXShareCoroutine(folder));
        }

        private IEnumerator ShowOSXShareCoroutine(Folder folder)
        {            
            OutlinedOSXShareFolderWizzardPopupComponent popupNext = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedOSXShareFolderWizzardPopupComponent>(
                "ContextualViews/FoldersManager/OutlinedOSXShareFolderWizzardPopup",
                result => { popupNext = result; });
            
            // If the popup could not be created, the folder is dropped without being listed.
            if (popupNext == null)
            {
                yield break;
            }
            
            popupNext.OnConfirm += () =>
            {
                var folders = new List<Folder>();
                folders.Add(folder);
                // NAS registration runs as a separate coroutine, so the list is updated right away
                // without waiting for it.
                StartCoroutine(
                    NasHelper.TryToRegisterRvolutionNas(folders));
                UpdateFolderList(folder);
            };
        }

        /// <summary>
        /// Share step driven by a wait popup: on confirm, the folder's Host and Path are
        /// overwritten from the share result before registration and listing.
        /// </summary>
        private IEnumerator ShowWaitForFolderShareAccessCoroutine(Folder folder)
        {
            OutlinedWaitForFolderSharePopupComponent component = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedWaitForFolderSharePopupComponent>(
                "ContextualViews/FoldersManager/OutlinedWaitForFolderSharePopup",
                result => { component = result; });

            if (component == null)
            {
                yield break;
            }

            component.OnConfirm += () =>
            {
                folder.Host = component.ShareResult.Host;
                folder.Path = component.ShareResult.UncPath;
                var folders = new List<Folder>();
                folders.Add(folder);
                StartCoroutine(
                    NasHelper.TryToRegisterRvolutionNas(folders));
                UpdateFolderList(folder);
            };
            
            // The confirm handler is attached before the share process is started, so it is
            // already in place when a result is reported.
            component.StartShareProcess(folder);
        }
        
        private void UpdateFolderList(Folder folder)
        {
            // The entry being edited is excluded by reference, so a folder can be saved over its
            // own previous version without being flagged as a conflict.
            if (IsFolderConflictingWithAnother(folder,
                    _scrollListFoldersManager.GetModels().Where(f => !ReferenceEquals(f, _folderToEdit)).ToList()))
            {
                // On conflict nothing is added or replaced and _needScan keeps its value.
                NotificatorComponent.Instance.Show("Settings.FolderConflictsWithAnother", NotificationType.Error);
                return;
            }
            
            if(_folderToEdit == null)
            {
                // si ajout, c'est simple
                _scrollListFoldersManager.Add(new[] { folder } );
            }
            else
            {
                // si editeition, remplace
                _scrollListFoldersManager.Edit(_folderToEdit, folder);
            }
            _needScan = true;            
        }
        
        /// <summary>
        /// Two folders can conflict only when they share a StorageId. With a non-empty id any such
        /// pair conflicts whatever the paths; with the empty id, they conflict when one path equals
        /// or starts with the other once both end with a backslash. Example: C:\Media and
        /// C:\Media\Films become C:\Media\ and C:\Media\Films\, the second starts with the first,
        /// so they conflict; C:\Media and C:\MediaOld become C:\Media\ and C:\MediaOld\, neither
        /// starts with the other, so they do not.
        /// </summary>
        private bool IsFolderConflictingWithAnother(Folder folderSource, List<Folder> folders)
        {
            // A folder with no path never conflicts.
            if (string.IsNullOrEmpty(folderSource.Path))
            {
                return false;
            }
            
            string sourcePath = folderSource.Path;
            // The trailing backslash keeps sibling names sharing a prefix, such as Media and
            // MediaOld, from matching.
            if (!sourcePath.EndsWith("\\"))
            {
                sourcePath += "\\";
            }
            
            foreach (var folderToCompareWith in folders)
            {
                string destinationPath = folderToCompareWith.Path;
                if (!destinationPath.EndsWith("\\"))
                {
                    destinationPath += "\\";
                }

                if (folderSource.StorageId == folderToCompareWith.StorageId)
                {
                    if (folderSource.StorageId != Guid.Empty)
                    {
                        return true;
                    }
                    
                    if (destinationPath == sourcePath
                        || destinationPath.StartsWith(sourcePath) 
                        || sourcePath.StartsWith(destinationPath) )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}

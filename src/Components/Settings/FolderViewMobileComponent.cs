/*
 * Manages the mobile settings page that lists media folders, with one FolderMobileComponent row
 * per folder kept in _folders. Init builds rows from the saved business settings, and Save writes
 * the rows with non-empty paths back to those settings. The add and edit buttons open a
 * folder-select popup. On confirm, CreateNewFolderWithParam either resolves a storage id straight
 * away through IsSmbNfsOrFinish or first asks for the folder location. FinishWork then appends a
 * new row or updates the edited row. The FolderMobileComponent property is set when a popup opens
 * and read in FinishWork, and it decides between adding and editing. The navigation region links
 * rows, add buttons and the save button with explicit Selectable links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Components.Tooltip;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class FolderViewMobileComponent : SettingsAutoUiView
    {
        /// <summary>
        /// Rows in creation order. This order sets the up and down chaining in
        /// InitFoldersNavigation and the order of the array written by Save. DestroyFolder removes
        /// entries from it.
        /// </summary>
        private readonly List<FolderMobileComponent> _folders = new List<FolderMobileComponent>();
        
        public GameObject FolderSelectPrefab;
        public GameObject FolderMobilePrefab;
        public GameObject FolderContainer;
        public Selectable FolderTab;
        public GameObject FolderConflictInfo;
        public Button SaveButton;
        public Button AddNewFolderMovieButton;
        public Button AddNewFolderTvShowButton;
        public Button AddNewFolderCustomButton;
        public Button AddNewFolderDemoTrailerButton;

        public FoldersResult ListDevicesCache { get; set; }

        /// <summary>
        /// The row being edited by the open popup, or null when a confirmed popup should add a new
        /// row. It is overwritten each time an add or edit popup opens, so the most recently opened
        /// popup decides what FinishWork does.
        /// </summary>
        public FolderMobileComponent FolderMobileComponent { get; set; }

        private SettingsComponent _parent;

        public override void Init(SettingsComponent parent)
        {
            _parent = parent;
            gameObject.SetActive(true);

            // Runs the business-level duplicate cleanup before the loop reads Settings.Folders, so
            // the rows are built from the array as it stands after that call.
            RvolutionBusiness.Instance.CleanFolderDuplicates();
            
            for (int idx = 0; idx < RvolutionBusiness.Instance.Settings.Folders.Length; idx++)
            {
                // UpdateVolumeLabel changes the Folder instance in place, and its return value is
                // not needed here. Each row is created with navigation deferred (false), so the
                // links are built once after the loop rather than once per folder.
                UpdateVolumeLabel(RvolutionBusiness.Instance.Settings.Folders[idx]);
                
                CreateNewFolder(RvolutionBusiness.Instance.Settings.Folders[idx], false);
            }

            InitNavigationFromParent();

            // Registers a two-step tooltip sequence that points at the movie and TV show add
            // buttons. Save unregisters it.
            List<SequenceElement> lstAddFolderTooltip = new List<SequenceElement>
            {
                new SequenceElement
                {
                    Position = TooltipPosition.UP,
                    Target = AddNewFolderMovieButton.gameObject,
                    Tooltip = Tooltips.AddMovieFolder 
                },
                new SequenceElement
                {
                    Position = TooltipPosition.UP,
                    Target = AddNewFolderTvShowButton.gameObject,
                    Tooltip = Tooltips.AddTvShowFolder
                }
            };
            TooltipController.Instance.RegisterTooltipSequence(TooltipSequences.FolderCreation,
                gameObject,
                lstAddFolderTooltip);
        }

        public void NeedReScan()
        {
        }


        /// <summary>
        /// Get Device name from storage id folder 
        /// Update  VolumeLabel on Folder
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private Folder UpdateVolumeLabel(Folder target)
        {
            // Returns the folder unchanged when no removable-device base path is found.
            // VolumeLabel is only overwritten when a label is found, so an earlier label survives
            // a null lookup.
            string basePath = AbstractPathHelper.Instance.LookForRemovableDevice(target.Path, target.StorageId);

            if (basePath == null)
            {
                return target;
            }

            string labelIfAny = AbstractBrowsingHelper.Instance.GetLabelIfAny(basePath);
                    
            if (labelIfAny != null)
            {
                target.VolumeLabel = labelIfAny;
            }

            return target;
        }

        public override void Save()
        {
            gameObject.SetActive(true);

            // Rows whose Folder.Path is null or empty are dropped and the others keep their list
            // order. For example, rows [A, (empty), C] are saved as [A, C].
            RvolutionBusiness.Instance.Settings.Folders = _folders.Where(k => !string.IsNullOrEmpty(k.Folder.Path))
                .Select(k => k.Folder).ToArray();
            
            TooltipController.Instance.UnRegisterTooltipSequence(TooltipSequences.FolderCreation);

            gameObject.SetActive(false);
        }

        public void CreateNewFolder(Folder folder, bool isInitNavigationNeeded)
        {
            // The component is looked up in the children of the instantiated prefab. The
            // back-reference to this view lets the row call EditFolder or DestroyFolder.
            FolderMobileComponent component = GUIHelper.Instanciate(FolderMobilePrefab, FolderContainer).GetComponentInChildren<FolderMobileComponent>();
            component.Folder = folder;
            component.parent = this;

            _folders.Add(component);

            // Callers that add a single row pass true so the links include it at once. Init passes
            // false and builds navigation once after its loop.
            if (isInitNavigationNeeded)
            {
                InitNavigationFromParent();
            }
        }

        public void EditFolder(FolderMobileComponent folderMobileComponent)
        {
            // Runs as a coroutine because the popup prefab is instantiated asynchronously.
            StartCoroutine(ShowEditFolderPopupCoroutine(folderMobileComponent));
        }

        private IEnumerator ShowEditFolderPopupCoroutine(FolderMobileComponent folderMobileComponent)
        {
            PopupNoScrollViewComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupNoScrollViewComponent>(
                "ContextualViews/PopupWindows/PopupNoScroll", result => { popup = result; });

            // If the popup could not be created, the flow ends with no listener and no change to
            // any row.
            if (popup == null) yield break;

            popup.title.text = "SettingsTabScrapers.PathFolder";
            FolderSelectComponent edit =
                GUIHelper.Instanciate(FolderSelectPrefab, popup.Content).GetComponentInChildren<FolderSelectComponent>();
            edit.ParentPopup = popup.gameObject;
            // Marks edit mode, so FinishWork replaces this row's folder instead of appending a new
            // row.
            FolderMobileComponent = folderMobileComponent;
            edit.ParentSetting = this;

            edit.OnConfirm.AddListener(() =>
            {
                // The edited folder keeps the type of the row being edited, whatever the
                // folder-select popup produced.
                edit.Folder.Type = folderMobileComponent.Folder.Type;
                CreateNewFolderWithParam(edit.Folder, edit.FolderShareType);
            });
        }

        public void AddFolder(FolderType folderType)
        {
            StartCoroutine(ShowAddFolderPopupCoroutine(folderType));
        }

        private IEnumerator ShowAddFolderPopupCoroutine(FolderType folderType)
        {
            PopupNoScrollViewComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupNoScrollViewComponent>(
                "ContextualViews/PopupWindows/PopupNoScroll", result => { popup = result; });

            if (popup == null) yield break;

            popup.title.text = "SettingsTabScrapers.PathFolder";
            FolderSelectComponent ajout =
                GUIHelper.Instanciate(FolderSelectPrefab, popup.Content).GetComponentInChildren<FolderSelectComponent>();
            ajout.ParentPopup = popup.gameObject;
            ajout.ParentSetting = this;
            // Clears edit mode so FinishWork appends a row. This is needed because an earlier edit
            // popup may have left the property set.
            FolderMobileComponent = null;
            ajout.OnConfirm.AddListener(() =>
            {
                // The new folder gets the type chosen by the add button that opened this popup.
                ajout.Folder.Type = folderType;
                CreateNewFolderWithParam(ajout.Folder, ajout.FolderShareType);
            });
        }

        /// <summary>
        /// Parameterless wrappers, so each add button can be bound to a single folder type.
        /// </summary>
        public void AddFolderMovie()
        {
            AddFolder(FolderType.Movie);
        }

        public void AddFolderTvShow()
        {
            AddFolder(FolderType.TvShow);
        }

        public void AddFolderCustom()
        {
            AddFolder(FolderType.Custom);
        }

        public void AddFolderDemoTrailer()
        {
            AddFolder(FolderType.DemoTrailer);
        }

        private void CreateNewFolderWithParam(Folder folder, FolderShareType folderShareType)
        {
            //Are we in SMB or NFS mode => go to the good question window
            switch (folderShareType)
            {
                // These three share types go straight to storage-id resolution. UnknowFromGTK,
                // LocalStorageToShareFromUnity and any other value first open the location popup,
                // whose chosen share type is then passed to IsSmbNfsOrFinish.
                case FolderShareType.LocalStorage:
                case FolderShareType.SmbShare:
                case FolderShareType.SmbShareViaUnity:

                    StartCoroutine(IsSmbNfsOrFinish(folderShareType, folder));

                    break;

                case FolderShareType.UnknowFromGTK:
                case FolderShareType.LocalStorageToShareFromUnity:
                default:

                    AskFolderLocation(folder, folderShareType);

                    break;
            }
        }

        private void AskCredentials(FolderShareType folderShareType, Folder folder)
        {
            StartCoroutine(ShowAskCredentialWindow(folderShareType, folder));
        }

        private IEnumerator ShowAskCredentialWindow(FolderShareType folderShareType, Folder folder)
        {
            OutlinedAskFolderCredentialsPopupComponent popupCredential = null;

            yield return Prefabs.Instance
                .InstanciatePopupComponentWithGrid<OutlinedAskFolderCredentialsPopupComponent>(
                    "ContextualViews/FoldersManager/OutlinedAskFolderCredentialsPopup",
                    result => { popupCredential = result; });

            if (popupCredential == null) yield break;

            // Prefills the credentials popup with the folder's stored user name and encrypted
            // password.
            popupCredential.InitTextField(folder.UserName, folder.UserCryptedPassword);
        }

        /// <summary>
        /// Routes by share type. SmbShare hands off to the OSX share flow or the share-access flow,
        /// depending on the server runtime, and stops here. LocalStorageToShareFromUnity first
        /// tests credentials against this device's NetBIOS name. Every other type goes straight to
        /// storage-id resolution and then to FinishWork.
        /// </summary>
        private IEnumerator IsSmbNfsOrFinish(FolderShareType folderShareType, Folder folder)
        {
            //Test credentials
            if (folderShareType == FolderShareType.LocalStorageToShareFromUnity)
            {
                bool valid = false;

                FolderInfo toTest = new FolderInfo();
                toTest.Name = AbstractBrowsingHelper.Instance.GetNetbiosName();

                yield return AbstractBrowsingHelper.Instance.TestCredentials(toTest, r => valid = r);

                // Failed credentials open the credentials popup and end this flow without creating
                // or updating a row.
                if (!valid)
                {
                    AskCredentials(folderShareType, folder);
                    yield break;
                }

                folder.UserName = AbstractBrowsingHelper.Instance.User;
                // An empty encrypted password from the helper is stored as null rather than as an
                // empty string.
                folder.UserCryptedPassword = !string.IsNullOrEmpty(AbstractBrowsingHelper.Instance.CryptedPassword) ? AbstractBrowsingHelper.Instance.CryptedPassword : null;

                folderShareType = FolderShareType.SmbShareViaUnity;

                AbstractBrowsingHelper.Instance.SaveCredentials(toTest.Name);

            }
            else if (folderShareType == FolderShareType.SmbShare)
            {
                if (RvolutionBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.OSX)
                {
                    ShareOSX(folder);
                }
                else
                {
                    WaitForFolderShareAccess(folder, folderShareType);
                }

                yield break;
            }

            // Passes createIfNotExist as true. Guid.Empty after both the local and the server
            // lookup means failure: the user sees an error notification and no row is added or
            // changed.
            yield return GetStorageId(folder.Path, true, k => { folder.StorageId = k; });

            if (folder.StorageId == Guid.Empty)
            {
                NotificatorComponent.Instance.Show("Messages.InvalidStorageId", NotificationType.Error);
                yield break;
            }

            // Every folder that reaches FinishWork from here is stored with host, domain, user
            // name and encrypted password set to null. Only its path, type and non-empty storage
            // id remain.
            folder.Host = null;
            folder.Domain = null;
            folder.UserName = null;
            folder.UserCryptedPassword = null;

            FinishWork(folder);
        }

        public void ShareOSX(Folder folder)
        {
            StartCoroutine(ShowOSXShareCoroutine(folder));
        }

        private IEnumerator ShowOSXShareCoroutine(Folder folder)
        {
            yield break;
        }

        /// <summary>
        /// Tries the local browsing helper first and asks VelmeLin only when that returns
        /// Guid.Empty. onCompleted is called exactly once, with Guid.Empty if both sources fail. A
        /// null callback is tolerated.
        /// </summary>
        private IEnumerator GetStorageId(string path, bool createIfNotExist, Action<Guid> onCompleted)
        {
            Guid id = AbstractBrowsingHelper.Instance.GetStorageId(path, createIfNotExist);
            if (id == Guid.Empty)
            {
                FolderInfoResult result = null;
                yield return VelmeLin.GetStorageId(path, createIfNotExist,
                    k => { result = k; });

                // The server id is used only when the call succeeded with ErrorCode.Success and
                // returned id info. Otherwise the id stays Guid.Empty.
                if (result != null && result.ErrorCode == ErrorCode.Success && result.StorageIdInfo != null)
                {
                    id = result.StorageIdInfo.StorageId;
                }
            }

            onCompleted?.Invoke(id);
        }

        private void FinishWork(Folder folder)
        {
            // The path is passed through ConvertAmoviblePathToDatabasePath only for folders with a
            // storage id. Callers in this class reach this point only after that id has been
            // checked to be non-empty.
            if (folder.StorageId != Guid.Empty)
            {
                folder.Path = AbstractPathHelper.ConvertAmoviblePathToDatabasePath(folder.Path);
            }

            // Add mode builds a row the same way as CreateNewFolder with navigation, then
            // registers the follow-up tooltip that points below the TV show add button.
            if (FolderMobileComponent == null)
            {
                FolderMobileComponent component = GUIHelper.Instanciate(FolderMobilePrefab, FolderContainer)
                    .GetComponentInChildren<FolderMobileComponent>();
                component.Folder = folder;
                component.parent = this;

                _folders.Add(component);

                InitNavigationFromParent();

                List<SequenceElement> lstAddFolderTooltip = new List<SequenceElement>
                {
                    new SequenceElement
                    {
                        Position = TooltipPosition.DOWN,
                        Target = AddNewFolderTvShowButton.gameObject,
                        Tooltip = Tooltips.AddOtherOrEscape
                    }
                };

                TooltipController.Instance.RegisterTooltipSequence(TooltipSequences.AddFolderComplete,
                    gameObject,
                    lstAddFolderTooltip);
            }
            else
            {
                _folders.Where(k => k.Folder != FolderMobileComponent.Folder).Select(k => k.Folder).ToArray();

                // The edited row keeps its place in _folders, and only its Folder is replaced. Its
                // child StringBuffer is then refreshed to show the new values.
                FolderMobileComponent.Folder = folder;
                FolderMobileComponent.EditEnd();
                FolderMobileComponent.gameObject.GetComponentInChildren<StringBuffer>().Refresh();
            }

            NeedReScan();
        }

        public void DestroyFolder(GameObject folder)
        {
            // Deactivating first matters because GetFirstElement uses GetComponentsInChildren,
            // which skips inactive objects by default. Focus therefore moves to the next remaining
            // row or to the movie add button, not to the row being removed.
            folder.SetActive(false);

            // Taking the row out of _folders keeps it out of Save and of the navigation chain.
            _folders.Remove(folder.GetComponent<FolderMobileComponent>());

            EventSystem.current.SetSelectedGameObject(GetFirstElement().gameObject);

            InitNavigationFromParent();

            // Unity's Destroy is deferred to the end of the frame. The object is already inactive
            // and unlinked by this point.
            Destroy(folder);

            NeedReScan();
        }

        /// <summary>
        /// If Folder is from Local Storage => Local
        /// If Folder is from this device                          => Local
        /// If Folder is from NSF or SAMBA CAP or SAMBA Manual     => Network Share
        /// If Folder is from Built In Storage (/storage/emulated) => Network Share Via Unity
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="folderShareType"></param>
        private void AskFolderLocation(Folder folder, FolderShareType folderShareType)
        {
            StartCoroutine(ShowAskFolderLocationCoroutine(folder, folderShareType));
        }

        private IEnumerator ShowAskFolderLocationCoroutine(Folder folder, FolderShareType folderShareType)
        {
            PopupFolderInternalOrNetwork popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupFolderInternalOrNetwork>(
                "ContextualViews/Settings/FolderSelect/PopupFolderInternalOrNetwork", result => { popup = result; });

            if (popup == null) yield break;

            // Tells the popup whether the folder came in with the UnknowFromGTK share type.
            popup.IsFromGtk = folderShareType == FolderShareType.UnknowFromGTK;

            // On confirm, the flow continues with the share type chosen in the popup, not the one
            // passed to this method.
            popup.OnConfirm.AddListener(() => { StartCoroutine(IsSmbNfsOrFinish(popup.FolderShareType, folder)); });
        }

        private void WaitForFolderShareAccess(Folder folder, FolderShareType folderShareType)
        {
            StartCoroutine(ShowWaitForFolderShareAccessCoroutine(folder, folderShareType));
        }

        private IEnumerator ShowWaitForFolderShareAccessCoroutine(Folder folder, FolderShareType folderShareType)
        {
            yield break;
        }

        #region navigation

        private void InitNavigationFromParent()
        {
        }

        public override void InitNavigation()
        {
            bool displayAddTrailersFolders = false;
            
            // Set Add Buttons Navigation

            displayAddTrailersFolders = true;

            // Up from the movie add button goes to the last row's first element. When there are no
            // rows, GetLastElement returns the custom add button, so up goes to SaveButton
            // instead. For example, with two rows, up lands on the second row. The other
            // directions are copied from the button's current navigation.
            AddNewFolderMovieButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = (GetLastElement() != AddNewFolderCustomButton) ? GetLastElement() : SaveButton,
                selectOnDown = AddNewFolderMovieButton.navigation.selectOnDown,
                selectOnLeft = AddNewFolderMovieButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderMovieButton.navigation.selectOnRight,
            };

            // Only the mode changes to Explicit. All existing links of the TV show button are
            // kept.
            AddNewFolderTvShowButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AddNewFolderTvShowButton.navigation.selectOnUp,
                selectOnDown = AddNewFolderTvShowButton.navigation.selectOnDown,
                selectOnLeft = AddNewFolderTvShowButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderTvShowButton.navigation.selectOnRight,
            };

            AddNewFolderCustomButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AddNewFolderCustomButton.navigation.selectOnUp,
                selectOnDown = !displayAddTrailersFolders ? SaveButton : AddNewFolderDemoTrailerButton,
                selectOnLeft = AddNewFolderCustomButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderCustomButton.navigation.selectOnRight,
            };

            if (displayAddTrailersFolders)
            {
                AddNewFolderDemoTrailerButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = AddNewFolderDemoTrailerButton.navigation.selectOnUp,
                    selectOnDown = SaveButton,
                    selectOnLeft = AddNewFolderDemoTrailerButton.navigation.selectOnLeft,
                    selectOnRight = AddNewFolderDemoTrailerButton.navigation.selectOnRight,
                };
            }
            else
            {
                AddNewFolderDemoTrailerButton.gameObject.SetActive(false);
            }

            if (SaveButton != null)
            {
                // Save links up to the last add button. Down wraps to the first folder row, or to
                // the movie add button when there are no rows.
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = displayAddTrailersFolders ? AddNewFolderDemoTrailerButton : AddNewFolderCustomButton,
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight,
                };
            }

            InitFoldersNavigation();
        }

        /// <summary>
        /// Chains the rows in _folders order. Each row's up link goes to the previous row, and the
        /// first row's up link goes to SaveButton when it is active, otherwise null. Each previous
        /// row gets its down and left links and its InitNavigation only once the next row is known.
        /// The last row is finished after the loop with down set to the movie add button. For
        /// example, rows A, B and C give A up to Save and down to B, B up to A and down to C, and C
        /// up to B and down to the movie button.
        /// </summary>
        private void InitFoldersNavigation()
        {
            int idx = 0;

            Button firstAddBtn = (SaveButton != null && SaveButton.IsActive()) ? SaveButton : null;

            foreach (FolderMobileComponent folderComponent in _folders)
            {
                folderComponent.OnUp = (idx == 0) ? firstAddBtn : _folders[idx - 1].GetFirstElement();
                if (idx - 1 >= 0 && _folders[idx - 1] != null)
                {
                    _folders[idx - 1].OnDown = folderComponent.GetFirstElement();
                    _folders[idx - 1].OnLeft = FolderTab;
                    _folders[idx - 1].InitNavigation();
                }

                idx++;
            }

            if (_folders.Any())
            {
                _folders.LastOrDefault().OnLeft = FolderTab;
                _folders.LastOrDefault().OnDown = AddNewFolderMovieButton;
                _folders.LastOrDefault().InitNavigation();
            }
        }

        public override Selectable GetFirstElement()
        {
            // Uses active child rows in hierarchy order, not _folders, and falls back to the movie
            // add button when there are no rows.
            FolderMobileComponent folderFirstElement = GetComponentsInChildren<FolderMobileComponent>().FirstOrDefault();

            if (folderFirstElement != null)
            {
                return folderFirstElement.GetFirstElement();
            }
            else
            {
                return AddNewFolderMovieButton;
            }
        }

        public override Selectable GetLastElement()
        {
            // Returns the first element of the last active row, or the custom add button when
            // there are none. The movie button's up link in InitNavigation compares against this
            // fallback.
            FolderMobileComponent folderLastElement = GetComponentsInChildren<FolderMobileComponent>().LastOrDefault();

            if (folderLastElement != null)
            {
                return folderLastElement.GetFirstElement();
            }
            else
            {
                return AddNewFolderCustomButton;
            }

        }
        #endregion
    }
}

/*
 * Runs a popup that lets the user walk from a root list of devices down through shares and
 * folders, then confirm one folder. PathListKeeper is the navigation stack and
 * _folderSelectorInfoList holds the entries for the current level. RefreshScrollListContent pushes
 * those entries into the scroll list and sets focus. ChooseElement pushes an entry and
 * RefreshListCoroutine rebuilds the level, while OnPreviousPress pops one and rebuilds the parent
 * level, or the root list once the stack is empty. Network discovery runs beside browsing and
 * merges found devices into the root or share list through AddNewDetectedDevices.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Framework;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Helpers.PathHelpers;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedFolderSelectorPopupComponent : MonoBehaviour
    {
        /// <summary>
        /// Entry prefab handed to the scroll list in Start as the template for each row.
        /// </summary>
        [SerializeField]
        private OutlinedFolderSelectorEntryComponent _outlinedFolderSelectorEntryComponent;

        [SerializeField]
        private ScrollListFolderSelector _scrollListFolderSelector;

        /// <summary>
        /// Entries of the level being shown, in display order; an index here is the same index in
        /// the scroll list, which FocusNextElement relies on.
        /// </summary>
        private List<FolderSelectorInfo> _folderSelectorInfoList;

        /// <summary>
        /// Kept so LaunchBrowsingCoroutine can stop a listing or discovery still in progress before
        /// starting a new one.
        /// </summary>
        private StoppableCoroutine _browsingCoroutine;
        private StoppableCoroutine _networkDiscoveryCoroutine;

        /// <summary>
        /// Set by OnPreviousPress to the entry just left, so the parent list refocuses it;
        /// ChooseElement clears it.
        /// </summary>
        private FolderSelectorInfo _nextElementToFocus;

        /// <summary>
        /// Devices found by discovery, kept for the popup's lifetime with one entry per Path, and
        /// re-added whenever the root or share list is rebuilt.
        /// </summary>
        public List<FolderSelectorInfo> ListDevicesInCache { get; set; } = new List<FolderSelectorInfo>();

        /// <summary>
        /// Navigation stack, empty at the root; its first entry tells whether the user is inside
        /// the share section.
        /// </summary>
        public List<FolderSelectorInfo> PathListKeeper { get; private set; }

        public event System.Action OnConfirm;

        private void Start()
        {
            // The cache is cleared before scanning starts, and PathListKeeper must exist before
            // the root list is built because AddNewDetectedDevices reads its Count.
            AbstractBrowsingHelper.Instance.ClearCache();

            PathListKeeper = new List<FolderSelectorInfo>();
            AbstractBrowsingHelper.Instance.StartScanIpAdress();
            _scrollListFolderSelector.Init(_outlinedFolderSelectorEntryComponent.gameObject, this);

            this.LaunchBrowsingCoroutine(this.InitRootListElements());
        }

        /// <summary>
        /// Builds the root list in a fixed order: manual devices, local drives, the share entry,
        /// cached devices, and the add-device entry last, which AddNewDetectedDevices depends on
        /// when it inserts before the final entry.
        /// </summary>
        private IEnumerator InitRootListElements()
        {
            _scrollListFolderSelector.Clear();

            this._folderSelectorInfoList = new List<FolderSelectorInfo>();
            // Returning to the root drops whatever credentials were in use for the device left
            // behind.
            AbstractBrowsingHelper.Instance.ResetCredentials();

            this._folderSelectorInfoList.AddRange(this.GetManualDevices());
            this._folderSelectorInfoList.Add(new FolderSelectorInfo(LocalizationComponent.TranslateText("FolderSelect.LocalDrives"), "", FolderSelectorEntryType.LocalDrives, FolderInfoType.Root));
            this._folderSelectorInfoList.Add(new FolderSelectorInfo(LocalizationComponent.TranslateText("FolderSelect.RvolutionShareDrives"), "", FolderSelectorEntryType.RvolutionShare, FolderInfoType.DVERoot));
            this._folderSelectorInfoList.AddRange(this.ListDevicesInCache);
            this._folderSelectorInfoList.Add(new FolderSelectorInfo(LocalizationComponent.TranslateText("FolderSelect.AddDevice"), "", FolderSelectorEntryType.AddManualDevice));

            // Discovery is started with StartCoroutine rather than LaunchBrowsingCoroutine, so it
            // does not stop the browsing coroutine running this method; its handle still lets
            // later navigation stop it.
            this.StartCoroutine(this.LaunchNetworkDiscoveryCoroutineWithLoading(AbstractBrowsingHelper.Instance.GetDevices(
                result =>
                {
                    this.AddNewDetectedDevices(result);
                })));

            this.RefreshScrollListContent();

            // The whole body runs in the first step, so the root list appears at once and
            // discovered devices are merged in later.
            yield break;
        }

        /// <summary>
        /// Returns one entry per stored credential flagged as manual, sorted by key, with a
        /// UNC-style path; a key "nas" gives the path \\nas. With no credentials the list is empty.
        /// </summary>
        private List<FolderSelectorInfo> GetManualDevices()
        {
            if (Business.RvolutionBusiness.Instance.Configuration.Credentials == null)
            {
                return new List<FolderSelectorInfo>();
            }

            var itemsSource = Business.RvolutionBusiness.Instance.Configuration.Credentials
                .Where(k => k.Value.IsHostNameManual)
                .OrderBy(k => k.Key)
                .Select(k => k.Key);

            var folderSelectorInfoList = new List<FolderSelectorInfo>();

            foreach (var result in itemsSource)
            {
                folderSelectorInfoList.Add(new FolderSelectorInfo(result, @"\\" + result, FolderSelectorEntryType.ManualDevice, FolderInfoType.Device));
            }

            return folderSelectorInfoList;
        }

        /// <summary>
        /// True only one level deep, right after opening the share entry; deeper levels inside that
        /// section do not count.
        /// </summary>
        private bool IsInRvolutionShareSection()
        {
            return PathListKeeper.Count == 1 && PathListKeeper[0].FolderSelectorType == FolderSelectorEntryType.RvolutionShare;
        }

        /// <summary>
        /// Merges discovery results into the visible list, but only at the root or at the top of
        /// the share section. It ignores null input, drops devices whose Path is already listed,
        /// and redraws only if something was inserted.
        /// </summary>
        private void AddNewDetectedDevices(FolderInfo[] detectedDevices)
        {
            if (detectedDevices == null)
            {
                return;
            }

            if (PathListKeeper.Count > 0 && !IsInRvolutionShareSection())
            {
                return;
            }

            detectedDevices = detectedDevices.Where(k => !this._folderSelectorInfoList.Any(y => y.Path == k.Path)).ToArray();

            if (!detectedDevices.Any())
            {
                return;
            }

            // The cache is updated before the DVE filter below, so non-DVE devices found while in
            // the share section still appear later at the root.
            this.ListDevicesInCache.AddRange(detectedDevices.Where(k => !this.ListDevicesInCache.Any(y => y.Path == k.Path)).Select(k => new FolderSelectorInfo(k)));
         
            if (IsInRvolutionShareSection())
            {
                detectedDevices = detectedDevices.Where(k => k.DeviceTypeEnum == DeviceTypeEnum.DVE).ToArray();
            }

            if (!detectedDevices.Any())
            {
                return;
            }

            // At the root, new devices go before the trailing add-device entry: with 6 entries
            // they are inserted at index 5 and add-device moves after them. The share list has no
            // trailing entry, so they are appended at the end.
            var folderSelectorInfoPotentialPosition = _folderSelectorInfoList.Count - 1;

            if (IsInRvolutionShareSection())
            {
                folderSelectorInfoPotentialPosition = _folderSelectorInfoList.Count;
            }

            this._folderSelectorInfoList.InsertRange(folderSelectorInfoPotentialPosition, detectedDevices.Select(k => new FolderSelectorInfo(k)));

            this.RefreshScrollListContent();
        }

        /// <summary>
        /// The scroll list is cleared before the null check, so a missing entry list leaves an
        /// empty scroll list rather than stale rows.
        /// </summary>
        private void RefreshScrollListContent()
        {
            if (_scrollListFolderSelector == null)
            {
                return;
            }

            _scrollListFolderSelector.Clear();

            if (_folderSelectorInfoList == null)
            {
                return;
            }

            _scrollListFolderSelector.Add(_folderSelectorInfoList.ToArray());

            FocusNextElement();
        }

        /// <summary>
        /// Chooses which row gets focus after a redraw. After going back, it looks for the
        /// remembered entry by Path and falls back to index 0. Otherwise it picks the first entry
        /// that is not the confirm button, so [Confirm, A, B] focuses A at index 1; a list holding
        /// only the confirm entry focuses index 0.
        /// </summary>
        private void FocusNextElement()
        {
            if (!_folderSelectorInfoList.Any())
            {
                return;
            }

            if (_nextElementToFocus != null)
            {
                var foundFocusableElement = _folderSelectorInfoList.FirstOrDefault(k => k.Path == _nextElementToFocus.Path);

                if (foundFocusableElement == null)
                {
                    _scrollListFolderSelector.SelectElementAtIndex(0, true, false);
                }
                else
                {
                    _scrollListFolderSelector.SelectElementAtIndex(_folderSelectorInfoList.IndexOf(foundFocusableElement), true, false);
                }
            }
            else
            {
                var foundFocusableElement = _folderSelectorInfoList.FirstOrDefault(k => k.FolderSelectorType != FolderSelectorEntryType.ConfirmFolderToAdd);
                
                if (foundFocusableElement == null)
                {
                    _scrollListFolderSelector.SelectElementAtIndex(0, true, false);
                }
                else
                {
                    _scrollListFolderSelector.SelectElementAtIndex(_folderSelectorInfoList.IndexOf(foundFocusableElement), true, false);
                }
            }
        }

        public void OnCancel()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Focus is reset so the new level starts on its first real entry, and the rows are cleared
        /// at once so the old level is not shown while loading.
        /// </summary>
        public void ChooseElement(FolderSelectorInfo folderSelectInfo)
        {
            this.PathListKeeper.Add(folderSelectInfo);

            this._nextElementToFocus = null;
            _scrollListFolderSelector.Clear();

            this.LaunchBrowsingCoroutine(this.RefreshListCoroutine());
        }

        /// <summary>
        /// Subscribers are notified while the component and its PathListKeeper still exist.
        /// </summary>
        public void ConfirmFolderToAdd()
        {
            this.OnConfirm?.Invoke();
            Destroy(gameObject);
        }

        public void ShowAddManualDevicePopup()
        {
            this.StartCoroutine(ShowAddManualDevicePopupCoroutine());
        }

        /// <summary>
        /// The popup is created asynchronously, so the confirm handler can only be attached after
        /// the instantiation callback has set the component.
        /// </summary>
        private IEnumerator ShowAddManualDevicePopupCoroutine()
        {
            OutlinedAddManualDevicePopupComponent addManualDevicePopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedAddManualDevicePopupComponent>("ContextualViews/FoldersManager/OutlinedAddManualDevicePopup",
              result => addManualDevicePopupComponent = result);

            addManualDevicePopupComponent.OnConfirm += () => AddManualDevice(addManualDevicePopupComponent);
        }

        /// <summary>
        /// Stores the credential and appends an entry, then rebuilds the root, which replaces
        /// _folderSelectorInfoList with a list built from stored manual credentials.
        /// </summary>
        public void AddManualDevice(OutlinedAddManualDevicePopupComponent component)
        {
            AbstractBrowsingHelper.Instance.AddOrUpdateManualCredential(component.DeviceIdentifierResult);

            string hostName = component.DeviceIdentifierResult;

            FolderSelectorInfo folderSelectorInfoToAdd = new FolderSelectorInfo(hostName, @"\\" + hostName, FolderSelectorEntryType.ManualDevice, FolderInfoType.Device);
            _folderSelectorInfoList.Add(folderSelectorInfoToAdd);
       
            this.LaunchBrowsingCoroutine(this.InitRootListElements());
        }

        /// <summary>
        /// Removes the stored credential by the entry's name and the entry itself, then redraws
        /// without rebuilding the root.
        /// </summary>
        public void DeleteManualDevice(OutlinedFolderSelectorEntryComponent entryComponent)
        {
            AbstractBrowsingHelper.Instance.DeleteManualCredential(entryComponent.Model.Name);
            _folderSelectorInfoList.Remove(entryComponent.Model);
            this.RefreshScrollListContent();
        }
        
        /// <summary>
        /// Both tracked coroutines are stopped first, so a previous listing or a discovery callback
        /// cannot write into _folderSelectorInfoList after the new level has started building.
        /// </summary>
        private void LaunchBrowsingCoroutine(IEnumerator coroutine)
        {
            if (_browsingCoroutine != null)
            {
                _browsingCoroutine.Stop();
                _browsingCoroutine = null;
            }

            if (_networkDiscoveryCoroutine != null)
            {
                _networkDiscoveryCoroutine.Stop();
                _networkDiscoveryCoroutine = null;
            }

            this.StartCoroutine(this.LaunchBrowsingCoroutineWithLoading(coroutine));
        }

        /// <summary>
        /// The loading indicator stays up for as long as the wrapped coroutine is awaited and is
        /// disposed when the using block exits.
        /// </summary>
        private IEnumerator LaunchBrowsingCoroutineWithLoading(IEnumerator coroutine)
        {
            using (new LoadingItem())
            {
                this._browsingCoroutine = this.StartStoppableCoroutine(coroutine);
                yield return this._browsingCoroutine.WaitFor();
            }
        }

        private IEnumerator LaunchNetworkDiscoveryCoroutineWithLoading(IEnumerator coroutine)
        {
            using (new LoadingItem())
            {
                this._networkDiscoveryCoroutine = this.StartStoppableCoroutine(coroutine);
                yield return this._networkDiscoveryCoroutine.WaitFor();
            }
        }

        /// <summary>
        /// Builds the level for the last entry on the stack. The top of the share section gets the
        /// share listing, and every other level gets a credential check followed by a folder
        /// listing. The finally block redraws even when a step is cut short. When the listing
        /// returns nothing, the previous level's entries are still in _folderSelectorInfoList and
        /// get redrawn.
        /// </summary>
        private IEnumerator RefreshListCoroutine()
        {
            try
            {
                var lastFolderSelectorInfo = PathListKeeper.LastOrDefault();
                var currentFolderInfo = lastFolderSelectorInfo.FolderInfo;

                if (currentFolderInfo != null && currentFolderInfo.FolderInfoType == FolderInfoType.DVERoot)
                {
                    yield return this.UpdateSharesListContentCoroutine();
                }
                else
                {
                    // The listing still runs after a failed check, because the check only opens
                    // the credentials popup and ends.
                    yield return this.CheckCredentialsValidityCoroutine(currentFolderInfo);
                    yield return this.UpdateListContent(currentFolderInfo);
                }
            }
            finally
            {
                this.RefreshScrollListContent();
            }          
        }

        /// <summary>
        /// On vérifie si les credentials sont bon il s'agit d'un péripherique windows ou d'un shared folder
        /// </summary>
        /// <param name="folderInfo">Folder des infos contextuelles <see cref="FolderInfo"/>.</param>
        /// <returns>L'itérateur de coroutine.</returns>
        private IEnumerator CheckCredentialsValidityCoroutine(FolderInfo folderInfo)
        {
            // Only devices and shared folders need credentials; other folder types go straight to
            // listing.
            if (folderInfo.FolderInfoType != FolderInfoType.SharedFolder && folderInfo.FolderInfoType != FolderInfoType.Device)
            {
                yield break;
            }

            var isCredentialsValid = false;

            if (folderInfo.FolderInfoType == FolderInfoType.Device)
            {
                // A device is tested directly, while a shared folder counts as valid only if
                // mounting along the whole navigation path reports Mounted.
                yield return AbstractBrowsingHelper.Instance.TestCredentials(folderInfo, r => isCredentialsValid = r);
            }
            else
            {
                var mountResult = MountErrorCode.Failed;
                yield return AbstractBrowsingHelper.Instance.CheckIfCredentialAreValidForThisSharedFolder(
                    this.PathListKeeper.Select(k => k.FolderInfo)
                    .ToList(), r => mountResult = r);

                isCredentialsValid = mountResult == MountErrorCode.Mounted;
            }

            // The popup is opened in its own coroutine, and confirming it restarts the listing for
            // this same level.
            if (!isCredentialsValid)
            {
                this.AskCredentials();
                yield break;
            }

            // Credentials used inside the share section are not saved.
            if (this.PathListKeeper.FirstOrDefault().FolderSelectorType == FolderSelectorEntryType.RvolutionShare)
            {
                yield break;
            }

            this.SaveCredentials(folderInfo);
        }

        /// <summary>
        /// On sauvegarde les credentials.
        /// </summary>
        /// <param name="folderInfo">Folder des infos contextuelles <see cref="FolderInfo"/>.</param>
        private void SaveCredentials(FolderInfo folderInfo)
        {
            // A shared folder saves credentials under its own path and also under the nearest
            // device above it: for the path [Device "nas", SharedFolder "media"], both media's
            // Path and "nas" are saved. A device saves only under its name.
            if (folderInfo.FolderInfoType != FolderInfoType.SharedFolder && folderInfo.FolderInfoType != FolderInfoType.Device)
            {
                return;
            }

            string hostName = folderInfo.Name;
            
            if (folderInfo.FolderInfoType == FolderInfoType.SharedFolder)
            {
                AbstractBrowsingHelper.Instance.SaveCredentials(folderInfo.Path);
                hostName = this.PathListKeeper.LastOrDefault(k => k.FolderInfo.FolderInfoType == FolderInfoType.Device).Name;
            }

            AbstractBrowsingHelper.Instance.SaveCredentials(hostName);
        }

        /// <summary>
        /// Lists the current folder using the full navigation path and sorts the result in natural
        /// order. A folder or shared folder gets a confirm entry first, so opening "Movies" gives
        /// [Add … Movies, subfolders…]. A null result leaves the list untouched.
        /// </summary>
        private IEnumerator UpdateListContent(FolderInfo currentFolderInfo)
        {
            FoldersResult resultFolder = null;
            var pathList = this.PathListKeeper.Select(k => k.FolderInfo).ToList();

            yield return AbstractBrowsingHelper.Instance.GetFolders(pathList,
                result =>
                {
                    resultFolder = result;
                });

            if (resultFolder == null || resultFolder.Folders == null)
            {
                yield break;
            }

            var lastElementInPath = pathList.LastOrDefault();

            // The filter applies only when the last element of the path is a DVE device.
            if (lastElementInPath != null && lastElementInPath.DeviceTypeEnum == DeviceTypeEnum.DVE)
            {
                resultFolder.Folders = resultFolder.Folders.Where(k => !k.Name.StartsWith("builtin_memory")).ToArray(); //Sur les appareils Rvolution, les dossiers commencants par builtin_memory ne seront pas accessibles dans l'explorateur windows.
            }

            resultFolder.Folders = NaturalComparer.Sort(resultFolder.Folders);

            // The list is replaced only after a successful fetch, which is why a failed fetch
            // keeps the previous entries.
            _folderSelectorInfoList = new List<FolderSelectorInfo>();

            if (IsConfirmButtonVisible(currentFolderInfo))
            {
                var content = $"{LocalizationComponent.TranslateText("FolderSelect.AddSettingsFolder")} {currentFolderInfo.Name}";
                this._folderSelectorInfoList.Add(new FolderSelectorInfo(content, currentFolderInfo.Path, FolderSelectorEntryType.ConfirmFolderToAdd));
            }

            _folderSelectorInfoList.AddRange(resultFolder.Folders.Select(k => new FolderSelectorInfo(k)));
        }

        /// <summary>
        /// Détermine si le bouton de confirmation sera visible dans le sélecteur de dossier.
        /// </summary>
        /// <param name="folderInfo">Folder des infos contextuelles <see cref="FolderInfo"/>.</param>
        /// <returns>Un booléen. Vrai si le bouton de Confirmation sera visible.</returns>
        private bool IsConfirmButtonVisible(FolderInfo folderInfo)
        {
            switch (folderInfo.FolderInfoType)
            {
                case FolderInfoType.Folder:
                case FolderInfoType.SharedFolder:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lists the shares, then appends cached DVE devices not already present by Path and draws
        /// the result. It then runs another discovery pass, whose results AddNewDetectedDevices
        /// appends because the user is at the top of the share section. RefreshListCoroutine's
        /// finally block redraws once more afterwards.
        /// </summary>
        private IEnumerator UpdateSharesListContentCoroutine()
        {
            FoldersResult resultFolder = null;

            yield return AbstractBrowsingHelper.Instance.GetFolders(this.PathListKeeper.Select(k => k.FolderInfo).ToList(),
                result =>
                {
                    resultFolder = result;
                });

            if (resultFolder == null || resultFolder.Folders == null)
            {
                yield break;
            }

            resultFolder.Folders = NaturalComparer.Sort(resultFolder.Folders);

            _folderSelectorInfoList = new List<FolderSelectorInfo>();
            this._folderSelectorInfoList.AddRange(resultFolder.Folders.Select(k => new FolderSelectorInfo(k)));
            this._folderSelectorInfoList.InsertRange(this._folderSelectorInfoList.Count, this.ListDevicesInCache.Where(k => !this._folderSelectorInfoList.Any(y => y.Path == k.Path) && k.FolderInfo.DeviceTypeEnum == DeviceTypeEnum.DVE));

            this.RefreshScrollListContent();

            yield return AbstractBrowsingHelper.Instance.GetDevices(result =>
            {
                this.AddNewDetectedDevices(result);
            });
        }

        #region AskCredentials

        private void AskCredentials()
        {
            this.StartCoroutine(ShowAskCredentialsWindow());
        }

        /// <summary>
        /// If no credentials have been set yet, old error messages are cleared before all current
        /// ones are shown. The popup is prefilled with the current user and stored encrypted
        /// password, and nothing happens if it fails to load.
        /// </summary>
        private IEnumerator ShowAskCredentialsWindow()
        {
            if (!AbstractBrowsingHelper.Instance.IsSet)
            {
                BrowsingErrorMessage.ClearErrorMessages();
            }

            BrowsingErrorMessage.DisplayAllErrorMessages();

            OutlinedAskFolderCredentialsPopupComponent popupCredential = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedAskFolderCredentialsPopupComponent>("ContextualViews/FoldersManager/OutlinedAskFolderCredentialsPopup",
                  result => popupCredential = result);

            if (popupCredential == null)
            {
                yield break;
            }

            popupCredential.InitTextField(AbstractBrowsingHelper.Instance.User, AbstractBrowsingHelper.Instance.CryptedPassword);
            // Confirming marks credentials as set, stores the user and the encrypted password, and
            // retries the same level, because PathListKeeper was not changed.
            popupCredential.OnConfirm += () =>
                    {
                        AbstractBrowsingHelper.Instance.IsSet = true;
                        BrowsingErrorMessage.ClearErrorMessages();

                        AbstractBrowsingHelper.Instance.User = popupCredential.UserResult;
                        AbstractBrowsingHelper.Instance.CryptedPassword = CryptoHelper.Encrypt(popupCredential.PasswordResult, "ENCRYPTION_KEY_PLACEHOLDER");
                        this.LaunchBrowsingCoroutine(this.RefreshListCoroutine());
                    };

            // Cancelling backs out of the level that needed credentials.
            popupCredential.OnCancel += () =>
            {
                this.OnPreviousPress();
            };
        }
        #endregion
        
        /// <summary>
        /// Pops one level and rebuilds the parent, remembering the popped entry for focus. For
        /// [Device nas, SharedFolder media], media is popped, nas is listed again and media gets
        /// focus. Leaving a device resets credentials and leaving a shared folder clears
        /// ContextualPath. Popping the last entry rebuilds the root, and pressing back at the root
        /// closes the popup.
        /// </summary>
        public void OnPreviousPress()
        {
            var folderInfoPath = PathListKeeper.LastOrDefault()?.FolderInfo;

            if (folderInfoPath == null) // Cas ou il n'y a plus d'élément dans la liste, on en sort (remote il peut y avoir un risque de crash en cas du sortie prématurée du composant)
            {
                Destroy(gameObject);
                return;
            }

            if (folderInfoPath.FolderInfoType == FolderInfoType.Device)
            {
                AbstractBrowsingHelper.Instance.ResetCredentials();
            }
            else if (folderInfoPath.FolderInfoType == FolderInfoType.SharedFolder)
            {
                AbstractBrowsingHelper.Instance.ContextualPath = null;
            }

            this._nextElementToFocus = this.PathListKeeper.LastOrDefault();
            this.PathListKeeper.Remove(this.PathListKeeper.LastOrDefault());

            if (PathListKeeper.Any())
            {
                this.LaunchBrowsingCoroutine(this.RefreshListCoroutine());
            }
            else
            {
                this.LaunchBrowsingCoroutine(this.InitRootListElements());
            }
        }
    }
}

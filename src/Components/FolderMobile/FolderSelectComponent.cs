/*
 * Drives a folder picker that lists browsable devices first and then the contents of one folder at
 * a time. _pathList is the navigation stack. When it is empty, InitDeviceList shows local devices,
 * manually added hosts from the stored credentials and the parent's device cache. Otherwise
 * RefreshList lists the children of its last entry, after checking credentials for device and
 * Linux share entries. OnChoiceElemenCoroutine pushes an entry and OnPreviousPress pops one, and
 * both lead to a rebuild that clears the container, re-links up/down navigation through
 * SetNavigation and focuses the first row. Confirming stores either a Folder built from the whole
 * stack or a file path, raises OnConfirm and destroys the popup.
 */
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Business;
using System.IO;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Settings;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.FolderMobile
{
    /// <summary>
    /// The public fields are set in the Unity inspector. The private fields track the current rows
    /// so that devices found late can be inserted into an existing list.
    /// </summary>
    public class FolderSelectComponent : MonoBehaviour
    {
        /// <summary>
        /// Destroyed on confirmation, on going back from the device list, and in OnDestroy, so the
        /// picker never outlives its popup.
        /// </summary>
        public GameObject ParentPopup;
        /// <summary>
        /// Template cloned for every row: devices, the add-device button, the confirm row and each
        /// listed folder.
        /// </summary>
        public GameObject DirectoryValuePrefab;
        public GameObject FileValuePrefab;
        /// <summary>
        /// Parent of every row. Its children are destroyed at the start of each rebuild so that
        /// sibling indices count only the new rows.
        /// </summary>
        public GameObject FolderPartContainer;
        public GameObject Loading;
        /// <summary>
        /// Its text is picked in RefreshList according to the current folder type, and it is shown
        /// only when the listing produced no row at all.
        /// </summary>
        public Text IsEmptyMessage;
        /// <summary>
        /// Shown by InstanciateListDevices when no device is known and the scan result has no
        /// entries.
        /// </summary>
        public Text NoDeviceDisclaimer;
        public Text CurrentPath;
        /// <summary>
        /// Raised after Folder or Path has been assigned; whichever the confirm path did not set is
        /// assigned null.
        /// </summary>
        public UnityEvent OnConfirm;
        /// <summary>
        /// Owns ListDevicesCache, which keeps device entries between rebuilds of the device list.
        /// </summary>
        public FolderViewMobileComponent ParentSetting;
        public GameObject Separator;
        public string[] Extentions;
        public bool AllowFiles;


        /// <summary>
        /// Assigned by OnConfirmPressCoroutine from the whole navigation stack and set to null by
        /// OnConfirmFilePress.
        /// </summary>
        public Folder Folder
        {
            get;
            private set;
        }

        /// <summary>
        /// Assigned only by OnConfirmFilePress and set to null when a folder is confirmed.
        /// </summary>
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// Derived from the navigation stack in OnConfirmPressCoroutine just before OnConfirm is
        /// raised.
        /// </summary>
        public FolderShareType FolderShareType { get; set; }
        /// <summary>
        /// Stack from the root device down to the folder being shown. RefreshList lists its last
        /// entry, while GetFolders and GetFolderFromCurrentPath receive the entire list.
        /// </summary>
        private List<FolderInfo> _pathList;
        /// <summary>
        /// Row focused by InitNavigation. SetNavigation fills it only while it is null, so it must
        /// be reset before every rebuild or focus would stay on a destroyed row.
        /// </summary>
        private Selectable _currFirstElement;
        /// <summary>
        /// Bottom row of the list. In the device list this is the add-device button, and late
        /// devices are linked above it.
        /// </summary>
        private DirectoryValueComponent _lastElement;
        /// <summary>
        /// Sibling index where the next late device goes, which is the button's current position.
        /// Example: three devices plus the button give index 3; inserting at 3 moves the button to
        /// 4 and the counter becomes 4.
        /// </summary>
        private int _indexLastFolder;

        /// <summary>
        /// Stock all the folder in real time
        /// </summary>
        List<FolderInfo> _folders;
        /// <summary>
        /// Shared by the navigation, folder fetch and confirm coroutines. Each of them stops the
        /// previous one before starting.
        /// </summary>
        Coroutine _currCoroutine;
        /// <summary>
        /// Handle to the running list rebuild. It is stopped before another rebuild starts so that
        /// two rebuilds never fill the container at once.
        /// </summary>
        Coroutine _currRefreshCoroutine;
        /// <summary>
        /// Translated labels cached statically on first read and shared by every instance, so they
        /// keep the language that was active at that first read.
        /// </summary>
        private static string _localDrives;
        private static string _rvolutionShareDrives;

        #region C/C++
        /// <summary>
        /// Creates the stack before any handler can touch it, hides both messages, starts the
        /// helper's address scan and then builds the device list.
        /// </summary>
        void Start()
        {
            _pathList = new List<FolderInfo>();
            IsEmptyMessage.gameObject.SetActive(false);
            NoDeviceDisclaimer.gameObject.SetActive(false);
            AbstractBrowsingHelper.Instance.StartScanIpAdress();

            _currRefreshCoroutine = StartCoroutine(InitDeviceList());
        }

        #endregion
        #region Event
        /// <summary>
        /// Event when clicking on a folder, refresh tool
        /// </summary>
        public void OnChoiceElementCoroutine()
        {
            // An empty stack means the picker is back at the root, so the device list is rebuilt.
            // Otherwise the top folder is listed again.
            if (!_pathList.Any())
            {
                if (_currRefreshCoroutine != null)
                    StopCoroutine(_currRefreshCoroutine);
                _currRefreshCoroutine = StartCoroutine(InitDeviceList());

            }
            else
            {
                if (_currRefreshCoroutine != null)
                    StopCoroutine(_currRefreshCoroutine);
                _currRefreshCoroutine = StartCoroutine(RefreshList());
            }
        }

        /// <summary>
        /// Public wrapper, used as the coroutine started from Start and OnChoiceElementCoroutine.
        /// </summary>
        public IEnumerator InitDeviceList()
        {
            yield return InitDeviceListCoroutine();
        }
        /// <summary>
        /// The order of steps matters. State is reset and the container cleared before awaiting
        /// local devices. EndNavigationSetting must run before InstanciateFolderInCacheIfExist,
        /// because cached devices are inserted using _lastElement and _indexLastFolder.
        /// </summary>
        private IEnumerator InitDeviceListCoroutine()
        {
            InitializeClassVar();
            // At the root no device is selected, so the helper's current credentials are cleared.
            AbstractBrowsingHelper.Instance.ResetCredentials();
            InitFolderSelectPopUp();

            CurrentPath.text = "";
            FoldersResult foldersResult = null;

            // The callback stores the helper's result; foldersResult holds whatever was passed
            // once the yield completes.
            yield return AbstractBrowsingHelper.Instance.GetLocalDevices(result => foldersResult = result);

            DirectoryValueComponent prevFolder = InstanciateManualAndLocalDevice(foldersResult);

            // The button is linked below the last device row, or becomes the first row when there
            // are no devices.
            DirectoryValueComponent lastFolder = InstanciateAddManualDeviceButton(prevFolder);// add manual device button

            EndNavigationSetting(lastFolder);

            // Passed by ref so that prevFolder follows each inserted cached row and the chain
            // continues from it.
            InstanciateFolderInCacheIfExist(ref prevFolder);


            if (_currRefreshCoroutine != null)
                StopCoroutine(_currRefreshCoroutine);
            InitNavigation();
        }

        /// <summary>
        /// Resets everything the device-list build depends on. The new _folders list makes the name
        /// de-duplication start from nothing.
        /// </summary>
        private void InitializeClassVar()
        {
            _currFirstElement = null;
            _lastElement = null;
            _indexLastFolder = 0;
            _folders = new List<FolderInfo>();
        }

        private void InitFolderSelectPopUp()
        {
            // Unity destroys these objects at the end of the frame, not immediately.
            foreach (Transform trans in FolderPartContainer.transform)
            {
                Destroy(trans.gameObject);
            }

            Loading.SetActive(true);
            IsEmptyMessage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every local device not already present by name is inserted at index 0, which reverses
        /// the order: A, B becomes [B, A]. Manual hosts are then put in front. One row is built per
        /// entry, chained through prevFolder. Returns the last row, or null when there are no
        /// devices.
        /// </summary>
        private DirectoryValueComponent InstanciateManualAndLocalDevice(FoldersResult foldersResult)
        {
            foreach (FolderInfo folder in foldersResult.Folders)
            {
                if (_folders.All(folder1 => folder1.Name != folder.Name))
                    _folders.Insert(0, folder);
            }


            // Manual hosts come only from stored credentials, so without a credentials map none
            // are added.
            if (RvolutionBusiness.Instance.Configuration.Credentials != null)
                InstantiateManualDevice();

            DirectoryValueComponent prevFolder = null;
            //add all devices to the panel
            foreach (FolderInfo f in _folders)
            {
                InstanciateDevices(ref prevFolder, f, null);
            }

            return prevFolder;
        }

        private void InstantiateManualDevice()
        {
            // Keeps manual host names that are not yet listed and sorts them descending. Inserting
            // each at index 0 then leaves them ascending: "nas2" then "nas1" gives [nas1, nas2].
            string[] devicesManual = RvolutionBusiness.Instance.Configuration.Credentials
                                        .Where(k => k.Value.IsHostNameManual && _folders.All(f => f.Name != k.Key))
                                        .OrderByDescending(k => k.Key)
                                        .Select(k => k.Key)
                                        .ToArray();

            foreach (string device in devicesManual)
            {
                // Each host gets a FolderInfo of type Device whose path is the host name prefixed
                // with two backslashes.
                if (this._folders.All(folder => folder.Name != device))
                {
                    //would create folderInfo for each device manual
                    this._folders.Insert(0, FolderInfo.Create(device, @"\\" + device, FolderInfoType.Device, BrowseStorageMethod.SharedFolder));
                }
            }
        }


        /// <summary>
        /// Builds the add-device row after the devices and marks it with the AddManualDevice
        /// element type. The new row is returned because it becomes the bottom of the list.
        /// </summary>
        private DirectoryValueComponent InstanciateAddManualDeviceButton(DirectoryValueComponent prevFolder)
        {
            GameObject button = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);// add manual device button
            button.name += ".AddDevice";
            DirectoryValueComponent AddDeviceComponent = button.GetComponentInChildren<DirectoryValueComponent>();
            AddDeviceComponent.Parent = this;
            AddDeviceComponent.Text.text = LocalizationComponent.TranslateText("FolderSelect.AddDevice");
            AddDeviceComponent.ElementType = FolderSelectElementType.AddManualDevice;
            SetNavigation(AddDeviceComponent, prevFolder, null); // navigation tool
            prevFolder = AddDeviceComponent;
            return prevFolder;
        }
        /// <summary>
        /// Clears the button's down link and records its sibling index, so later device rows are
        /// inserted directly above it.
        /// </summary>
        private void EndNavigationSetting(DirectoryValueComponent lastFolder)
        {
            if (lastFolder != null)
            {
                _lastElement = lastFolder;
                
                lastFolder.OnDown = null;
                lastFolder.InitNavigation();
                _indexLastFolder = lastFolder.transform.GetSiblingIndex();
            }
        }

        /// <summary>
        /// Cached devices are matched with Contains, which relies on FolderInfo equality rather
        /// than on the name comparison used elsewhere. The loading indicator is hidden even when
        /// there is no cache.
        /// </summary>
        private void InstanciateFolderInCacheIfExist(ref DirectoryValueComponent prevFolder)
        {
            //show cache if exist
            if (ParentSetting.ListDevicesCache != null)
            {
                foreach (FolderInfo t in ParentSetting.ListDevicesCache.Folders)
                {
                    if (!_folders.Contains(t))
                    {
                        _folders.Add(t);
                        prevFolder = InstanciateDeviceBeforeLast(prevFolder, t);
                    }
                }
            }

            Loading.SetActive(false);
        }


        /// <summary>
        /// Instanciate the devices not listed yet before the last element
        /// and add them to the devices cache
        /// </summary>
        /// <param name="foldersResult">Result of the call to get all the unknow device</param>
        /// <param name="prevFolder">Previous DirectoryValueComponent</param>
        /// <returns>Last instanciated DirectoryValueComponent</returns>
        private DirectoryValueComponent InstanciateListDevices(FoldersResult foldersResult, DirectoryValueComponent prevFolder)
        {
            if (_folders.Count == 0)
            {
                // Example: _folders is empty and the scan returns zero folders, so the disclaimer
                // is shown and prevFolder is returned unchanged.
                if (foldersResult == null || (foldersResult != null && foldersResult.Folders.Count() == 0))
                {
                    Loading.SetActive(false);
                    NoDeviceDisclaimer.gameObject.SetActive(true);
                    return prevFolder;
                }
            }
            // A null or unsuccessful result ends quietly with no new rows.
            if (foldersResult == null || foldersResult.ErrorCode != ErrorCode.Success)
            {
                Loading.SetActive(false);
                return prevFolder;
            }
            List<FolderInfo> listToInstanciate = new List<FolderInfo>();
            AddFolderNotInstanciate(foldersResult, listToInstanciate);

            foreach (FolderInfo folder in listToInstanciate)
            {
                prevFolder = InstanciateDeviceBeforeLast(prevFolder, folder);
            }

            if (ParentSetting.ListDevicesCache != null)
            {
                // Folders is an array, so it is copied into a list, appended to, and written back.
                List<FolderInfo> folders = ParentSetting.ListDevicesCache.Folders.ToList();
                folders.AddRange(listToInstanciate);
                ParentSetting.ListDevicesCache.Folders = folders.ToArray();
            }
            else
            {
                // The result object itself becomes the cache, with its Folders narrowed to the
                // entries just instantiated.
                ParentSetting.ListDevicesCache = foldersResult;
                ParentSetting.ListDevicesCache.Folders = listToInstanciate.ToArray();
            }

            Loading.SetActive(false);
            return prevFolder;
        }

        /// <summary>
        /// Put all the folder not instanciate yet and returns it in a list
        /// </summary>
        /// <param name="foldersResult"></param>
        /// <param name="listToInstanciate"></param>
        private void AddFolderNotInstanciate(FoldersResult foldersResult, List<FolderInfo> listToInstanciate)
        {
            // De-duplicates by Path and records each new entry in both lists, so a repeated scan
            // does not add rows twice.
            foreach (var folder in foldersResult.Folders)
            {
                if (!_folders.Any(i => i.Path == folder.Path))
                {
                    listToInstanciate.Add(folder);
                    _folders.Add(folder);
                }
            }
        }

        /// <summary>
        /// Instanciate the device using "InstantiateDevices"
        /// token the result and put it before "_lastElement"
        /// </summary>
        /// <param name="prevFolder">The previous DirectoryValueComponent</param>
        /// <param name="folder">The device info </param>
        /// <returns></returns>
        private DirectoryValueComponent InstanciateDeviceBeforeLast(DirectoryValueComponent prevFolder, FolderInfo folder)
        {
            // The new row is created with _lastElement as its next row so the button's up link
            // points to it. It is then moved to _indexLastFolder, pushing the button down one
            // place.
            InstanciateDevices(ref prevFolder, folder, _lastElement)
                .transform.SetSiblingIndex(_indexLastFolder);
            ++_indexLastFolder;
            return prevFolder;
        }

        /// <summary>
        /// create a new DirectoryValueComponent component
        /// setting the button via "DirectoryValueComponent.SetTextFromPath"
        /// and connect the navigation with the previous and next component
        /// </summary>
        /// <param name="prevFolder"></param>
        /// <param name="folder"></param>
        /// <param name="nextFolder"></param>
        /// <returns></returns>
        private GameObject InstanciateDevices(ref DirectoryValueComponent prevFolder, FolderInfo folder, DirectoryValueComponent nextFolder)
        {
            // Creates one device row. Delete is enabled only for hosts whose stored credential is
            // marked manual. The ref parameter advances to the new component so callers keep the
            // chain, and the GameObject is returned so it can be repositioned.
            GameObject resultDevice = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);
            resultDevice.name = folder.ToString();

            DirectoryValueComponent lastComponent = resultDevice.GetComponentInChildren<DirectoryValueComponent>();
            Credential cred = RvolutionBusiness.Instance.Configuration.GetCredential(folder.Name);
            lastComponent.deletable = cred != null && cred.IsHostNameManual;

            lastComponent.Parent = this;
            lastComponent.SetTextFromPath(folder);
            SetNavigation(lastComponent, prevFolder, nextFolder);
            prevFolder = lastComponent;

            return resultDevice;
        }

        /// <summary>
        /// Entry point used when a row is chosen. It replaces any pending choice coroutine with one
        /// that pushes the entry and relists.
        /// </summary>
        public void OnChoiceElemenCoroutine(FolderInfo path)
        {
            if (_currCoroutine != null)
                StopCoroutine(_currCoroutine);
            _currCoroutine = StartCoroutine(OnChoiceElement(path));
        }

        IEnumerator OnChoiceElement(FolderInfo pathKeeper)
        {
            // The entry is pushed immediately, so the refresh below lists it as the top of the
            // stack.
            _pathList.Add(pathKeeper);
            if (_currRefreshCoroutine != null)
                StopCoroutine(_currRefreshCoroutine);
            // Waits one frame before the rebuild starts.
            yield return null;
            // Storing and yielding the handle makes this coroutine end when the rebuild ends, and
            // lets later calls stop that rebuild.
            yield return _currRefreshCoroutine = StartCoroutine(RefreshList());
        }

        /// <summary>
        /// Clears the rows and runs credential checks, stopping and asking for credentials on
        /// failure. It sets the breadcrumb, fetches the children of the top entry with the whole
        /// stack, and sorts them. It adds a confirm row for selectable folder types, links
        /// navigation, and chooses the empty-folder message.
        /// </summary>
        IEnumerator RefreshList()
        {
            var path = _pathList.LastOrDefault();
            // An empty stack has nothing to list.
            if (path == null)
                yield break;

            this._currFirstElement = null;
            this._lastElement = null;
            IsEmptyMessage.gameObject.SetActive(false);
            NoDeviceDisclaimer.gameObject.SetActive(false);

            Loading.SetActive(true);
            foreach (Transform trans in FolderPartContainer.transform)
            {
                Destroy(trans.gameObject);
            }

            // The root entry decides whether the whole path is a Rvolution share. The list cannot be
            // empty here because path came from it.
            bool isRvolutionShare = _pathList.FirstOrDefault().FolderInfoType == FolderInfoType.RvolutionShare;

            // Opening a device tests its credentials first. Credentials that pass are saved under
            // the device name.
            if (path.FolderInfoType == FolderInfoType.Device)
            {
                var valid = false;
                yield return AbstractBrowsingHelper.Instance.TestCredentials(path, r => valid = r);

                // Under a Rvolution share root, a failed credential test neither opens the
                // credentials popup nor stops the listing. Credentials are only checked and saved
                // for ordinary devices.
                if (!isRvolutionShare)
                {
                    if (!valid)
                    {
                        AskCredentials();
                        yield break;
                    }
                    else
                        AbstractBrowsingHelper.Instance.SaveCredentials(path.Name);
                }
            }
            
            // For a Linux share, the whole stack is checked for a successful mount. Any result
            // other than Mounted asks for credentials. On success, credentials are saved for the
            // share path and for the deepest device entry in the stack.
            if (path.FolderInfoType == FolderInfoType.LinuxSharedFolder)
            {
                var mountResult = Helpers.PathHelpers.MountErrorCode.Failed;
                yield return AbstractBrowsingHelper.Instance.CheckIfCredentialAreValidForThisSharedFolder(_pathList, result => mountResult = result);

                if (mountResult != Helpers.PathHelpers.MountErrorCode.Mounted)
                {
                    AskCredentials();
                    yield break;
                }
                else
                {
                    AbstractBrowsingHelper.Instance.SaveCredentials(path.Path);

                    var linuxFolder = _pathList.LastOrDefault(k => k.FolderInfoType == FolderInfoType.Device);
                    if (linuxFolder != null)
                        AbstractBrowsingHelper.Instance.SaveCredentials(linuxFolder.Name);
                }
            }

            // For local media and Linux shares, the breadcrumb is the full path with the root's
            // Name replaced by its display string. Example: Name "host" with display "Living room"
            // turns "\\host\movies" into "\\Living room\movies". Replace affects every occurrence.
            if (path.FolderInfoType == FolderInfoType.LocalMediaProvided || path.FolderInfoType == FolderInfoType.LinuxSharedFolder)
            {
                var localDeviceFolder = _pathList.FirstOrDefault(k => k.FolderInfoType == FolderInfoType.LocalDevice);
                var deviceFolder = _pathList.FirstOrDefault(k => k.FolderInfoType == FolderInfoType.Device);
                if (localDeviceFolder != null)
                {
                    CurrentPath.text = path.Path.Replace(localDeviceFolder.Name, localDeviceFolder.ToString());
                }
                else if (deviceFolder != null)
                {
                    CurrentPath.text = path.Path.Replace(deviceFolder.Name, deviceFolder.ToString());
                }
                else
                {
                    CurrentPath.text = path.Path;
                }
            }
            else
            {
                // Other types join the display string of every stack entry with backslashes, so
                // [A, B] shows "A\B".
                CurrentPath.text = string.Join("\\", this._pathList.Select(k => k.ToString()).ToArray());
            }

            FoldersResult res = null;
            if (_currCoroutine != null)
                StopCoroutine(_currCoroutine);
            // Any pending choice or confirm coroutine is stopped, and the fetch runs under the
            // shared handle.
            yield return _currCoroutine = StartCoroutine(AbstractBrowsingHelper.Instance.GetFolders(this._pathList, result => res = result));

            // A null result or null Folders builds no rows and leaves the empty message hidden.
            if (res != null && res.Folders != null)
            {
                res.Folders = NaturalComparer.Sort(res.Folders);

                GameObject textTest = null;
                DirectoryValueComponent curr;
                DirectoryValueComponent prec = null;
                // Only local media and Linux shares get a confirm row. It is built first with no
                // previous row, so it takes focus. The separator is not part of the navigation
                // chain. The label uses the last path segment, so "C:\Movies\Kids" shows "Kids".
                if (IsConfirmButtonVisible(path))
                {
                    textTest = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);
                    curr = textTest.GetComponentInChildren<DirectoryValueComponent>();
                    curr.Parent = this;
                    curr.ElementType = FolderSelectElementType.AddSettingsFolder;
                    curr.Text.text = String.Format("{0} {1}", LocalizationComponent.TranslateText("FolderSelect.AddSettingsFolder"), System.IO.Path.GetFileName(path.Path));
                    SetNavigation(curr, null, null);
                    prec = curr;

                    Instantiate(Separator, FolderPartContainer.transform);
                }

                // Each folder row is linked below the previous one. prec starts at the confirm row
                // when there is one, or null otherwise.
                for (int i = 0; i < res.Folders.Length; i++)
                {
                    textTest = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);
                    curr = textTest.GetComponentInChildren<DirectoryValueComponent>();
                    curr.Parent = this;
                    curr.SetTextFromPath(res.Folders[i]);
                    SetNavigation(curr, prec, null);
                    prec = curr;
                }
                // The last row gets no down, left or right links and is recorded as _lastElement.
                if (prec != null)
                {
                    this._lastElement = prec;
                    prec.OnRight = null;
                    prec.OnLeft = null;
                    prec.OnDown = null;
                    prec.InitNavigation();
                }

                // The message depends on whether the top entry is a share root, a device under a
                // share root, or anything else.
                if (path.FolderInfoType == FolderInfoType.RvolutionShare)
                {
                    this.IsEmptyMessage.text = LocalizationComponent.TranslateText("FolderSelect.ValvatroShareEmpty");
                }
                else if (isRvolutionShare && path.FolderInfoType == FolderInfoType.Device)
                {
                    this.IsEmptyMessage.text = LocalizationComponent.TranslateText("FolderSelect.ValvatroShareDeviceEmpty");
                }
                else
                {
                    this.IsEmptyMessage.text = LocalizationComponent.TranslateText("FolderSelect.EmptyDisclaimer");
                }

                // The confirm row counts as a row, so an empty folder that can be confirmed shows
                // no empty message.
                IsEmptyMessage.gameObject.SetActive(prec == null);
            }
            InitNavigation();
            Loading.SetActive(false);
        }

        #region Credentials
        /// <summary>
        /// Runs separately so RefreshList can end right after calling it.
        /// </summary>
        private void AskCredentials()
        {
            StartCoroutine(ShowAskCredentialsWindow());
        }

        /// <summary>
        /// Clears error messages when the helper is not set, then displays all of them. The popup
        /// is prefilled with the helper's user and encrypted password. Losing focus calls
        /// OnPreviousPress, which pops the entry whose check failed.
        /// </summary>
        private IEnumerator ShowAskCredentialsWindow()
        {     
            if (!AbstractBrowsingHelper.Instance.IsSet)
                BrowsingErrorMessage.ClearErrorMessages();

            BrowsingErrorMessage.DisplayAllErrorMessages();

            OutlinedAskFolderCredentialsPopupComponent popupCredential = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedAskFolderCredentialsPopupComponent>("ContextualViews/FoldersManager/OutlinedAskFolderCredentialsPopup",
                result => popupCredential = result);

            // If no popup was created, no listener is attached.
            if (popupCredential == null)
                yield break;

            popupCredential.InitTextField(AbstractBrowsingHelper.Instance.User, AbstractBrowsingHelper.Instance.CryptedPassword);
            popupCredential.GetComponent<ViewComponent>().OnFocusOut.AddListener(OnPreviousPress);
        }

        /// <summary>
        /// Matches the types that use the path-based breadcrumb in RefreshList.
        /// </summary>
        private bool IsConfirmButtonVisible(FolderInfo path)
        {
            return (path.FolderInfoType == FolderInfoType.LocalMediaProvided || path.FolderInfoType == FolderInfoType.LinuxSharedFolder);
        }
        #endregion
        #region AddDevice
        /// <summary>
        /// Opens the popup for adding a host by hand.
        /// </summary>
        public void OnAddDevicePress()
        {
            StartCoroutine(ShowAddDeviceCoroutine());
        }

        private IEnumerator ShowAddDeviceCoroutine()
        {
            OutlinedAddManualDevicePopupComponent popupCredential = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedAddManualDevicePopupComponent>("ContextualViews/FoldersManager/OutlinedAddManualDevicePopup", result => popupCredential = result);

            if (popupCredential == null)
                throw new Exception();

            InitPopupListener(popupCredential);
        }

        /// <summary>
        /// Confirming stops the pending shared coroutine and detaches focus-out, so confirmation
        /// does not also trigger a back step. Closing the popup without confirming goes back
        /// through OnPreviousPress.
        /// </summary>
        private void InitPopupListener(OutlinedAddManualDevicePopupComponent popupCredential)
        {
            popupCredential.OnConfirm += 
            () =>
            {
                if (_currCoroutine != null)
                    StopCoroutine(_currCoroutine);
                popupCredential.GetComponent<ViewComponent>().OnFocusOut = null;
            };
            popupCredential.GetComponent<ViewComponent>().OnFocusOut.AddListener(OnPreviousPress);
        }
        #endregion
        #endregion
        #region Choice
        /// <summary>
        /// Clears error messages, then replaces any pending shared coroutine with the confirmation.
        /// </summary>
        public void OnConfirmPress()
        {
            BrowsingErrorMessage.ClearErrorMessages();

            if (_currCoroutine != null)
                StopCoroutine(_currCoroutine);
            _currCoroutine = StartCoroutine(OnConfirmPressCoroutine());
        }

        /// <summary>
        /// Share type rule: any Unknown entry in the stack gives LocalStorage. Otherwise, a top
        /// entry browsed as SharedFolder gives SmbShareViaUnity, and everything else gives
        /// SmbShare.
        /// </summary>
        IEnumerator OnConfirmPressCoroutine()
        {
            FolderInfo folderInfo = _pathList.LastOrDefault();
            if (folderInfo == null)
                yield break;

            if (_pathList.Any(k => k.FolderInfoType == FolderInfoType.Unknown))
            {
                FolderShareType = FolderShareType.LocalStorage;
            }
            else if (folderInfo.BrowseStorageMethod == BrowseStorageMethod.SharedFolder)
            {
                FolderShareType = FolderShareType.SmbShareViaUnity;
            }
            else
            {
                FolderShareType = FolderShareType.SmbShare;
            }

            // The folder is built from the whole stack, and Path is set to null so listeners see a
            // folder selection.
            this.Folder = AbstractBrowsingHelper.Instance.GetFolderFromCurrentPath(_pathList);
            this.Path = null;
            if (OnConfirm != null)
                OnConfirm.Invoke();

            Destroy(ParentPopup);
            yield break;
        }

        /// <summary>
        /// File confirmation is the counterpart of OnConfirmPressCoroutine: it sets Path, sets
        /// Folder to null, raises OnConfirm and closes the popup.
        /// </summary>
        public void OnConfirmFilePress(string path)
        {
            this.Folder = null;
            this.Path = path;
            if (OnConfirm != null)
                OnConfirm.Invoke();
            Destroy(ParentPopup);
        }

        /// <summary>
        /// Pops the top entry, clearing the device credentials or the Linux contextual path that
        /// belonged to it. On an empty stack it closes the popup. Either way
        /// OnChoiceElementCoroutine then rebuilds the parent level or the device list, and that
        /// rebuild overwrites the breadcrumb set here.
        /// </summary>
        public void OnPreviousPress()
        {
            FolderInfo folderInfo = this._pathList.LastOrDefault();
            if (folderInfo != null)
            {
                if (folderInfo.FolderInfoType == FolderInfoType.Device)
                {
                    AbstractBrowsingHelper.Instance.ResetCredentials();
                }
                else if (folderInfo.FolderInfoType == FolderInfoType.LinuxSharedFolder)
                {
                    AbstractBrowsingHelper.Instance.ContextualPath = null;
                }

                this._pathList.Remove(folderInfo);
                CurrentPath.text = folderInfo.Path;
            }
            else
            {
                Destroy(ParentPopup);
            }

            OnChoiceElementCoroutine();
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Focus goes to the first row recorded by SetNavigation during the last build; nothing is
        /// selected if that build created no row.
        /// </summary>
        private void InitNavigation()
        {
            if (_currFirstElement != null)
                EventSystem.current.SetSelectedGameObject(_currFirstElement.gameObject);
        }

        /// <summary>
        /// With no previous row, the current row becomes the focus target only if none is set yet.
        /// Otherwise it is linked below the previous row, and when next is given it is also linked
        /// above next; inserting before the add-device button uses this.
        /// </summary>
        private void SetNavigation(DirectoryValueComponent current, DirectoryValueComponent previous, DirectoryValueComponent next)
        {
            if (previous == null)
            {
                if (_currFirstElement == null)
                    _currFirstElement = current.GetComponent<Selectable>();
                current.OnUp = null;
                current.OnLeft = null;
                current.OnRight = null;
            }
            else
            {
                previous.OnDown = current.GetComponent<Selectable>();
                previous.InitNavigation();

                if (next != null)
                {
                    current.OnDown = next.GetComponent<Selectable>();
                    next.OnUp = current.GetComponent<Selectable>();
                    next.InitNavigation();
                }

                current.OnUp = previous.GetComponent<Selectable>();
                current.OnLeft = null;
                current.OnRight = null;
                current.InitNavigation();
            }
        }
        /// <summary>
        /// Variant for file rows, driven by an isFirst flag instead of a null previous. It only
        /// sets up and down links.
        /// </summary>
        private void SetNavigation(FileValueComponent curr, FileValueComponent prec, bool isFirst)
        {
            if (isFirst)
            {
                if (_currFirstElement == null)
                    _currFirstElement = curr.GetComponent<Selectable>();
                curr.OnUp = null;
            }
            else
            {
                prec.OnDown = curr.GetComponent<Selectable>();
                prec.InitNavigation();
                curr.OnUp = prec.GetComponent<Selectable>();
            }
        }
        #endregion
        /// <summary>
        /// Also destroys the popup when this component is destroyed directly.
        /// </summary>
        public void OnDestroy()
        {
            Destroy(ParentPopup);

        }

        /// <summary>
        /// Translated once on first read; later reads return the cached text.
        /// </summary>
        public static string LocalDrives
        {
            get
            {
                if (_localDrives == null)
                {
                    _localDrives = LocalizationComponent.TranslateText("FolderSelect.LocalDrives");
                }

                return _localDrives;
            }
        }

        /// <summary>
        /// Same lazy cache as LocalDrives, for the share-drives label.
        /// </summary>
        public static string RvolutionShareDrives
        {
            get
            {
                if (_rvolutionShareDrives == null)
                {
                    _rvolutionShareDrives = LocalizationComponent.TranslateText("FolderSelect.ValvatroShareDrives");
                }

                return _rvolutionShareDrives;
            }
        }
    }
}

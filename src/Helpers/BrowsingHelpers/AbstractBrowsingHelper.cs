/*
 * Base Unity component for browsing local folders and network shares. Subclasses supply the
 * platform-specific device, share, label and credential operations through the abstract members.
 * The shared logic here covers several tasks: it discovers player shares by broadcast, tries login
 * candidates in turn, lists directories and files through System.IO, and gives folders a
 * persistent storage id. The credential methods read and write the User and CryptedPassword
 * properties, so a successful TestCredentials or CheckIfCredentialAreValidForThisSharedFolder
 * leaves the working login there for a later SaveCredentials. Stored credentials are read from and
 * written to the configuration held by RvolutionBusiness.Instance, which is saved after each
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Assets.Scripts.Business;
using Assets.Scripts.Business.NetworkAnalyses;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers.DeviceHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using JsonFx.Json;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using ErrorCode = Rvolution.Api.Common.ErrorCode;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public abstract class AbstractBrowsingHelper : MonoBehaviour
    {
        #region PROPERTIES

        public static AbstractBrowsingHelper Instance { get; private set; }

        private void Awake()
        {
            // Each Awake overwrites this, so when several subclasses are in the scene, Instance
            // returns the last one to wake.
            Instance = this;
        }

        protected string RvolutionShareDrivesText;
        protected string LocalDrivesText;

        private void Start()
        {
            // These texts stay null until Start runs, so anything that reads them must run after
            // this component's Start.
            RvolutionShareDrivesText =
                LocalizationComponent.TranslateText("FolderSelect.ValvatroShareDrives");
            LocalDrivesText = LocalizationComponent.TranslateText("FolderSelect.LocalDrives");
        }

        public string User { get; set; }
        public string CryptedPassword { get; set; }
        public string ContextualPath { get; set; }
        public bool IsSet { get; set; }

        protected Dictionary<string, string> _volumeLabels = new Dictionary<string, string>();
        protected List<FolderInfo> _devicesFound = new List<FolderInfo>();
        protected int _lastSubnetDigitTested = 1;

        /// <summary>
        /// Empties the found-device list and puts _lastSubnetDigitTested back to its starting value
        /// of 1. _volumeLabels is not cleared here.
        /// </summary>
        public virtual void ClearCache()
        {
            _devicesFound.Clear();
            _lastSubnetDigitTested = 1;
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void StartScanIpAdress()
        {
        }

        public IEnumerator GetRvolutionShareDevices(Action<FoldersResult> onGetDevicesCompleted)
        {
            RvolutionNetworkAnalyse rvolutionNetworkAnalyse = new RvolutionNetworkAnalyse();
            rvolutionNetworkAnalyse.StartBroadcast();

            yield return new WaitForSeconds(3);

            Player4KInfoResult[] results = rvolutionNetworkAnalyse.PlayerDiscovered;
            FoldersResult foldersResult = new FoldersResult();
            List<FolderInfo> folderInfos = new List<FolderInfo>();
            foreach (Player4KInfoResult player4KInfoResult in results)
            {
                if (IsPlayerSharedFolderAvailable(player4KInfoResult.PlayerModel))
                {
                    string ipString = new IPAddress(player4KInfoResult.Ip).ToString();
                    FolderInfo fInfo = FolderInfo.Create(ipString, @"\\" + ipString,
                        FolderInfoType.Network, BrowseStorageMethod.DevicePath);
                    fInfo.DisplayName = player4KInfoResult.Name;
                    fInfo.DeviceTypeEnum = DeviceTypeEnum.Rvolution;
                    folderInfos.Add(fInfo);
                }
            }

            foldersResult.Folders = folderInfos.ToArray();
            onGetDevicesCompleted?.Invoke(foldersResult);
        }

        #endregion

        public abstract IEnumerator GetLocalDevices(Action<FoldersResult> onGetDevicesCompleted);
        public abstract IEnumerator GetDevices(Action<FolderInfo[]> onGetDevicesCompleted);
        public abstract IEnumerator GetFolders(List<FolderInfo> pathlist, Action<FoldersResult> onRefreshCompleted);
        public abstract bool IsPlayerSharedFolderAvailable(string playerName);

        public abstract IEnumerator GetFiles(List<FolderInfo> pathlist, string[] extensions,
            Action<FilesResult> onRefreshCompleted);

        protected abstract IEnumerator GetSmbShares(FolderInfo folderInfo, string username, string cryptedPassword,
            string workgroup, Action<FolderInfo[]> onResult);

        public abstract IEnumerator TestCredential(FolderInfo path, string username, string cryptedPassword,
            Action<bool> onresult);

        public abstract string GetNetbiosName();
        public abstract Folder GetNetworkFolderInfo(string path, FolderType type, FolderInfo folderInfoDevice);
        public abstract string GetLabelIfAny(string path);

        #region OTHER

        /// <summary>
        /// Tries login candidates against path in a fixed order and stops at the first one
        /// TestCredential accepts. The order is: the UI login when User is non-empty, the stored
        /// credential keyed by path.Name, "guest" with an empty password, null user and password,
        /// then empty user and password. Except in the UI case, the accepted pair is copied into
        /// User and CryptedPassword. onResult receives true once on success, or false after every
        /// candidate fails. With a null onResult nothing is tested.
        /// </summary>
        public IEnumerator TestCredentials(FolderInfo path, Action<bool> onResult)
        {
            if (onResult == null)
                yield break;
            bool isValid = false;

            //Login from Ui Input
            if (!string.IsNullOrEmpty(User))
                yield return TestCredential(path, User, CryptedPassword, result => isValid = result);
            if (isValid)
            {
                onResult.Invoke(isValid);
                yield break;
            }

            //Get login from database with path
            var credToTest = RvolutionBusiness.Instance.Configuration.GetCredential(path.Name);
            if (credToTest != null)
            {
                var username = credToTest.User;
                var cryptedPassword = credToTest.CryptedPassword;
                yield return TestCredential(path, username, cryptedPassword, result => isValid = result);

                if (isValid)
                {
                    User = username;
                    CryptedPassword = cryptedPassword;
                    onResult.Invoke(isValid);
                    yield break;
                }
            }

            yield return TestCredential(path, "guest", "", result => isValid = result);

            if (isValid)
            {
                User = "guest";
                CryptedPassword = "";
                onResult.Invoke(isValid);
                yield break;
            }

            yield return TestCredential(path, null, null, result => isValid = result);

            if (isValid)
            {
                User = null;
                CryptedPassword = null;
                onResult.Invoke(isValid);
                yield break;
            }

            yield return TestCredential(path, "", "", result => isValid = result);

            if (isValid)
            {
                User = "";
                CryptedPassword = "";
                onResult.Invoke(isValid);
                yield break;
            }

            onResult.Invoke(false);
        }

        /// <summary>
        /// Tries to find a login that lets AbstractPathHelper mount the folder described by
        /// pathList's last entry. A single UserCredential value is refilled in turn from four
        /// sources. These are the UI login (when User is non-empty), the stored credential for the
        /// last entry's Path, the stored credential for the last Network entry's Name, and finally
        /// an empty user and password. Each time, it is added unless testCredentialList.Contains
        /// reports it already listed.
        /// </summary>
        public System.Collections.IEnumerator CheckIfCredentialAreValidForThisSharedFolder(
            List<FolderInfo> pathList, Action<MountErrorCode> action)
        {
            var testCredentialList = new List<UserCredential>();
            var newUserCredential = new UserCredential();
            if (!string.IsNullOrEmpty(User))
            {
                newUserCredential.User = User;
                newUserCredential.CryptedPassword = CryptedPassword;
                if (!testCredentialList.Contains(newUserCredential))
                    testCredentialList.Add(newUserCredential);
            }

            var pathInfo = pathList.LastOrDefault();
            if (pathInfo != null)
            {
                var credential = RvolutionBusiness.Instance.Configuration.GetCredential(pathInfo.Path);
                if (credential != null)
                {
                    newUserCredential.User = credential.User;
                    // A stored empty password becomes null here, while the final candidate uses
                    // empty strings for both fields.
                    newUserCredential.CryptedPassword = null;
                    if (!string.IsNullOrEmpty(credential.CryptedPassword))
                        newUserCredential.CryptedPassword = credential.CryptedPassword;

                    if (!testCredentialList.Contains(newUserCredential))
                        testCredentialList.Add(newUserCredential);
                }
            }

            // The host is looked up with LastOrDefault here, whereas GetFolderFromCurrentPath
            // takes the first Network entry as the server.
            var hostInfo = pathList.LastOrDefault(k => k.FolderInfoType == FolderInfoType.Network);
            if (hostInfo != null)
            {
                var credential = RvolutionBusiness.Instance.Configuration.GetCredential(hostInfo.Name);
                if (credential != null)
                {
                    newUserCredential.User = credential.User;
                    newUserCredential.CryptedPassword = null;
                    if (!string.IsNullOrEmpty(credential.CryptedPassword))
                        newUserCredential.CryptedPassword = credential.CryptedPassword;

                    if (!testCredentialList.Contains(newUserCredential))
                        testCredentialList.Add(newUserCredential);
                }
            }

            newUserCredential.User = "";
            newUserCredential.CryptedPassword = "";
            if (!testCredentialList.Contains(newUserCredential))
                testCredentialList.Add(newUserCredential);

            // pathList must hold at least one entry, because GetFolderFromCurrentPath reads the
            // last entry's Path unconditionally.
            var folder = GetFolderFromCurrentPath(pathList);
            var isValid = MountErrorCode.Failed;
            // Each listed credential is written into the folder and mounted in list order. On
            // Mounted, the login is copied into User and CryptedPassword and action receives
            // Mounted. With a null action, a Mounted result does not stop the loop and nothing is
            // reported.
            foreach (var credential in testCredentialList)
            {
                // Reset before each attempt so that a Mount callback that never fires counts as
                // Failed instead of reusing the previous result.
                isValid = MountErrorCode.Failed;
                folder.UserName = credential.User;
                folder.UserCryptedPassword = credential.CryptedPassword;
                yield return AbstractPathHelper.Instance.Mount(folder, result => isValid = result, false);
                if (isValid == MountErrorCode.Mounted)
                {
                    if (action != null)
                    {
                        User = folder.UserName;
                        CryptedPassword = folder.UserCryptedPassword;
                        action.Invoke(isValid);
                        yield break;
                    }
                }
            }

            isValid = MountErrorCode.Failed;
            if (action != null)
                action.Invoke(isValid);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Any read or JSON error is logged and returned as Guid.Empty, the same value GetStorageId
        /// treats as "no id".
        /// </summary>
        private Guid ReadStorageIdfromFile(string filePath)
        {
            try
            {
                var json = File.ReadAllText(filePath);
                var info = JsonReader.Deserialize<StorageIdInfo>(json);
                return info.StorageId;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return Guid.Empty;
            }
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Returns the folder's persistent id, creating and writing one when createIfNotExist
        /// allows it. The separator follows the path: any backslash selects "\", otherwise "/". So
        /// "D:\Films" probes "D:\Films\.ValvatroInfo.dat", and "/mnt/films" probes
        /// "/mnt/films/.ValvatroInfo.dat". Guid.Empty is returned when no id is found and creation
        /// is off, or when anything throws, including for a null path.
        /// </summary>
        public Guid GetStorageId(string path, bool createIfNotExist)
        {
            try
            {
                var separator = "/";
                if (path.Contains(@"\"))
                    separator = @"\";
                var storagefilePath = path + separator + ".Valvatro" + separator + "info.dat";

                // The file beside the folder is read first; the one inside the .Rvolution subfolder
                // is read only when it is absent. New ids are always written to the file beside
                // the folder.
                var newstoragefilePath = path + separator + ".ValvatroInfo.dat";
                Guid storageId = Guid.Empty;
                if (File.Exists(newstoragefilePath))
                    storageId = ReadStorageIdfromFile(newstoragefilePath);
                else if (File.Exists(storagefilePath))
                    storageId = ReadStorageIdfromFile(storagefilePath);

                if (storageId != Guid.Empty)
                    return storageId;
                // Also reached when the file beside the folder exists but cannot be read. That
                // file is then overwritten with a fresh id, so the folder's id changes.
                if (createIfNotExist)
                {
                    StorageIdInfo allFolders = new StorageIdInfo()
                    {
                        StorageId = Guid.NewGuid()
                    };
                    string json = JsonWriter.Serialize(allFolders);
                    File.WriteAllText(newstoragefilePath, json);
                    return allFolders.StorageId;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Lists only the immediate subfolders of path as Local FolderInfo entries, each named by
        /// its last segment. Names starting with "." or "$", folders AbstractPathHelper reports as
        /// hidden, and any entry whose checks throw are skipped one by one. If the listing itself
        /// fails, the error is logged and null is returned rather than an empty array.
        /// </summary>
        public FolderInfo[] GetFoldersFromUnity(string path)
        {
            try
            {
                List<string> directories = new List<string>();
                foreach (var directoryPath in Directory.GetDirectories(path))
                {
                    try
                    {
                        var directoryName = Path.GetFileName(directoryPath);
                        if (directoryName == null)
                            continue;

                        if (directoryName.StartsWith(".") || directoryName.StartsWith("$"))
                        {
                            continue;
                        }

                        if (AbstractPathHelper.Instance.IsDirectoryHidden(directoryPath))
                            continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }


                    directories.Add(directoryPath);
                }

                var folders = directories.Select(k => FolderInfo
                    .Create(Path.GetFileName(k), k, FolderInfoType.Local, BrowseStorageMethod.DevicePath)).ToArray();
                return folders;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Lists the files directly inside path. Each file's extension comes from Path.GetExtension
        /// and is lowercased before comparison, so filter entries must be lowercase and include the
        /// dot: ".mkv" matches "Movie.MKV", while "mkv" matches nothing. A null or empty array
        /// keeps every file. Files holds the names and FilesWithPath the full paths, at matching
        /// indexes. Returns null after logging if the listing throws.
        /// </summary>
        public FilesResult GetFilesFromUnity(string path, string[] extensions = null)
        {
            try
            {
                List<string> files = new List<string>();
                List<string> filesWithPath = new List<string>();

                var hasAtLeastOneExtension = extensions != null && extensions.Any();
                var moviesFiles = Directory.GetFiles(path);
                foreach (var softwareFilePath in moviesFiles)
                {
                    string fileName = Path.GetFileName(softwareFilePath);
                    if (!hasAtLeastOneExtension ||
                        extensions.Contains(Path.GetExtension(fileName).ToLowerInvariant()))
                    {
                        files.Add(fileName);
                        filesWithPath.Add(softwareFilePath);
                    }
                }

                var filesResult = new FilesResult
                {
                    ErrorCode = ErrorCode.Success,
                    Files = files.ToArray(),
                    FilesWithPath = filesWithPath.ToArray()
                };
                return filesResult;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        public abstract void ReloadVolumeLabels();

        /// <summary>
        /// The last entry is the folder to describe. If any entry is Network, the first such entry
        /// is used as the server and the network variant is called; otherwise the local one is
        /// used.
        /// </summary>
        public Folder GetFolderFromCurrentPath(List<FolderInfo> pathList)
        {
            var currentPath = pathList.LastOrDefault();
            var currentServer = pathList.FirstOrDefault(k => k.FolderInfoType == FolderInfoType.Network);
            if (currentServer != null)
            {
                return GetNetworkFolderInfo(currentPath.Path, FolderType.Normal, currentServer);
            }

            return GetLocalFolderInfo(currentPath.Path, FolderType.Normal);
        }

        /// <summary>
        /// Because GetStorageId is called with createIfNotExist set to true, describing a local
        /// folder can write the id file into that folder.
        /// </summary>
        public Folder GetLocalFolderInfo(string path, FolderType type)
        {
            var folder = new Folder()
            {
                Path = AbstractPathHelper.ConvertAmoviblePathToDatabasePath(path),
                Type = type,
                VolumeLabel = this.GetLabelIfAny(path),
                StorageId = GetStorageId(path, true)
            };
            return folder;
        }

        #endregion

        #region AUTHENTICATION

        /// <summary>
        /// With User null afterwards, the next TestCredentials skips the UI step and starts from
        /// the stored credentials.
        /// </summary>
        public void ResetCredentials()
        {
            User = null;
            CryptedPassword = null;
            ContextualPath = null;
            IsSet = false;
        }

        /// <summary>
        /// Stores the current User and CryptedPassword under path, then saves the whole
        /// configuration.
        /// </summary>
        public void SaveCredentials(string path)
        {
            var credential = new Credential()
            {
                User = User,
                CryptedPassword = CryptedPassword
            };

            var config = RvolutionBusiness.Instance.Configuration;
            config.AddCredentials(path, credential);

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Marks the credential for deviceIdentifier as a manually entered host, creating an
        /// otherwise empty one when none exists, then saves the configuration.
        /// </summary>
        public void AddOrUpdateManualCredential(string deviceIdentifier)
        {
            var config = RvolutionBusiness.Instance.Configuration;
            var credential = config.GetCredential(deviceIdentifier);
            if (credential != null)
            {
                credential.IsHostNameManual = true;
            }
            else
            {
                credential = new Credential()
                {
                    IsHostNameManual = true
                };

                config.AddCredentials(deviceIdentifier, credential);
            }

            config.AddCredentials(deviceIdentifier, credential);
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Only clears the manual flag and leaves the stored credential in place. The configuration
        /// is saved even when no credential was found.
        /// </summary>
        public void DeleteManualCredential(string deviceIdentifier)
        {
            var config = RvolutionBusiness.Instance.Configuration;
            var credential = config.GetCredential(deviceIdentifier);
            if (credential != null)
            {
                credential.IsHostNameManual = false;
            }

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        #endregion
    }
}

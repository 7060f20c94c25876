/*
 * Implements the macOS browsing helper. It builds the root list of drives and network devices, and
 * scans the local subnet for hosts that answer a ping and a NetBIOS node-status query. It lists
 * SMB shares through OSXSystemCallsHelper and browses folders on local volumes or on shares
 * mounted under the mount target. Paths given to callers stay in UNC form (\\host\share\...),
 * while file-system access uses the mounted path, so GetOriginalPath and ChangePathToVolume
 * convert between the two. Credentials accepted by TestCredential are kept in User and
 * CryptedPassword and reused by later GetFolders and GetNetworkFolderInfo calls. The coroutines
 * return nothing and deliver their results through callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.MacHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using UnityEngine;


namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    /// <summary>
    /// State shared between calls lives in inherited members: User, CryptedPassword,
    /// ContextualPath, _devicesFound and _lastSubnetDigitTested.
    /// </summary>
    public class OsxBrowsingHelper : AbstractBrowsingHelper
    {
        /// <summary>
        /// Builds the root browse list. It starts with two fixed entries that have empty paths,
        /// then adds one NetworkDevice per volume under the mount target whose source is not a
        /// local disk. All the work runs in the first step of the coroutine, and the callback fires
        /// exactly once.
        /// </summary>
        public override System.Collections.IEnumerator GetLocalDevices(Action<Rvolution.Api.Common.Results.FoldersResult> onGetDevicesCompleted)
        {
            Rvolution.Api.Common.Results.FoldersResult result = null;
            List<string> smbShresult = new List<string>();

            var devices = new List<Rvolution.Api.Common.Results.FolderInfo>();
            
            // Add Typical Drives
            devices.Add(Rvolution.Api.Common.Results.FolderInfo.Create(RvolutionShareDrivesText, "", Rvolution.Api.Common.Results.FolderInfoType.RvolutionShareDrive, Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath));
            devices.Add(Rvolution.Api.Common.Results.FolderInfo.Create(LocalDrivesText, "", Rvolution.Api.Common.Results.FolderInfoType.LocalDrive, Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath));

            foreach (var shareFolderName in smbShresult)
            {
                devices.Add(new Rvolution.Api.Common.Results.FolderInfo
                {
                    BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                    FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice,
                    Name = shareFolderName,
                    Path = $@"\\{shareFolderName}"
                });
            }

            //Add Mounted drive
            var volumeDirInfo = new DirectoryInfo(Assets.Scripts.Helpers.MacHelpers.OSXSystemCallsHelper.MountTarget);
            // Each mounted directory is mapped back to the source it was mounted from, so the
            // entry can be named after that source.
            foreach (var directoryInfo in volumeDirInfo.GetDirectories())
            {
                var originalPath = GetOriginalPath(directoryInfo.FullName);
                // Volumes backed by a local disk device are not network devices, so they are left
                // out of this list.
                if (originalPath.StartsWith(@"\dev\disk"))
                {
                    continue;
                }

                var nameSplit = originalPath.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries).First().Split(new[] {'@'}, StringSplitOptions.RemoveEmptyEntries);
                string deviceName = nameSplit.Last();

                // Several shares mounted from the same host produce a single device entry.
                if (devices.Any(folder => folder.Name == deviceName)) continue;
                
                devices.Add(new Rvolution.Api.Common.Results.FolderInfo
                {
                    BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                    FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice,
                    Name = deviceName,
                    Path = $@"\\{deviceName}"
                });
            }

            result = new Rvolution.Api.Common.Results.FoldersResult
            {
                ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                Folders = devices.ToArray(),
            };
            
            var resultList = new List<Rvolution.Api.Common.Results.FolderInfo>();
            if (result.Folders != null && result.Folders.Length > 0)
            {
                resultList.AddRange(result.Folders);
            }

            var completeResult = new Rvolution.Api.Common.Results.FoldersResult
            {
                ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                Folders = resultList.ToArray(),
            };
            // The callback runs synchronously, before the coroutine ends without waiting a frame.
            onGetDevicesCompleted.Invoke(completeResult);
            yield break;
        }

        /// <summary>
        /// Checks credentials by listing the device's shares with them. Success means at least one
        /// share came back, and only then are the credentials stored. Failures inside the share
        /// listing are logged and produce an empty list, so wrong credentials report false rather
        /// than throwing. When onResult is null, nothing runs at all.
        /// </summary>
        public override System.Collections.IEnumerator TestCredential(
            Rvolution.Api.Common.Results.FolderInfo path,
            string username, 
            string cryptedPassword,
            Action<bool> onResult)
        {
            if (onResult == null) yield break;

            Rvolution.Api.Common.Results.FolderInfo[] result = null;
            // GetSmbShares completes in its first step, so result is already assigned when the
            // nested coroutine returns here.
            yield return GetSmbShares(path, username, cryptedPassword, path.Workgroup, (shares) =>
            {
                result = shares;
            });

            if (result != null && result.Length > 0)
            {
                // These stored values are what GetFolders and GetNetworkFolderInfo later pass to
                // mounts and share requests.
                User = username;
                CryptedPassword = cryptedPassword;
                onResult.Invoke(true);
                yield break;
            }

            onResult.Invoke(false);
        }

        /// <summary>
        /// Scans the subnet incrementally and resumably. Devices found earlier are reported at
        /// once, then probing continues from _lastSubnetDigitTested up to 254. The callback
        /// receives the whole list again each time a new device is added.
        /// </summary>
        public override System.Collections.IEnumerator GetDevices(Action<Rvolution.Api.Common.Results.FolderInfo[]> onGetDevicesCompleted)
        {
            if (_devicesFound.Any())
            {
                onGetDevicesCompleted?.Invoke(_devicesFound.ToArray());
            }

            // Once a full pass has reached 254, later calls only report the cached devices and
            // never rescan.
            if (_lastSubnetDigitTested == 254) yield break;

            string subnet = GetSubnetOfCurrentIPAddress();
            for (int i = _lastSubnetDigitTested; i <= 254; i++)
            {
                var isReady = false;
                var ip = subnet + i;
                // The lambda runs inside TestPing. isReady is set in the finally block, so an
                // early return or an exception still releases the WaitUntil below.
                yield return StartCoroutine(TestPing(ip, (pingSuccess) =>
                {
                    try
                    {
                        if (!pingSuccess) return;

                        string nbName;
                        string nbDomainOrWorkgroupName;
                        // Runs synchronously inside the coroutine. With the default 100 ms receive
                        // timeout and one retry, a host that answers ping but not NetBIOS costs up
                        // to two timeouts.
                        GetRemoteNetBiosName(ip, out nbName, out nbDomainOrWorkgroupName);
                        if (string.IsNullOrWhiteSpace(nbName)) return;
                        // Matching on either the NetBIOS name or the IP avoids duplicates, because
                        // player entries are stored under their IP.
                        if (_devicesFound.Any(k => k.Name == nbName || k.Name == ip)) return;

                        var folder = new Rvolution.Api.Common.Results.FolderInfo
                        {
                            BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                            FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice,
                        };

                        // Player models recognised by their NetBIOS name are addressed by IP and
                        // show the NetBIOS name as DisplayName. Other hosts are addressed and
                        // named by their NetBIOS name.
                        if (Assets.Scripts.Business.RvolutionPlayerModels.IsPlayerRvolution(nbName))
                        {
                            folder.Path = $@"\\{ip}";
                            folder.Name = ip;
                            folder.DisplayName = nbName;
                            folder.DeviceTypeEnum = Rvolution.Api.Common.DeviceTypeEnum.RvolutionPlayer;
                        }
                        else
                        {
                            folder.Path = $@"\\{nbName}";
                            folder.Name = nbName;
                        }

                        _devicesFound.Add(folder);
                        onGetDevicesCompleted?.Invoke(_devicesFound.ToArray());
                    }
                    finally
                    {
                        isReady = true;
                    }
                }));
                yield return new WaitUntil(() => isReady);
                // The index is recorded only after address i is fully handled, so a resumed scan
                // tests that address again. The duplicate check above keeps that retest from
                // adding it twice.
                _lastSubnetDigitTested = i;
            }
        }

        /// <summary>
        /// Starts a Unity Ping and waits until it finishes or more than 100 ms have passed. It
        /// reports only whether the ping finished in that time; the reply time is not examined.
        /// </summary>
        private System.Collections.IEnumerator TestPing(string address, Action<bool> onResult)
        {
            var started = DateTime.Now;
            var ping = new Ping(address);
            yield return new WaitUntil(() => ping.isDone || (DateTime.Now - started).TotalMilliseconds > 100);

            onResult?.Invoke(ping.isDone);

            yield break;
        }

               
        private string GetSubnetOfCurrentIPAddress()
        {
            var subnetMask = "192.168.1.";
            var ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(k => k.AddressFamily == AddressFamily.InterNetwork);
            if (ip != null)
            {
                subnetMask = ip.ToString();
                subnetMask = subnetMask.Substring(0, subnetMask.LastIndexOf('.') + 1);
            }
            return subnetMask;
        }

        /// <summary>
        /// Sends the fixed query packet below to UDP port 137 and returns true on the first reply
        /// of at least 90 bytes. From that reply it reads 15 ASCII bytes at offset 57 as the name
        /// and 15 at offset 75 as the domain or workgroup, both trimmed. The total number of
        /// attempts is retries + 1, so the default gives two. A timeout throws a SocketException,
        /// which is swallowed before the next attempt.
        /// </summary>
        public static bool GetRemoteNetBiosName(string targetAddress, out string nbName, out string nbDomainOrWorkgroupName, int receiveTimeOut = 100, int retries = 1)
        {
            byte[] receiveBytes = new byte[1024];
            byte[] sendData = new byte[] {
                // NetBIOS Name Service query (50 bytes)
                // Name: *<00><00>, Type: NBSTAT (Look up node status) (0x0021), Class: IN (0x0001)

                0x80,0x94,0x00,0x00,0x00,0x01,0x00,0x00,
                0x00,0x00,0x00,0x00,0x20,0x43,0x4b,0x41,
                0x41,0x41,0x41,0x41,0x41,0x41,0x41,0x41,
                0x41,0x41,0x41,0x41,0x41,0x41,0x41,0x41,
                0x41,0x41,0x41,0x41,0x41,0x41,0x41,0x41,
                0x41,0x41,0x41,0x00,0x00,0x21,0x00,0x01
            };

            // With retries = 1 the body runs with retries 1 and then 0, sending two queries before
            // the method returns false.
            do
            {
                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, receiveTimeOut);

                // Initialize Default Values, This method will return false if the operation fails.
                nbName = nbDomainOrWorkgroupName = null;

                // The target machines NetBios Name service listens on Port 137.
                EndPoint remoteEndpoint = new IPEndPoint(IPAddress.Parse(targetAddress), 137);
                IPEndPoint wcip = new IPEndPoint(IPAddress.Any, 0);
                // Binding to an ephemeral port on any interface gives the socket a local endpoint
                // to receive the reply on.
                sock.Bind(wcip);

                sock.SendTo(sendData, remoteEndpoint);

                try
                {
                    // ReceiveFrom replaces remoteEndpoint with the actual sender of the datagram.
                    var receivedLenght = sock.ReceiveFrom(receiveBytes, ref remoteEndpoint);
                    // 90 is 75 + 15, so both name slices read below lie inside the received bytes.
                    if (receivedLenght >= 90)
                    {
                        var encoding = new ASCIIEncoding();
                        nbName = encoding.GetString(receiveBytes, 57, 15).Trim();
                        nbDomainOrWorkgroupName = encoding.GetString(receiveBytes, 75, 15).Trim();
                        return true;
                    }
                }
                catch (SocketException) { }
                retries--;
            } while (retries >= 0);
            return false;

        }

        /// <summary>
        /// Dispatches on the last breadcrumb entry, which is the folder being opened. A
        /// NetworkDevice lists its shares, LocalDrive lists drives, and the share-drive root lists
        /// share devices. Anything below a NetworkDeviceShareFolder is read through the mounted
        /// volume, a NetworkPath goes through VelmeLin, and anything else is read as a local path.
        /// A final pass maps mounted paths back to their network form. The callback fires once and
        /// can receive null if a branch produced nothing.
        /// </summary>
        public override System.Collections.IEnumerator GetFolders(List<Rvolution.Api.Common.Results.FolderInfo> pathList, Action<Rvolution.Api.Common.Results.FoldersResult> onRefreshCompleted)
        {
            Rvolution.Api.Common.Results.FoldersResult resultFolder = null;

            var folderParam = pathList.LastOrDefault();

            if (folderParam != null)
            {
                // string.Normalize() converts to Unicode form C, so composed and decomposed
                // accented names compare equal later.
                folderParam.Path = folderParam.Path.Normalize();
            }
            
            if (folderParam.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice)
            {
                var result = new List<Rvolution.Api.Common.Results.FolderInfo>();
                // When IsRvolutionCloud is false, scan shares are asked from VelmeLin first, and
                // only its RvolutionScanShare entries are kept.
                if ((RvolutionBusiness.Instance).IsRvolutionCloud == false)
                {
                    yield return VelmeLin.GetFolderRequest(folderParam.Path.Normalize(), User, folderParam.Name, folderParam.Workgroup, CryptedPassword, (k) =>
                    {
                        if (k != null && k.Folders != null)
                            result.AddRange(k.Folders.Where(folder => folder.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.RvolutionScanShare));
                    });
                }

                var volumesDir = new DirectoryInfo("/Volumes");
                foreach (var directoryInfo in volumesDir.GetDirectories())
                {
                    var originalPath = GetOriginalPath(directoryInfo.FullName);
                    // Local-disk volumes are listed only when the device being browsed is this
                    // machine, matched as "\\" plus its own NetBIOS name.
                    if (folderParam.Path != $@"\\{GetNetbiosName()}") continue;
                    if (!originalPath.StartsWith(@"\dev\disk")) continue;
                    result.Add(new Rvolution.Api.Common.Results.FolderInfo
                    {
                        BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                        FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.RvolutionScanShare,
                        Name = directoryInfo.Name,
                        Path = directoryInfo.FullName.Normalize(),
                    });
                }
                
                // SMB shares are added after the other entries, skipping names already present.
                // For example "\\server" and "Music" give the path "\\server\Music".
                foreach (var folder in GetNetworkDevicesSharedFolders(folderParam.Path, User, CryptedPassword))
                {
                    if (result.Any(f => f.Name == folder)) continue;
                    
                    result.Add(new Rvolution.Api.Common.Results.FolderInfo
                    {
                        BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                        FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDeviceShareFolder,
                        Name = folder,
                        Path = folderParam.Path.Normalize() + "\\" + folder
                    });
                }

                resultFolder = new Rvolution.Api.Common.Results.FoldersResult
                {
                    ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                    Folders = result.ToArray()
                };
            }
            else if (folderParam.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.LocalDrive)
            {
                resultFolder = new Rvolution.Api.Common.Results.FoldersResult
                {
                    ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                    Folders = GetDrives().ToArray()
                };
            }
            else if (folderParam.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.RvolutionShareDrive)
            {
                yield return GetRvolutionShareDevices((result) =>
                {
                    resultFolder = result;
                });

            }
            else if (pathList.Any(k => k.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.NetworkDeviceShareFolder))
            {
                // The first share browse mounts the share and caches its mount root with a
                // trailing slash. The mount is attempted only while ContextualPath is unset.
                if (ContextualPath == null)
                {
                    ContextualPath = OsxPathHelper.MountVolume(folderParam.Path, User, CryptedPassword);
                    if (!string.IsNullOrEmpty(ContextualPath))
                    {
                        ContextualPath = $"{ContextualPath}/";
                    }
                }

                if (ContextualPath != null)
                {
                    var pathSplit = folderParam.Path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // For "\\server\Music\Rock" the split gives server, Music and Rock. Skipping
                    // the host and share leaves "Rock", so with a mount root of "M/" the folder
                    // read is "M/Rock".
                    string realPath = $"{ContextualPath}{string.Join("/", pathSplit.Skip(2).ToArray())}";
                Debug.LogError(folderParam.Path );

                    resultFolder = new Rvolution.Api.Common.Results.FoldersResult()
                    {
                        ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                        Folders = GetLocalFolders(realPath).ToArray(),
                    };

                    // For the same path mountPoint is "\\server\Music\". A child path
                    // "M/Rock/Live" therefore becomes "\\server\Music\Rock\Live" once the root is
                    // replaced and slashes are turned into backslashes.
                    var mountPoint = $@"\\{string.Join(@"\", pathSplit.Take(2).ToArray())}\";
                    if (resultFolder.Folders != null)
                    {
                        foreach (var folder in resultFolder.Folders)
                        {
                            folder.Path = folder.Path
                                .Replace(ContextualPath, mountPoint)
                                .Replace("/", "\\")
                                .Normalize();
                        }
                    }
                }
            }
            else if (folderParam.BrowseStorageMethod == Rvolution.Api.Common.Results.BrowseStorageMethod.NetworkPath)
            {
                // The NetworkDevice name from the breadcrumb is sent as the host for the remote
                // folder request.
                var folder = pathList.Where(k => k.FolderInfoType == Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice)
                    .Select(k => k.Name).FirstOrDefault();
                yield return VelmeLin.GetFolderRequest(folderParam.Path, User, folder, folderParam.Workgroup, CryptedPassword, (k) =>
                {
                    resultFolder = k;
                });
            }
            else
            {
                // Any other folder is treated as a plain local directory path.
                resultFolder = new Rvolution.Api.Common.Results.FoldersResult()
                {
                    ErrorCode = Rvolution.Api.Common.ErrorCode.Complete,
                    Folders = GetLocalFolders(folderParam.Path).ToArray(),
                };
            }


            if (resultFolder != null && resultFolder.Folders != null)
            {
                String originalPath = null;
                foreach (var folder in resultFolder.Folders)
                {
                    if (folder.Path.StartsWith(OSXSystemCallsHelper.MountTarget))
                    {
                        originalPath = GetOriginalPath(folder.Path);
                    
                        if (originalPath != null && !originalPath.StartsWith(@"\dev\disk"))
                        {
                            if (originalPath.Contains("@"))
                            {
                                var tabPath = originalPath.Split(new [] {'@'}, StringSplitOptions.RemoveEmptyEntries);
                                originalPath = $@"\\{string.Join("/", tabPath.Skip(1).ToArray())}";
                            }

                            folder.Path = originalPath;
                        }
                    }
                }
            }
            
            onRefreshCompleted.Invoke(resultFolder);
        }

        /// <summary>
        /// Lists the files of the current folder through VelmeLin, passing the extension filter
        /// unchanged. The callback receives whatever result VelmeLin returns.
        /// </summary>
        public override System.Collections.IEnumerator GetFiles(List<Rvolution.Api.Common.Results.FolderInfo> pathlist, string[] extensions, Action<Rvolution.Api.Common.Results.FilesResult> onRefreshCompleted)
        {
            Rvolution.Api.Common.Results.FilesResult resultFile = null;

            Rvolution.Api.Common.Results.FolderInfo folderParam = pathlist.LastOrDefault();

            yield return VelmeLin.GetFilesRequest(folderParam.Path, extensions, (k) =>
            {
                resultFile = k;
            });

            onRefreshCompleted.Invoke(resultFile);
        }

        /// <summary>
        /// Lists a device's shares synchronously, using folderInfo.Name as the device name.
        /// Duplicate share names are dropped, and each path is formed as name + "\" + share. A
        /// failed listing yields an empty array.
        /// </summary>
        protected override System.Collections.IEnumerator GetSmbShares(
            Rvolution.Api.Common.Results.FolderInfo folderInfo,
            string username,
            string password,
            string workgroup,
            Action<Rvolution.Api.Common.Results.FolderInfo[]> onResult)
        {
            string deviceName = folderInfo.Name;
            var result = new List<Rvolution.Api.Common.Results.FolderInfo>();

            foreach (var resultFolder in GetNetworkDevicesSharedFolders(deviceName, username, password))
            {
                if (result.Any(f => f.Name == resultFolder)) continue;

                result.Add(new Rvolution.Api.Common.Results.FolderInfo
                {
                    BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                    FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDeviceShareFolder,
                    Name = resultFolder,
                    Path = deviceName.Normalize() + "\\" + resultFolder
                });
            }

            onResult?.Invoke(result.ToArray());
            yield break;
        }

        /// <summary>
        /// Cuts each drive path down to its first segment with SplitAndTrim, removes duplicates and
        /// exposes each one as a scan share whose name equals its path. Any exception is logged and
        /// gives an empty array.
        /// </summary>
        private Rvolution.Api.Common.Results.FolderInfo[] GetDrives()
        {
            try
            {
                var pathArray = DirectoryHelper.GetDrives();

                List<string> tempPathList = new List<string>();
                for (int i = 0; i < pathArray.Length; i++)
                {
                    if (pathArray[i] == null) continue;

                    tempPathList.Add(SplitAndTrim(pathArray[i]));
                }

                return tempPathList.Distinct().Select(k => Rvolution.Api.Common.Results.FolderInfo.Create(k, k, Rvolution.Api.Common.Results.FolderInfoType.RvolutionScanShare, Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath)).ToArray();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return new Rvolution.Api.Common.Results.FolderInfo[0];
            }
        }

        /// <summary>
        /// Lists the immediate subdirectories of path, skipping those marked Hidden; FileInfo is
        /// used only to get the last path segment as the name. A path ending in ':' gets a
        /// separator added, so a drive-style root is read as a directory. Exceptions from
        /// Directory.GetDirectories reach the caller.
        /// </summary>
        private Rvolution.Api.Common.Results.FolderInfo[] GetLocalFolders(string path)
        {
            List<Rvolution.Api.Common.Results.FolderInfo> result = new List<Rvolution.Api.Common.Results.FolderInfo>();

            if (path.EndsWith(":"))
            {
                path = path + Path.DirectorySeparatorChar;
            }

            var childFolders = System.IO.Directory.GetDirectories(path);

            foreach (string folder in childFolders)
            {
                if ((File.GetAttributes(folder) & FileAttributes.Hidden) == FileAttributes.Hidden)
                    continue;

                FileInfo fi = new FileInfo(folder);
                result.Add(Rvolution.Api.Common.Results.FolderInfo.Create(fi.Name, folder, Rvolution.Api.Common.Results.FolderInfoType.Folder, Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath ));

            }
            return result.ToArray();
        }

        /// <summary>
        /// Resolves a host name for each IP seen on the network and keeps one entry per distinct
        /// non-empty name. It returns null, never an empty array, when nothing is found or an
        /// exception occurs.
        /// </summary>
        private Rvolution.Api.Common.Results.FolderInfo[] GetNetworkDevices()
        {
            var devices = new List<Rvolution.Api.Common.Results.FolderInfo>();

            try
            {
                //Lookup known ip on encapsulated network
                List<string> knowIpAddresses = GetIpOnNetwork();
                foreach (var ip in knowIpAddresses)
                {
                    //Lookup known hostName for each of those ip
                    string hostName = GetHostNameFromIp(ip);
                    if (string.IsNullOrEmpty(hostName) || devices.Any(Folder => Folder.Name == hostName)) continue;
                        devices.Add(new Rvolution.Api.Common.Results.FolderInfo
                        {
                            BrowseStorageMethod = Rvolution.Api.Common.Results.BrowseStorageMethod.LocalPath,
                            FolderInfoType = Rvolution.Api.Common.Results.FolderInfoType.NetworkDevice,
                            Name = hostName,
                            Path = string.Format(@"\\{0}", hostName).Normalize()
                        });
                }

                if (devices.Any())
                {
                    return devices.ToArray();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }

            return null;
        }

        private List<string> GetIpOnNetwork()
        {
            var ips = new List<string>();
        
            var result = OSXSystemCallsHelper.GetIpListOnNetwork();

            if (result != null)
            {
                foreach (var resultSplit in result)
                {
                    string ip = resultSplit.Trim('(', ')');

                    if (ips.Contains(ip)) continue;

                    ips.Add(ip);
                }
            }

            return ips;
        }

        /// <summary>
        /// Takes the first token returned for the IP. The tokens "denied:", "timed" and "route",
        /// compared case-insensitively, are treated as no name and give null.
        /// </summary>
        private string GetHostNameFromIp(string ip)
        {
            string hostName = null;

            //Look for hostName with NETBIOS
            var hostNameResult = OSXSystemCallsHelper.GetHostNameFromIp(ip);

            if (hostNameResult != null)
            {
                hostName = hostNameResult.FirstOrDefault();
            }

            //Denied Case : Le dns retourne un host de type Denied: tel que Denied: Permission denied
            //9: Denied: Permission denied
            //hostName inconnu. on doit mettre null à la place pour le +0
            if (!string.IsNullOrEmpty(hostName) && (hostName.ToLowerInvariant().Equals("denied:") || hostName.ToLowerInvariant().Equals("timed") || hostName.ToLowerInvariant().Equals("route")))
            {
                hostName = null;
            }

            return hostName;
        }

        /// <summary>
        /// Returns share names that are non-empty and contain no '$'. A null system-call result is
        /// turned into an exception, so it is logged like any other failure and leaves the list
        /// empty.
        /// </summary>
        private List<string> GetNetworkDevicesSharedFolders(string deviceName, string user, string password)
        {
            var folders = new List<string>();

            try
            {
                List<string> result = new List<string>();

                deviceName.Contains(GetNetbiosName() ?? string.Empty);
                result = OSXSystemCallsHelper.SmbutilViewCall(deviceName, user, password);

                if (result == null)
                {
                    throw new Exception("Failed to get device");
                }

                folders.AddRange(result.Where(device => !device.Contains('$') && !string.IsNullOrEmpty(device)));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            return folders;
        }

        /// <summary>
        /// Only paths under the mount target are translated. The first line of system-call output
        /// is used, with "%20" turned into spaces and '/' turned into '\'. Any failure, including
        /// empty output, returns the input path unchanged.
        /// </summary>
        public static string GetOriginalPath(string path)
        {
            string result = path;

            if (!result.StartsWith(OSXSystemCallsHelper.MountTarget)) return result;

            try
            {
                var fileInfoList = OSXSystemCallsHelper.GetOriginalPathFromMountedPath(path);
                if (fileInfoList != null && fileInfoList.Any())
                {
                    result = fileInfoList.FirstOrDefault();
                    result = result.Replace("%20", " ").Replace("/", "\\");
                }
                else
                {
                    throw new Exception("Unable to get original path");
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Converts a UNC path to its mounted form. "\\server\Music\Rock" splits into server, Music
        /// and Rock, and dropping the host gives MountTarget + "/Music/Rock". If that directory
        /// does not exist, the share is mounted and the check repeated once with firstTry false. If
        /// it is still missing, the input path is returned, and paths already under the mount
        /// target come back untouched.
        /// </summary>
        public static string ChangePathToVolume(string path, string user = null, string password = null, bool firstTry = true)
        {
            if (!path.StartsWith(OSXSystemCallsHelper.MountTarget))
            {

                //tranform in smb path
                string[] split = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

                var finalVolumePath = $"{OSXSystemCallsHelper.MountTarget}/{string.Join("/", split.Skip(1).ToArray())}";

                //test if subfolder is already existing in /Volume
                if (new DirectoryInfo(finalVolumePath).Exists)
                {
                    return finalVolumePath;
                }

                if (firstTry)
                {
                    OsxPathHelper.MountVolume(path, user, password);
                    return ChangePathToVolume(path, user, password, false);
                }

            }
            return path;
        }

        /// <summary>
        /// Keeps text only up to the end of its first segment. "/Volumes/Disk/x" splits into
        /// Volumes, Disk and x; "Volumes" starts at index 1, so Substring(0, 8) gives "/Volumes".
        /// Text with one segment or none is returned as is.
        /// </summary>
        private string SplitAndTrim(string text)
        {
            if (text == null) return null;

            string[] devicePathSplit = text.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (devicePathSplit.Length > 1)
            {
                int startIndex = text.IndexOf(devicePathSplit[0], StringComparison.Ordinal);
                text = text.Substring(0, startIndex + devicePathSplit[0].Length);
            }
            return text;
        }

        /// <summary>
        /// Returns the first line of the system call's output, or null when there is none.
        /// </summary>
        public override string GetNetbiosName()
        {
            var result = OSXSystemCallsHelper.GetNetbiosNameSystemCall();
            return result?.FirstOrDefault();
        }

        /// <summary>
        /// Returns null because this platform provides no volume labels.
        /// </summary>
        public override string GetLabelIfAny(string path)
        {
            return null;
        }

        /// <summary>
        /// Lists the top-level directories of "/Volumes" directly.
        /// </summary>
        public static string[] GetLocalDrivesPath()
        {
            return Directory.GetDirectories("/Volumes");
        }

        /// <summary>
        /// True only for an exact, case-sensitive match with one of the five model names listed.
        /// </summary>
        public override bool IsPlayerSharedFolderAvailable(string playerName)
        {
            string[] playerNames = new[] { "Zappiti 4K HDR", "Zappiti Player Neo", "Zappiti Player Reference", "Zappiti Player Signature", "R_volution PlayerOne" };
            return playerNames.Contains(playerName);
        }

        /// <summary>
        /// Builds a Folder that carries the stored credentials. A path not in UNC form is treated
        /// as a share on this machine: "/Volumes/Music" gets Host set to the local NetBIOS name and
        /// Path "\\HOST\Music". Only the last segment of the path is kept.
        /// </summary>
        public override Rvolution.Api.Common.Folder GetNetworkFolderInfo(string path, Rvolution.Api.Common.FolderType type, Rvolution.Api.Common.Results.FolderInfo folderInfoDevice)
        {
            var result = new Rvolution.Api.Common.Folder()
            {
                Path = path,
                Type = type,
                Host = folderInfoDevice.Name,
                UserName = User,
                UserCryptedPassword = CryptedPassword,
                VolumeLabel = folderInfoDevice.ToString()
            };
            
            if (!result.Path.StartsWith(@"\\"))
            {
                result.Host = GetNetbiosName();
                result.Path = $@"\\{result.Host}\{result.Path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault()}";
            }

            return result;
        }

        /// <summary>
        /// Has nothing to reload on this platform, so the method does nothing.
        /// </summary>
        public override void ReloadVolumeLabels()
        {
            
        }
    }
}

/*
 * Connects Unity C# code to a firmware plugin's static Java classes through AndroidJavaClass. It
 * creates the Java class handles lazily and caches the current Unity activity, which many calls
 * pass as their first argument. Most methods make one synchronous static call, then log any
 * exception and return a fallback such as false, null, -1 or Failed. Long-running work runs as
 * coroutines instead: one Java call starts a task, its status is polled once per frame until it
 * finishes or times out, and the result is then fetched from a companion method. Mount chains
 * these pieces: it resolves the host's IP, derives a stable folder name, gets the expected mount
 * point, then mounts or reuses it and reports a MountResult.
 */
using System.Collections;
using System.Linq;
using System.Net;
using System;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Each instance keeps its own cached Java handles. The static Instance property hands out one
    /// shared instance that is created on first access.
    /// </summary>
    internal class RvolutionPluginFirmwareBridge
    {
        /// <summary>
        /// These four handles stay null until the matching property is first read. Each one is then
        /// reused for every later call made through this instance.
        /// </summary>
        private UnityEngine.AndroidJavaClass _androidJc;
        private UnityEngine.AndroidJavaObject _activity;
        private UnityEngine.AndroidJavaClass _bridge;
        private UnityEngine.AndroidJavaClass _hashBridge;

        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read.
        /// </summary>
        private static RvolutionPluginFirmwareBridge _instance;

        private UnityEngine.AndroidJavaClass AndroidJC
        {
            get
            {
                if (_androidJc == null)
                {
                    // /!\  if the name of the other Activity changes, this needs to be modified  /!\
                    _androidJc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
                }

                return _androidJc;
            }
        }

        /// <summary>
        /// Reads the static currentActivity field of the UnityPlayer class once and caches it.
        /// Later reads return that same Java object without asking Java again. Every call that
        /// passes Activity depends on this getter.
        /// </summary>
        private UnityEngine.AndroidJavaObject Activity
        {
            get
            {
                if (_activity == null)
                {
                    _activity = AndroidJC.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
                }

                return _activity;
            }
        }

        /// <summary>
        /// Handle on the plugin's main Java Bridge class. Nearly every method in this class calls a
        /// static method on it by name.
        /// </summary>
        private UnityEngine.AndroidJavaClass Bridge
        {
            get
            {
                if (_bridge == null)
                {
                    _bridge = new UnityEngine.AndroidJavaClass("com.brimemex.valvatropluginfirmware.Bridge");
                }

                return _bridge;
            }
        }

        /// <summary>
        /// Separate Java helper class used only by GetHashEnum for its start, poll and fetch
        /// sequence.
        /// </summary>
        private UnityEngine.AndroidJavaClass HashBridge
        {
            get
            {
                if (_hashBridge == null)
                {
                    _hashBridge = new UnityEngine.AndroidJavaClass("com.brimemex.valvatropluginfirmware.Helpers.HashHelper");
                }

                return _hashBridge;
            }
        }


        /// <summary>
        /// Coroutine that hashes a file on the Java side in three steps: ComputeStart begins the
        /// work, IsHashCompleted is polled once per frame, and ComputeHash returns the value. Any
        /// exception in any step sends null to the callback and ends the coroutine. Because the
        /// callback can receive null, callers must treat null as failure.
        /// </summary>
        public IEnumerator GetHashEnum(Action<string> onActionHash, string path)
        {
            try
            {
                HashBridge.CallStatic("ComputeStart", path);
            }
            catch
            {
                onActionHash?.Invoke(null);
                yield break;
            }
            bool isCompleted = false;
            // Polling has no time limit. The loop ends only when IsHashCompleted returns true or
            // the call throws.
            while (!isCompleted)
            {
                try
                {
                    isCompleted = HashBridge.CallStatic<bool>("IsHashCompleted");
                }
                catch
                {
                    onActionHash?.Invoke(null);
                    yield break;
                }
                // Yielding null waits one frame between polls, so the main thread is not blocked
                // while Java works.
                yield return null;
            }

            try
            {
                // Only reached after completion has been reported. A throw here still reports
                // null, but the error is not logged.
                var result = HashBridge.CallStatic<String>("ComputeHash");
                onActionHash?.Invoke(result);
            }
            catch
            {
                onActionHash?.Invoke(null);
            }
        }

        #region Generic

        /// <summary>
        /// The Java side receives an int, so true is sent as 1 and false as 0.
        /// </summary>
        public void SetStartUpOnBoot(bool startOnBoot)
        {
            try
            {
                Bridge.CallStatic("SetStartup", Activity, startOnBoot ? 1 : 0);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns false both when the setting is off and when the Java call fails. Callers cannot
        /// tell these two cases apart.
        /// </summary>
        public bool GetStartUpOnBoot()
        {
            try
            {
                return Bridge.CallStatic<bool>("GetStartup", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public void SetIsPlaying(bool isPlaying)
        {
            try
            {
                Bridge.CallStatic("setIsPlaying", isPlaying);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the model string from Java, or null on failure. GetModelName and GetPlatformName
        /// share the same log-and-null pattern.
        /// </summary>
        public string GetModelName()
        {
            try
            {
                return Bridge.CallStatic<string>("getModelName");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        public string GetPlatformName()
        {
            try
            {
                return Bridge.CallStatic<string>("getPlatformName");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        #endregion

        #region Player

        /// <summary>
        /// Maps the Java boolean to a PlayErrorCode: true gives None, while false or an exception
        /// gives Failed.
        /// </summary>
        public Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode PlayVideo(string path, bool ignoreBookmark)
        {
            try
            {
                // The third and fourth Java arguments are fixed as false and "local". Only the
                // path and the ignoreBookmark flag come from the caller.
                bool success = Bridge.CallStatic<bool>("playVideo", Activity, path, false, "local", ignoreBookmark);
                if (success)
                {
                    return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.None;
                }
                else
                {
                    return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
            }
        }

        /// <summary>
        /// Plays a range of the video. beginTimer and endTimer go to Java unchanged, so their unit
        /// is whatever the Java method expects. saveBookmark is passed through as well.
        /// </summary>
        public Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode PlayVideoWithTimers(string path, int beginTimer, int endTimer, bool saveBookmark)
        {
            try
            {
                bool success = Bridge.CallStatic<bool>("playVideoWithTimers", Activity, path, beginTimer, endTimer, saveBookmark);
                if (success)
                {
                    return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.None;
                }
                else
                {
                    return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
            }
        }

        public bool VideoPlaylist(string playlist, string nameList, string currentUriVideo, int position, bool repeat, string source)
        {
            try
            {
                // The Java argument order differs from this method's parameter order:
                // currentUriVideo goes first, before playlist and nameList. Keep this order if
                // either signature changes.
                return Bridge.CallStatic<bool>("videoPlaylist", Activity, currentUriVideo, playlist, nameList, position, repeat, source);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }
        #endregion

        #region DeviceSensorsManager
        #region Devices

        /// <summary>
        /// Returns only a boolean from Java. GetSubnetServersResult reads a server list from a Java
        /// method with this same name plus Result, the naming pattern that WaitForTask relies on.
        /// </summary>
        public bool GetSubnetServers()
        {
            try
            {
                return Bridge.CallStatic<bool>("getSubnetServers");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }
        #endregion

        #region Bridge

        /// <summary>
        /// All of the capability checks in this region return false when the Java call throws. A
        /// missing Java method therefore reads as an unsupported feature, not as an error.
        /// </summary>
        public bool IsPlayResumable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayResumable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayer4K()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayer4K");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The Java method called here is isPlayer4KHdr, a different name from this wrapper's.
        /// </summary>
        public bool IsPlayerHDR()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayer4KHdr");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerDolbyVision()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerDolbyVision");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The Java method name differs from this wrapper's name, so search for the Java name when
        /// tracing it.
        /// </summary>
        public bool IsPlayerRvolutionRealtek()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerValvatroRealtek");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerAmLogic()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerAmLogic");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerZidoo()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerZidoo");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerWorksWithToken()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerWorksWithToken");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerMediaInfoAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerMediaInfoAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerBlurayMenuAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerBlurayMenuAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerMireVideoAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerMireVideoAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The only capability check in this region that takes an argument: the model name is
        /// forwarded to Java as is.
        /// </summary>
        public bool IsPlayerSharedFolderAvailable(String modelName)
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerSharedFolderAvailable", modelName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerAnimatedBackgroundsAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerAnimatedBackgroundsAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayer235VariationAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayer235VariationAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerDemoTrailerAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerDemoTrailerAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public bool IsPlayerFavouriteScenesAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isPlayerFavouriteScenesAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }

        }

        /// <summary>
        /// Returns the raw status string for a named Java task. WaitForTask compares this value
        /// against NOT_STARTED, RUNNING and COMPLETED.
        /// </summary>
        public string GetTaskStatus(string taskName)
        {
            try
            {
                return Bridge.CallStatic<string>("getTaskStatus", taskName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        public void StopTask(string taskName)
        {
            try
            {
                Bridge.CallStatic("stopTask", taskName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Returns the array Java gives back, or null when the call throws. Unlike most wrappers
        /// here, the error is logged as a full exception.
        /// </summary>
        public string[] GetUsbList()
        {
            try
            {
                return Bridge.CallStatic<string[]>("getUsbList", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        public string[] GetExternalDevices()
        {
            try
            {
                return Bridge.CallStatic<string[]>("getExternalDevices", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }
        #endregion

        #region Media

        /// <summary>
        /// Returns true only if the Java call returned without throwing. Any exception gives false,
        /// and nothing is logged.
        /// </summary>
        public bool AddTracksToPlaylist(string[] playlist)
        {
            try
            {
                // Opens a JNI local reference frame with room for 200 references around the call.
                // Local references created while the string array is marshalled to Java are then
                // released together when the frame is popped.
                UnityEngine.AndroidJNI.PushLocalFrame(200);

                Bridge.CallStatic("AddTracksToPlaylist", Activity, playlist);

                // Pops the frame opened above. IntPtr.Zero means no reference is carried out of
                // the frame.
                UnityEngine.AndroidJNI.PopLocalFrame(IntPtr.Zero);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Like PreviousMedia, success only means the Java call did not throw. The Java side's own
        /// outcome is not reported.
        /// </summary>
        public bool NextMedia()
        {
            try
            {
                Bridge.CallStatic("nextMedia");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool PreviousMedia()
        {
            try
            {
                Bridge.CallStatic("previousMedia");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Turns the Java server list into FolderInfo entries. Each string is expected to look like
        /// "name|ip". Returns null if the Java call throws or returns null, and an empty array for
        /// an empty list.
        /// </summary>
        public Rvolution.Api.Common.Results.FolderInfo[] GetSubnetServersResult()
        {
            string[] serversAndIps = null;
            try
            {
                // An exception here is logged, and the null check below then ends the method.
                serversAndIps = Bridge.CallStatic<string[]>("getSubnetServersResult");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }

            if (serversAndIps is null)
                return null;

            #region Get device Infos

            try 
            {
                string deviceOwnIPAddress = Dns.GetHostAddresses(Dns.GetHostName()).First().ToString();
            } 
            catch(Exception ex) 
            {
                UnityEngine.Debug.LogError("Something went wrong about the device network name => " + ex.Message);
            }
                
            #endregion
            // The projection runs eagerly because of ToArray. Any malformed entry therefore throws
            // out of this method instead of being skipped.
            return serversAndIps.Select((serverAndIp) =>
            {
                string[] splittedServer = serverAndIp.Split('|');
                string serverName = splittedServer[0];
                string serverIp = splittedServer[1];
                
                string deviceLink = null;
                var deviceTypeEnum = Rvolution.Api.Common.DeviceTypeEnum.Default;

                #region managed devices
                // Recognised player models are linked by IP and tagged with their own device type.
                // All other servers keep the Default type.
                if (serverName != null && RvolutionPlayerModels.IsPlayerRvolution(serverName))
                {
                    deviceLink = @"\\" + serverIp;
                    deviceTypeEnum = Rvolution.Api.Common.DeviceTypeEnum.RvolutionDevice;
                }
                else
                {
                    deviceLink = @"\\" + (serverName ?? serverIp);
                }
                #endregion

                // The IP becomes the FolderInfo name and the UNC-style link becomes its path.
                // GetSharedFolders later reads both back, trying the path first and then the name.
                var result = Rvolution.Api.Common.Results.FolderInfo.Create(
                   serverIp,
                   deviceLink,
                   Rvolution.Api.Common.Results.FolderInfoType.Server,
                   Rvolution.Api.Common.Results.BrowseStorageMethod.Shell,
                   null);
                    
                // Set after Create, so the shown name is the server name even though Name holds
                // the IP.
                result.DisplayName = serverName;
                result.Workgroup = null;
                result.DeviceTypeEnum = deviceTypeEnum;

                return result;
            }).ToArray();
        }
        #endregion
        #endregion


        #region UI

        /// <summary>
        /// Fire-and-forget call to show an image. Errors are logged by message only.
        /// </summary>
        public void ShowImage(string imageUrl)
        {
            try
            {
                Bridge.CallStatic("showImage", Activity , imageUrl);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }

        #endregion
        #region SettingsManager
        #region Generic

        public string GetVersionName()
        {
            try
            {
                return Bridge.CallStatic<string>("getVersionName", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the fifth '/'-separated segment of the Java build string, or null when there are
        /// fewer than five segments. For example, "p0/p1/p2/p3/p4/p5" gives "p4".
        /// </summary>
        public string GetAndroidBuildNumber()
        {
            try
            {
                var result = Bridge.CallStatic<string>("getAndroidBuildNumber");
                // If Java returns null, Split throws. The catch below then logs it and returns
                // null.
                var splittedResult = result.Split('/');
                if (splittedResult.Length >= 5)
                {
                    return splittedResult[4];
                }

                return null;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return null;
            }
        }

        #endregion

        #region Media
        /// <summary>
        /// Coroutine that lists the shares on a server. It resolves the server's IP, runs the Java
        /// getSharedFolders task for up to 20 seconds, and passes the share list to onResult as
        /// RemoteFolder entries. onResult gets null when resolution fails, the task fails, or it
        /// times out. If onResult is null, nothing is done.
        /// </summary>
        public IEnumerator GetSharedFolders(Rvolution.Api.Common.Results.FolderInfo folderInfo, string user, string cryptedPassword, string workgroup, Action<Rvolution.Api.Common.Results.FolderInfo[]> onResult)
        {
            // Strips every backslash from the path, so "\\NAS" becomes "NAS". This bare name is
            // used for IP lookup and to build the share paths below.
            string device = folderInfo.Path?.Replace("\\", string.Empty);

            if (onResult == null)
            {
                yield break;
            }

            // A password that cannot be decrypted is sent as an empty string, not null.
            var password = Helpers.CryptoHelper.Decrypt(cryptedPassword, "CRYPTO_KEY_PLACEHOLDER") ?? "";
            string ipAddress;
            try
            {
                // Tries the stripped path first, then FolderInfo.Name. For entries from
                // GetSubnetServersResult, Name already holds the IP.
                ipAddress = GetIpAddress(device);
                if (ipAddress == null)
                {
                    ipAddress = GetIpAddress(folderInfo.Name);
                }
                if (ipAddress == null)
                {
                    onResult.Invoke(null);
                    yield break;
                }

                // An empty or null user is replaced with a fixed guest account name before the
                // task starts.
                if (string.IsNullOrEmpty(user))
                    user = "Guest_XXXXX";
                workgroup = workgroup ?? "";
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                onResult.Invoke(null);
                yield break;
            }

            string[] shares = null;
            // Under Unity's coroutine scheduler, yielding the WaitForTask enumerator runs it to
            // completion before this coroutine continues. The lambda stores its result in shares.
            yield return this.WaitForTask<string[]>("getSharedFolders", 20f, (r) => shares = r, ipAddress, user, password, workgroup);

            // Null covers every failure in WaitForTask: start error, poll error, timeout, a
            // non-COMPLETED status, or a failed result fetch.
            if (shares == null)
            {
                onResult.Invoke(null);
                yield break;
            }

            // Construction du FolderInfo avec les infos récupérées
            Rvolution.Api.Common.Results.FolderInfo[] remoteFolders = shares.Select((shareName) =>
            {
                // Builds \\device\share from the bare device name. For device "NAS" and share
                // "Movies", this gives \\NAS\Movies.
                string path = @"\\" + device + @"\" + shareName;
                return Rvolution.Api.Common.Results.FolderInfo.Create(
                    shareName,
                    path,
                    Rvolution.Api.Common.Results.FolderInfoType.RemoteFolder,
                    Rvolution.Api.Common.Results.BrowseStorageMethod.Shell,
                    null);
            }).ToArray();

            onResult.Invoke(remoteFolders);
        }

        public bool IsValidIp(String ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
            {
                return false;
            }

            // Each dot removed shortens the string by one, so the length check holds only when
            // there are exactly three dots.
            if (ip.Length != ip.Replace(".", "").Length + 3)
            {
                return false;
            }

            IPAddress ipAddress;

            return IPAddress.TryParse(ip, out ipAddress);
        }

        /// <summary>
        /// Resolves a hostname through two Java lookups in turn. Whichever result first passes
        /// IsValidIp is returned. If neither passes, a browsing IP error is prepared and null is
        /// returned.
        /// </summary>
        public string GetIpAddress(string hostname)
        {
            try
            {
                string r = Bridge.CallStatic<string>("getIpAddress", hostname);
                if (!IsValidIp(r))
                {
                    // The second lookup runs only when the first result is null, empty, or not a
                    // dotted IPv4 string.
                    r = Bridge.CallStatic<string>("getRtkIpAddress", hostname);
                }

                if (!IsValidIp(r))
                {
                    // The error message is only prepared here. How and when it is shown is left to
                    // BrowsingErrorMessage.
                    Helpers.BrowsingHelpers.BrowsingErrorMessage.PrepareErrorMessageIfNeeded(Helpers.BrowsingHelpers.BrowsingError.Ip);

                    return null;
                }

                return r;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends a command string to Java and discards the returned string. ExecuteCommand calls
        /// the same Java method but returns its output.
        /// </summary>
        public void Command(string command)
        {
            try
            {
                Bridge.CallStatic<string>("command", command);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the bookmark string Java holds for the path, or null on failure.
        /// </summary>
        public string GetBookmark(string path)
        {
            try
            {
                return Bridge.CallStatic<string>("getBookmark", Activity, path);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        public bool IsBookmarkAvailable()
        {
            try
            {
                return Bridge.CallStatic<bool>("isBookmarkAvailable");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the string Java gives back for the mounted ISO, or null on failure. UMountIso
        /// takes no path and only reports a boolean.
        /// </summary>
        public string MountIso(string filename)
        {
            try
            {
                return Bridge.CallStatic<string>("mountIso", Activity, filename);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        public bool UMountIso()
        {
            try
            {
                return Bridge.CallStatic<bool>("uMountIso", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns None only when Java returns true. needMount is passed through, so the caller
        /// decides whether Java should mount the image first.
        /// </summary>
        public Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode LaunchBlurayMenu(string path, bool needMount)
        {
            try
            {
                bool result = Bridge.CallStatic<bool>("launchBlurayMenu", Activity, path, needMount);
                if (result)
                {
                    return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.None;
                }
                return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return Assets.Scripts.Helpers.PlayerHelpers.PlayErrorCode.Failed;
            }
        }

        public bool IsPackageInstalled(string packageName)
        {
            try
            {
                return Bridge.CallStatic<bool>("isPackageInstalled", Activity, packageName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return false;
            }
        }

        //Name displayed on screen
        public string GetDisplayName()
        {
            try
            {
                return Bridge.CallStatic<string>("getDisplayName");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns false both when Java reports a failure to start the package and when the call
        /// throws.
        /// </summary>
        public bool StartApk(string packageName)
        {
            try
            {
                return Bridge.CallStatic<bool>("startApk", Activity, packageName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Thin coroutine over WaitForTask with a 60-second limit. onResult gets the media info
        /// string, or null on any failure or timeout. A null onResult makes it return at once.
        /// </summary>
        public IEnumerator GetMediaInfo(string source, Action<string> onResult)
        {
            yield return this.WaitForTask<string>("getMediaInfo", 60f, onResult, source);
        }
        #endregion
        #region Devices

        /// <summary>
        /// Returns -1 on failure. Callers must check for that before treating the value as a real
        /// amount of space.
        /// </summary>
        public long GetAvailableSpace()
        {
            try
            {
                return Bridge.CallStatic<long>("getAvailableSpace");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return -1;
            }
        }

        public string GetPackageVersion(string packageFullName)
        {
            try
            {
                return Bridge.CallStatic<string>("getPackageVersion", Activity, packageFullName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        public string GetMacAddress()
        {
            try
            {
                return Bridge.CallStatic<string>("getMacAddress");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns -1 on failure, which is outside any value Java would return as a valid setting.
        /// </summary>
        public int GetTvSystem()
        {
            try
            {
                return Bridge.CallStatic<int>("getTvSystem", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// The boolean returned by Java is discarded, so callers cannot tell whether the change was
        /// applied.
        /// </summary>
        public void SetTvSystem(int tvSystem)
        {
            try
            {
                Bridge.CallStatic<bool>("setTvSystem", Activity, tvSystem);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Like SetTvSystem, the Java boolean is discarded and only exceptions are logged.
        /// </summary>
        public void Install(string path)
        {
            try
            {
                Bridge.CallStatic<bool>("install", Activity, path);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }

        public string GetRemoteModel()
        {
            try
            {
                return Bridge.CallStatic<string>("getRemoteModel");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }

        public bool IsVideoCanceled()
        {
            try
            {
                return Bridge.CallStatic<bool>("isVideoCanceled");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return false;
            }
        }
        #endregion
        #endregion
        #region MediaInfoHelper
        #region MediaInfo

        /// <summary>
        /// Same Java command method as Command, but the output is returned. Null means the call
        /// threw.
        /// </summary>
        public string ExecuteCommand(string command)
        {
            try
            {
                return Bridge.CallStatic<string>("command", command);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return null;
            }
        }
        #endregion

        #region Vignette

        /// <summary>
        /// Runs the Java thumbnail task for up to 60 seconds. The time value is boxed into the
        /// params array as a long, so the Java method must accept a long in that position.
        /// </summary>
        public IEnumerator TakeVideoThumbnail(string mediaPath, long thumbnailTimeInSecond, string ffmpegPath, string thumbnailEndPath, Action<string> onResult)
        {
            yield return WaitForTask<string>("takeVideoThumbnail", 60f, onResult, mediaPath, thumbnailTimeInSecond, ffmpegPath, thumbnailEndPath);
        }
        #endregion
        #region FavouriteScenes

        /// <summary>
        /// Converts the Java boolean to an ErrorCode. False and an exception both give Failed.
        /// </summary>
        public Rvolution.Api.Common.ErrorCode StartRecordingFavouriteScene()
        {
            try
            {
                bool success = Bridge.CallStatic<bool>("startRecordingFavouriteScene", Activity);
                if (success)
                {
                    return Rvolution.Api.Common.ErrorCode.Success;
                }
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
        }

        /// <summary>
        /// Returns the string array from the Java result method, or null when the call throws.
        /// </summary>
        public string[] GetStartRecordingFavouriteSceneResult()
        {
            try
            {
                return Bridge.CallStatic<string[]>("getStartRecordingFavouriteSceneResult");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Both timer values go to Java unchanged. Only the boolean outcome is mapped to Success or
        /// Failed.
        /// </summary>
        public Rvolution.Api.Common.ErrorCode StartVideoTimer(int startTimer, int endTimer)
        {
            try
            {
                bool success = Bridge.CallStatic<bool>("startVideoTimer", startTimer, endTimer);
                if (success)
                {
                    return Rvolution.Api.Common.ErrorCode.Success;
                }
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
        }

        public Rvolution.Api.Common.ErrorCode StopFavouriteScene()
        {
            try
            {
                bool success = Bridge.CallStatic<bool>("stopFavouriteScene");
                if (success)
                {
                    return Rvolution.Api.Common.ErrorCode.Success;
                }
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return Rvolution.Api.Common.ErrorCode.Failed;
            }
        }
        #endregion
        #endregion
        #region DevicesApp
        #region Generic

        /// <summary>
        /// Returns false on failure, so a broken Java call looks like a fresh start rather than a
        /// resumed one.
        /// </summary>
        public bool IsResumingPreviousAppState()
        {
            try
            {
                return Bridge.CallStatic<bool>("isResumingPreviousAppState", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return false;
            }
        }

        public void ScheduleRestart()
        {
            try
            {
                Bridge.CallStatic("scheduleRestart", Activity);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Created on first access and returned on every access after that. Other classes reach
        /// this bridge through this property.
        /// </summary>
        public static RvolutionPluginFirmwareBridge Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RvolutionPluginFirmwareBridge();
                }

                return _instance;
            }
        }

        #region Mount view, Unmount

        /// <summary>
        /// Coroutine that mounts a network share and reports a MountResult. path must have at least
        /// two segments, host then share, or reading index 1 throws. If the IP or expected path
        /// cannot be found, no mount is tried and the error code comes from a null result, which is
        /// Failed.
        /// </summary>
        public IEnumerator Mount(string path, string host, string username, string cryptedPassword, Action<Helpers.PathHelpers.MountResult> mountResultAction)
        {
            Helpers.PathHelpers.MountResult result = new Helpers.PathHelpers.MountResult();
            string expectedMountedPath = null;
            string mountResult = null;

            // Both slash kinds are separators and empty segments are dropped.
            // "\\host\share\movies\a.mkv" becomes [host, share, movies, a.mkv].
            var splittedSourcePath = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            var sharedFolderName = splittedSourcePath[1];

            var ip = GetIpAddress(host);
            if (!String.IsNullOrEmpty(ip))
            {
                // Gives a stable folder name: a fixed prefix plus the first 8 characters of a SHA1
                // over host, share, user and encrypted password. The same inputs always give the
                // same name, so a remount can reuse an existing mount point.
                var desiredFolderName = "valvatro_" + Assets.Scripts.Framework.Sha1Helper.ComputeSHA1FromUTF8(
                    host + sharedFolderName + username + cryptedPassword).Substring(0, 8);

                // Java works out where the mount should land. This value is later compared with
                // the actual mount result to decide success.
                expectedMountedPath = GetExpectedMountPath(ip, sharedFolderName, desiredFolderName);
                if (expectedMountedPath != null)
                {
                    var mountEnumerator = MountSharedFolderCoroutine(host, ip, sharedFolderName, username, cryptedPassword, expectedMountedPath, (r) => mountResult = r);
                    // Drives the inner coroutine by hand, one MoveNext per frame. This works
                    // because the inner coroutines only yield null, so no yielded value is lost.
                    while (mountEnumerator.MoveNext())
                    {
                        yield return null;
                    }
                }
            }

            // Success needs the returned path to match the expected path exactly. Any other
            // non-null string is treated as an error keyword.
            if (mountResult != null && mountResult == expectedMountedPath)
            {
                result.MountedPath = CompleteMountedPath(mountResult, splittedSourcePath);
                result.MountErrorCode = Helpers.PathHelpers.MountErrorCode.Mounted;
                mountResultAction?.Invoke(result);
                yield break;
            }

            // Reached on every failure path, including when mountResult is still null because no
            // mount was tried.
            result.MountErrorCode = GetMountErrorCode(mountResult);
            mountResultAction?.Invoke(result);
        }


        #region Mount => call
        private string GetExpectedMountPath(string ip, string shareFolderName, string desiredFolderName)
        {
            try
            {
                return Bridge.CallStatic<String>("getExpectedMountPath", ip, shareFolderName, desiredFolderName);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// True only when the directory exists and already holds at least one file or subdirectory.
        /// Any exception, including one from a null path, gives false.
        /// </summary>
        private bool IsMountedPathAlreadyExists(string expectedMountedPath)
        {
            try
            {
                var di = new System.IO.DirectoryInfo(expectedMountedPath);
                return System.IO.Directory.Exists(expectedMountedPath)
                    && (di.GetDirectories().Any() || di.GetFiles().Any());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reuses a mount point that already has content. Otherwise it asks Java to mount and then
        /// polls for the result. A Java mount call that returns false reports null at once.
        /// </summary>
        private IEnumerator MountSharedFolderCoroutine(string host, string ip, string shareFolderName, string username, string cryptedPassword, string expectedMountedPath, Action<string> onMountResult)
        {
            try
            {
                if (IsMountedPathAlreadyExists(expectedMountedPath))
                {
                    onMountResult?.Invoke(expectedMountedPath);
                    yield break;
                }
                else if (!InitiateMount(host, ip, shareFolderName, username, cryptedPassword, expectedMountedPath))
                {
                    onMountResult?.Invoke(null);
                    yield break;
                }
            }
            catch(Exception ex)
            {
                // After an exception the error is logged and the coroutine still goes on to poll
                // for a mount result.
                UnityEngine.Debug.LogError("error code  ex : " + ex);
            }
            
            var resultEnumerator = GetMountResultCoroutine(expectedMountedPath, onMountResult);
            while (resultEnumerator.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Builds the share as //ip/share and calls the Java mount method with the decrypted
        /// password. The boolean only says whether the mount was started.
        /// </summary>
        private bool InitiateMount(string host, string ip, string shareFolderName, string username, string cryptedPassword, string expectedMountedPath)
        {
            string sharedFolder = "//" + ip + "/" + shareFolderName;
            string destinationFolder = expectedMountedPath;
            string deviceName = host;
            string deviceUser = username;
            // Unlike GetSharedFolders, a failed decryption is passed to Java as is, with no
            // fallback to an empty string.
            string password = Helpers.CryptoHelper.Decrypt(cryptedPassword, "CRYPTO_KEY_PLACEHOLDER");
            
            return Bridge.CallStatic<bool>("mount", Activity, sharedFolder, destinationFolder, deviceName, deviceUser, password);
        }        

        /// <summary>
        /// Polls getMountResult once per frame for up to 5 seconds of Time.time, which only
        /// advances between frames. If no result arrives, a mount point that already has content
        /// still counts as mounted.
        /// </summary>
        private IEnumerator GetMountResultCoroutine(string expectedMountedPath, Action<string> onMountResult)
        {
            string mountResult = null;
            var timeout = 5f;
            var startTime = UnityEngine.Time.time;

            // Stops on the first non-null reply. An empty string counts as a reply and also ends
            // the loop.
            while (mountResult == null && UnityEngine.Time.time - startTime < timeout)
            {
                mountResult = Bridge.CallStatic<string>("getMountResult");
                yield return null;
            }

            // Covers a mount that completed but returned no result string, by checking the target
            // folder directly.
            if (string.IsNullOrEmpty(mountResult) && IsMountedPathAlreadyExists(expectedMountedPath))
            {
                mountResult = expectedMountedPath;
            }

            onMountResult?.Invoke(mountResult);
        }

        /// <summary>
        /// Adds back the part of the source path below the share. With [host, share, movies, a.mkv]
        /// and mount point M, the result is M/movies/a.mkv. Paths that end at the share are
        /// returned unchanged.
        /// </summary>
        private string CompleteMountedPath(string mountResult, string[] splittedSourcePath)
        {
            // adding the source except the shared folder and the ip address
            string missingPath = string.Join("/", splittedSourcePath.Skip(2).ToArray());
            if (!string.IsNullOrWhiteSpace(missingPath))
                mountResult = mountResult + "/" + missingPath;

            return mountResult;
        }

        /// <summary>
        /// Maps error keywords returned by the mount to error codes. "Permission" means bad
        /// credentials, "Invalid" means a bad host name, and "No" means a bad shared folder. Every
        /// other value, including null, maps to Failed.
        /// </summary>
        private Helpers.PathHelpers.MountErrorCode GetMountErrorCode(string mountResult)
        {
            switch (mountResult)
            {
                case "Permission":
                    return Helpers.PathHelpers.MountErrorCode.BadCredentials;
                case "Invalid":
                    return Helpers.PathHelpers.MountErrorCode.BadHostName;
                case "No":
                    return Helpers.PathHelpers.MountErrorCode.BadSharedFolder;
                case "Operation":
                    return Helpers.PathHelpers.MountErrorCode.Failed;
                default:
                    return Helpers.PathHelpers.MountErrorCode.Failed;
            }
        }
        #endregion
        #endregion
 
        #region Coroutine

        /// <summary>
        /// Generic Java task runner. It calls taskName with args, polls getTaskStatus until the
        /// status leaves NOT_STARTED or RUNNING or the timeout passes, then fetches taskName plus
        /// Result. For example, getMediaInfo is read from getMediaInfoResult. onResult is called
        /// exactly once, with null on any failure; T must be a reference type so that null is
        /// valid.
        /// </summary>
        public IEnumerator WaitForTask<T>(string taskName, float timeout, Action<T> onResult, params object[] args) where T : class
        {
            // With no callback there is nobody to receive the outcome, so the task is not even
            // started.
            if (onResult == null)
            {
                yield break;
            }

            try
            {
                // The params array is expanded into the Java call's arguments, so its order must
                // match the Java method's signature.
                Bridge.CallStatic(taskName, args);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                onResult.Invoke(null);
                yield break;
            }

            var startTime = UnityEngine.Time.time;
            var status = "NOT_STARTED";

            // Timing starts only after the start call returns. If the limit passes while the
            // status is still RUNNING, the result is treated as a failure.
            while ((status == "NOT_STARTED" || status == "RUNNING") && UnityEngine.Time.time - startTime < timeout)
            {
                try
                {
                    status = Bridge.CallStatic<string>("getTaskStatus", taskName);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                    onResult.Invoke(null);
                    yield break;
                }

                yield return null;
            }

            // Any final status other than COMPLETED gives null, whether it is a failure status or
            // a timeout.
            if (status != "COMPLETED")
            {
                onResult.Invoke(null);
                yield break;
            }
            try
            {
                // The result method name is always the task name plus Result, so every Java task
                // used here needs a matching method with that name.
                T result = Bridge.CallStatic<T>(taskName + "Result");
                onResult.Invoke(result);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                onResult.Invoke(null);
                yield break;
            }
        }
        #endregion
    }
}

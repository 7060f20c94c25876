/*
 * Holds the client's shared state and helpers behind one lazily created singleton. The
 * configuration and the resumable auth data are read from JSON on disk on first access. The
 * session holds flags for behaviour mode, roles, trial mode and parental control. The cloud server
 * host is derived from a remote version file that is cached for six hours. Pictures flow from
 * GetSprite through a JPEG disk cache keyed by name and size, and a miss is filled by a URL
 * download or a picture request before the cache is read again. ScanOptimized walks a media folder
 * breadth-first and fills a hash-keyed dictionary, applying known paths, known errors and trial
 * quotas.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ArabicSupport;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.Security;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using Assets.Scripts.UI.Application.PopUp.ScanAndAdd;
using JsonFx.Json;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Helpers;
using Rvolution.Api.Common.Licence;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;
using RvolutionSoundtrackHelper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Group = Rvolution.Api.Common.Group;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Reached through Instance. Most members are per-instance, but the cloud version, its check
    /// time and the server URL are static, so they survive Reset.
    /// </summary>
    internal class RvolutionBusiness
    {
        /// <summary>
        /// Created on the first Instance read, under Lock. Reset nulls it, so the next read builds
        /// a fresh object whose Configuration is read from disk again.
        /// </summary>
        private static RvolutionBusiness _instance;
        /// <summary>
        /// Starts as the local UnityVersion.Version. GetCurrentCloudVersion returns it whenever the
        /// remote version file can't be fetched or parsed.
        /// </summary>
        private static Version _cloudVersion = new Version(UnityVersion.Version);
        /// <summary>
        /// Filled once by CloudServerUrl or overwritten by SetServerUrl. Being static, it is shared
        /// by every instance built after a Reset.
        /// </summary>
        private static string _cloudServerUrl = null;
        private DeviceLicenceFile _deviceLicenceFile;

        /// <summary>
        /// When set to true, each web service request returns an int indicating how much seconds ago, the results have been cached.
        /// This is be used for unit testing only (in order to check if the cache has cached the right results).
        /// </summary>
        public bool PutRequestResultsInCache = false;

        /// <summary>
        /// Created on first access by OpenUrlTriggered, so the property never yields null and
        /// listeners added before any OnOpenUrl call are kept.
        /// </summary>
        private UnityEvent _openUrlTriggered;
        public UnityEvent OpenUrlTriggered { get
            {
                if (_openUrlTriggered == null)
                {
                    _openUrlTriggered = new UnityEvent();
                }
                return _openUrlTriggered;
            }}

        /// <summary>
        /// Filled by ParseLaunchUrl with lowercased keys. Entries accumulate across calls and are
        /// never removed, and a later value for the same key replaces the earlier one.
        /// </summary>
        private Dictionary<string,string> _launchArguments;
        public Dictionary<string, string> LaunchArguments
        {
            get
            {
                if (_launchArguments == null)
                {
                    _launchArguments = new Dictionary<string, string>();
                }
                return _launchArguments;
            }
        }

        /// <summary>
        /// MinValue makes the first GetCurrentCloudVersion call fetch, because MinValue plus six
        /// hours is always earlier than the current time.
        /// </summary>
        private static DateTime _lastCheckCloudVersion = DateTime.MinValue;

        /// <summary>
        /// Get rvolution cloud latest version.
        /// In case of problem we return local framework version (Developer has to upload new server runtime)
        /// </summary>
        /// <returns></returns>
        public static Version GetCurrentCloudVersion()
        {
            // Reuses the cached version for six hours after the last successful parse. For
            // example, a check at 10:00 UTC serves every call until 16:00 without a request. A
            // failed fetch leaves the timestamp unchanged, so every call retries until a parse
            // succeeds.
            if (_lastCheckCloudVersion.AddHours(6) > DateTime.UtcNow)
            {
                return _cloudVersion;
            }
            var helper = new WebRequestHelper();
            // A null or non-version response makes the Version constructor below throw. The empty
            // catch then keeps the previous _cloudVersion.
            var result = helper.GetStringUtf8("http://cloud-storage.example/download/cloud-version.txt", null, null, 10000, null, null);
            try
            {
                var version = new Version(result);
                // The timestamp is set before the comparison, so even when the local version wins,
                // the remote file is not requested again for six hours.
                _lastCheckCloudVersion = DateTime.UtcNow;

                var localVersion = new System.Version(UnityVersion.Version);

                // If the local version of the VNP is superior to the MP cloud
                if (localVersion > version)
                {
                    return localVersion;
                }

                _cloudVersion = version;
            }
            catch (Exception)
            {
            }

            return _cloudVersion;
        }

        /// <summary>
        /// The helper executable lives under the streaming assets folder, so its location follows
        /// the platform's streaming assets path.
        /// </summary>
        public static string WinProcessHandlerPath
        {
            get
            {
                return Application.streamingAssetsPath + "/Windows/Various/WinProcessHandler.exe";
            }
        }

        public static string CloudServerUrl
        {
            get
            {
                // Built from the major and minor parts of the cloud version; for example, version
                // 3.4.2 yields a host name containing "3-4". Once built it is kept, so a later
                // version change has no effect until SetServerUrl assigns a blank value or the
                // process restarts.
                if (string.IsNullOrWhiteSpace(_cloudServerUrl))
                {
                    var version = GetCurrentCloudVersion();
                    //Change This Line to Deploy Another Version of Rvolution Server
                    _cloudServerUrl = string.Format("media-server-{0}-{1}.cloud.example", version.Major, version.Minor);
                }
                return _cloudServerUrl;
            }
        }

        /// <summary>
        /// An empty or whitespace url makes the next CloudServerUrl read rebuild the host from the
        /// cloud version.
        /// </summary>
        public void SetServerUrl(string url)
        {
            _cloudServerUrl = url;
        }

        /// <summary>
        /// Used as the port in the sign-in link built by ShowRvolutionNasStats.
        /// </summary>
        internal const int CloudServerPort = 443;

        internal const int ValCompression = 100;

        /// <summary>
        /// Also the port given to a freshly created default Configuration.
        /// </summary>
        public const int BroadcastPort = 8777;

        public bool IsRvolutionCloud
        {
            get
            {
                // Reading Configuration here can trigger the one-time disk load when it hasn't
                // happened yet.
                return Configuration.ServerRuntimeType == ServerRuntimeType.RvolutionCloud;
            }
        }

        public bool IsRvolutionNas
        {
            get
            {
                return Configuration.ServerRuntimeType == ServerRuntimeType.RvolutionNas;
            }
        }

        /// <summary>
        /// On parle de l'installeur avec la regle des collections
        /// </summary>
        public bool InternalScan = false;


        public Group PreviousGroupSelected;

        public SharedCollectionResult[] Shared;


        // We use a lock shared object to synchronise execution between two points in our application :
        // 1 - When the configuration is reading from disk
        // 2 - When the configuration resumingAuthStepData is reading from disk
        private static readonly object Lock = new object();

        /// <summary>
        /// Both cached objects below are loaded lazily under Lock and stay cached for the life of
        /// the instance; only Reset, by dropping the instance, causes them to be read again.
        /// </summary>
        private Configuration _configuration = null;
        private Auth.ResumingAuthStepData _resumingAuthStepData = null;
        public Configuration Configuration
        {
            get
            {
                // The lock makes concurrent first readers wait while one thread reads and
                // deserialises the file; the others then get the cached object.
                lock (Lock)
                {
                    if (_configuration != null)
                    {
                        return _configuration;
                    }

                    // A missing file and malformed JSON both lead to the default object below; an
                    // exception is only logged.
                    try
                    {
                        if (File.Exists(BusinessPath.Instance.ConfigurationPath))
                        {
                            var jsonString = File.ReadAllText(BusinessPath.Instance.ConfigurationPath);
                            _configuration = JsonReader.Deserialize<Configuration>(jsonString);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }

                    if (_configuration == null)
                    {
                        // The default uses loopback, BroadcastPort and a new random DeviceId. It
                        // is not written to disk here, so unless SaveConfiguration runs, the next
                        // start generates a different DeviceId.
                        _configuration = new Configuration
                        {
                            Ip = "127.0.0.1",
                            Port = BroadcastPort,
                            DeviceId = Guid.NewGuid(),
                            DoneSequences = new Dictionary<string, bool>(),
                        };
                    }
                    return _configuration;
                }
            }
        }
        private string _lastTypedEmail;
        /// <summary>
        /// Same lazy pattern as Configuration, read from PreviousAppStatePath; a missing or
        /// unreadable file yields an empty ResumingAuthStepData.
        /// </summary>
        public ResumingAuthStepData ResumingAuthStepData
        {
            get
            {
                lock (Lock)
                {
                    if (_resumingAuthStepData != null)
                    {
                        return _resumingAuthStepData;
                    }

                    try
                    {
                        if (File.Exists(BusinessPath.Instance.PreviousAppStatePath))
                        {
                            var jsonString = File.ReadAllText(BusinessPath.Instance.PreviousAppStatePath);
                            _resumingAuthStepData = JsonReader.Deserialize<ResumingAuthStepData>(jsonString);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    if (_resumingAuthStepData == null)
                    {
                        _resumingAuthStepData = new ResumingAuthStepData();
                    }
                    return _resumingAuthStepData;
                }
            }
        }

        public string LastTypedEmail
        {
            get
            {
                // A null assignment is turned into an empty string on the next read, so callers
                // never receive null.
                if (_lastTypedEmail == null)
                {
                    _lastTypedEmail = "";
                }
                return _lastTypedEmail;
            }
            set { _lastTypedEmail = value; }
        }

        public string LastTypedPassword = "";

        public Guid AuthKey
        {
            get
            {
                // The stored string is parsed on every read. A null, empty or malformed value
                // throws inside the Guid constructor and is reported as Guid.Empty.
                try
                {
                    return new Guid(Configuration.AuthKey);
                }
                catch (Exception)
                {
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// A session is open once an auth key is stored.
        /// </summary>
        public bool IsLoggedIn
        {
            // Thus a missing or unparsable stored key counts as logged out.
            get { return AuthKey != Guid.Empty; }
        }

        public bool IsCurrentUserAdminOrTester
        {
            // Role checks are exact matches against RoleNames, and a null RoleNames means no roles
            // at all.
            get { return RoleNames != null && (RoleNames.Contains("Admin") || RoleNames.Contains("Test")); }
        }

        public bool IsCurrentUserAlphaTester
        {
            get { return RoleNames != null && RoleNames.Contains("AlphaTester"); }
        }

        public bool IsCurrentUserAdmin
        {
            get { return RoleNames != null && RoleNames.Contains("Admin"); }
        }

        /// <summary>
        /// Set from outside this class. ScanOptimized and IsTrialLimitReached use it to decide
        /// whether per-folder-type quotas are counted and enforced.
        /// </summary>
        public bool IsCurrentUserInTrialMode { get; set; }
        public bool IsAnyRvolutionPlayerTokenRegistered { get; set; }

        public bool AutoConnect = true;

        public string[] RoleNames { get; set; }

        /// <summary>
        /// Null means the session follows Configuration.RvolutionBehaviourMode. A non-null value
        /// overrides it for this instance only and is never written to the configuration.
        /// </summary>
        private RvolutionBehaviourModeEnum? _currentBehaviour = null;
        public RvolutionBehaviourModeEnum CurrentBehaviour
        {
            get
            {
                if (_currentBehaviour == null)
                {
                    return Configuration.RvolutionBehaviourMode;
                }
                return _currentBehaviour.Value;
            }
            set
            {
                _currentBehaviour = value;
            }
        }

        public void ResetBehaviour()
        {
            // Clearing the override makes CurrentBehaviour fall back to the configured mode.
            _currentBehaviour = null;
        }

        /// <summary>
        /// Puts the session in another behaviour mode (the codes of the About and restrict-mode
        /// screens).
        /// </summary>
        public void ChangeCurrentMode(RvolutionBehaviourModeEnum mode)
        {
            CurrentBehaviour = mode;
        }

        /// <summary>
        /// Tradeshow mode is the PublicShowcase behaviour: switches into it, or out of it back to
        /// the configured mode.
        /// </summary>
        public void SwitchTradeshowMode()
        {
            // Leaving PublicShowcase clears the override instead of restoring any earlier
            // override. A mode set earlier through ChangeCurrentMode is therefore lost after a
            // round trip.
            if (CurrentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase)
            {
                ResetBehaviour();
            }
            else
            {
                CurrentBehaviour = RvolutionBehaviourModeEnum.PublicShowcase;
            }
        }

        public string Collection 
        {
            get { return Configuration.LastCollectionUsed; }
        }

        /// <summary>
        /// Assigned from outside. Theme variation listing, IsParentalControlConfigured,
        /// SetParentalCode, CheckParentalCode and CleanFolderDuplicates dereference it, so it must
        /// be assigned before they run.
        /// </summary>
        public Rvolution.Api.Common.Settings Settings { get; set; }

        /// <summary>
        /// GetSprite's theme branch and SaveCurrentThemeSettingsToJson read AssetsPackageName from
        /// it, so it must be set before those paths are taken.
        /// </summary>
        public ThemeSettings ThemeSettings { get; set; }

        public static RvolutionBusiness Instance
        {
            get
            {
                // The shared Lock makes concurrent first readers receive the same instance.
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new RvolutionBusiness();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Only the singleton reference is dropped. The next Instance read builds a new object,
        /// which reloads Configuration and ResumingAuthStepData from disk, while the static cloud
        /// version and server URL caches remain.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
            var path = BusinessPath.Instance.PersistentDataPath;
        }

        private DateTime? _lastTimeOut = null;

        public void DisplayTimeoutOnCurrentContext()
        {
            // Throttles the message. A call shows it only when the previous call came more than 10
            // seconds earlier. Because the time is updated on every call, including suppressed
            // ones, timeouts arriving every 5 seconds show only the first message.
            if (!_lastTimeOut.HasValue || (DateTime.Now - _lastTimeOut.Value).TotalSeconds > 10)
            {
                // This class isn't a MonoBehaviour, so the coroutine is started on the
                // RootController instance.
                RootController.Instance.StartCoroutine(DisplayTimeoutOnCurrentContextCoroutine());
            }

            _lastTimeOut = DateTime.Now;
        }

        public IEnumerator DisplayTimeoutOnCurrentContextCoroutine()
        {
            // The connectivity check must finish before IsInternetActive is read below.
            yield return NoInternetWarnerComponent.Instance.CheckForInternetConnection();
            // No internet maps to NoInternet, which has no case and shows nothing. With internet,
            // the cloud runtime maps to CloudDown and every other runtime maps to
            // ServerDownOrSleeping.
            switch (NoInternetWarnerComponent.Instance.IsInternetActive ?
                (IsRvolutionCloud ? TimeoutTypes.CloudDown : TimeoutTypes.ServerDownOrSleeping) : TimeoutTypes.NoInternet)
            {
                case TimeoutTypes.CloudDown:
                    NotificatorComponent.Instance.Show("Messages.TimeoutCloud", NotificationType.Information);
                    break;
                case TimeoutTypes.ServerDownOrSleeping:
                    NotificatorComponent.Instance.Show("Messages.Timeout", NotificationType.Information);
                    break;
            }
        }

        public IEnumerator CheckConnection(Action<TimeoutTypes> restResult)
        {
            yield return NoInternetWarnerComponent.Instance.CheckForInternetConnection();
            // Same classification as the timeout message, handed to the callback without showing
            // anything; a null callback is accepted.
            var result = NoInternetWarnerComponent.Instance.IsInternetActive ?
                (IsRvolutionCloud ? TimeoutTypes.CloudDown : TimeoutTypes.ServerDownOrSleeping) : TimeoutTypes.NoInternet;
            if (restResult != null)
            {
                restResult.Invoke(result);
            }
        }

        /// <summary>
        /// Caches downloads as "&lt;key&gt;_&lt;width&gt;x&lt;height&gt;.jpg" in the
        /// DownloadedPicture folder. It reads the cache, downloads on a miss, then reads the cache
        /// again. onPicture is not called at all when no texture results.
        /// </summary>
        public IEnumerator DownloadPicture(string url, int width, int height, Action<Texture2D> onPicture)
        {
            var result = default(Texture2D);

            var invalidChars = System.IO.Path.GetInvalidFileNameChars();
            var filenameWithoutCharInvalid = new String(url.Where(x => !invalidChars.Contains(x)).ToArray());

            //if is in cache, return picture
            yield return GetFromCache(filenameWithoutCharInvalid, PictureTypeEnum.DownloadedPicture, width, height,
                (d) =>
                {
                    result = d;
                });

            //If not is in cache
            if (result == null)
            {
                var path =
                BusinessPath.Instance.GetContextualPath(string.Format("{0}", PictureTypeEnum.DownloadedPicture));

                // This name must match the one GetFromCache builds, or the reread after the
                // download would not find the file.
                var fileName = string.Format("{0}_{1}x{2}.jpg", filenameWithoutCharInvalid, width, height);
                var filePath = Path.Combine(path, fileName);

                //Download
                yield return PictureDownloadManager.Instance.AskDownloadFromUrl(url, filePath);

                //if is in cache, return picture downloaded
                yield return GetFromCache(filenameWithoutCharInvalid, PictureTypeEnum.DownloadedPicture, width, height,
                    (d) =>
                    {
                        result = d;
                    });
            }

            if (result != null)
            {
                onPicture(result);
            }
        }

        /// <summary>
        /// Builds an avatar URL from the lowercase hex MD5 of the email's UTF-8 bytes. The email is
        /// hashed exactly as given, with no trimming or lowercasing. The d=404 parameter asks for
        /// an HTTP 404 instead of a default image when no avatar exists.
        /// </summary>
        public string GetGravatarUrl(string email)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("https://www.gravatar.com/avatar/");
            // First we need to initialise our hash service
            MD5 md5Hasher = new MD5CryptoServiceProvider();

            // Now lets generate our hash using our string
            byte[] data = md5Hasher.ComputeHash((new UTF8Encoding()).GetBytes(email));

            // If you print your data Array, you will see numbers like [0] = 255, this is not helpful as it is a byte[] and not a string!
            for (int i = 0; i < data.Length; i++)
            {
                // Here, we iterate through our array and convert each number into its Hexadecimal value.
                // If you take the values and look them up in a ASCII map, you will see that it is no longer numbers
                // but a coded value
                sb.Append(data[i].ToString("x2"));
            }

            // Attach the pre-filled s value, and your gravatar image will appear if the email is used.
            sb.Append("?&d=404");

            return sb.ToString();
        }

        /// <summary>
        /// A null callback makes the method do nothing. A file that fails to load is reported as a
        /// null sprite. A loaded texture becomes a sprite with a centred pivot at 96 pixels per
        /// unit.
        /// </summary>
        public IEnumerator GetSpriteFromPictureFileCoroutine(string path, Action<Sprite> onSpriteLoaded)
        {
            if (onSpriteLoaded == null)
            {
                yield break;
            }

            Texture2D textureLoaded = null;
            yield return GetTexture2DFromPictureFile(path,
                result =>
                {
                    textureLoaded = result;
                });

            if (textureLoaded == null)
            {
                onSpriteLoaded(null);
                yield break;
            }

            onSpriteLoaded(Sprite.Create(textureLoaded, new Rect(0f, 0f, textureLoaded.width, textureLoaded.height), new Vector2(0.5f, 0.5f), 96f));
        }

        public IEnumerator GetTexture2DFromPictureFile(string path, Action<Texture2D> onTextureLoaded)
        {
            if (onTextureLoaded == null)
            {
                yield break;
            }
            var www = new WWW("file://" + path);
            while (!www.isDone && www.error == null)
            {
                yield return null;
            }
            if (www.error != null)
            {
                Debug.LogError(www.error);
                onTextureLoaded(null);
                yield break;
            }

            try
            {
                var texture = www.textureNonReadable;

                // DeviceHelper decides from the width and height whether the device can show the
                // picture; a rejected picture is reported as null.
                if (!DeviceHelper.Instance.IsPictureSupported(texture.width, texture.height))
                {
                    onTextureLoaded(null);
                    yield break;
                }

                onTextureLoaded(texture);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public IEnumerator GetSpriteFromBundle(string name, Action<Sprite> onResult)
        {
            yield return Prefabs.Instance.GetSpriteFromBundle(name, onResult);
        }

        /// <summary>
        /// Only two prefixes produce a sprite. "component/Themes/" goes to the theme manager.
        /// "Resources/" is stripped and loaded with Resources.Load, which yields null when nothing
        /// is found. Every other name returns null.
        /// </summary>
        public Sprite GetSpriteFromResource(string nameOrHash)
        {
            //Invalid call
            if (nameOrHash == null)
            {
                return null;
            }
            Sprite sprite = null;

            // Sprite in component/Themes have been exported with Unity3D as Resources
            if (nameOrHash.StartsWith("component/Themes/"))
            {
                return RvolutionVideoThemeManager.GetThemedSprite(nameOrHash);
            }

            if (nameOrHash.StartsWith("Resources/"))
            {
                // Replace removes every occurrence, not just the prefix. For example,
                // "Resources/a/Resources/b" loads "a/b".
                nameOrHash = nameOrHash.Replace("Resources/", "");
                try
                {
                    sprite = Resources.Load<Sprite>(nameOrHash);
                }
                catch
                {
                    Debug.Log("Fail to load : " + nameOrHash);
                    // The failure is logged and then rethrown to the caller.
                    throw;
                }
            }

            return sprite;
        }

        /// <summary>
        /// Picks the source from nameOrHash. A "component/Themes/" name is loaded from Resources
        /// under the current theme package. An http name is downloaded through DownloadPicture.
        /// Anything else is treated as a hash: the cache is read first, and on a miss the picture
        /// is requested and the cache read again. onCompleted runs only when a sprite was produced.
        /// </summary>
        public IEnumerator GetSprite(
            // can be a url, a resource found in component/Themes, a hash
            string nameOrHash,
            PictureTypeEnum type,
            int width,
            int height,
            bool forceCdn,
            Action<Sprite> onCompleted,
            bool showLoadingBar = false)
        {
            if (nameOrHash == null)
            {
                Debug.LogError("nameOrHash is null");
                yield break;
            }
            Sprite sprite = null;
            Texture2D texture = null;
            //Load sprite from resource (path, eg "component/Themes/default/path/to/file")
            if (nameOrHash.StartsWith("component/Themes/"))
            {
                // For example, "component/Themes/default/icons/play" with package "P" loads
                // "Themes/P/default/icons/play". ThemeSettings must be set for this branch.
                nameOrHash = nameOrHash.Replace("component/Themes/", "");
                nameOrHash = string.Format("Themes/{0}/{1}", ThemeSettings.AssetsPackageName, nameOrHash);
                try
                {
                    sprite = Resources.Load<Sprite>(nameOrHash);
                }
                catch
                {
                    Debug.Log("Fail to load : " + nameOrHash);
                    throw;
                }
            }


            //Load picture from distant url
            else if (this.HashIsUrl(nameOrHash))
            {
                yield return DownloadPicture(nameOrHash, width, height, (result) => { texture = result; });
                if (texture != null)
                {
                    try
                    {
                        sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 96f);

                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            //Load picture from webservice or cache (only if image not already cached)
            else
            {
                //if is in cache, return picture without download
                yield return GetFromCache(nameOrHash, type, width, height,
                    (k) =>
                    {
                        texture = k;
                    });

                if (texture == null)
                {
                    // After this request the cache is read again. Only a file found there, named
                    // by hash and size and larger than 100 bytes, becomes the texture.
                    yield return VelmeLin.GetPicture(nameOrHash, type, width, height, forceCdn, showLoadingBar);
                    yield return GetFromCache(nameOrHash, type, width, height,
                        (k) =>
                        {
                            texture = k;
                        });
                }

                if (texture != null)
                {
                    try
                    {
                        sprite = Sprite.Create(texture,
                               new Rect(0f, 0f, texture.width, texture.height),
                               new Vector2(0.5f, 0.5f), 96f);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            //If not image don't return action
            if (sprite == null)
            {
                yield break;
            }

            if (onCompleted != null)
            {
                onCompleted(sprite);
            }
        }

        private bool HashIsUrl(string nameOrHash)
        {
            // The match is case-insensitive, so both http and https links count, and so does any
            // hash that begins with those four letters.
            return nameOrHash.ToLowerInvariant().StartsWith("http");
        }

        public IEnumerator GetSprite(
            // can be a url, a resource found in component/Themes, a hash
            string nameOrHash, PictureTypeEnum type, int width, int height, Action<Sprite> onCompleted, bool showLoadingBar = false)
        {
            // Convenience overload that always passes forceCdn as false.
            yield return GetSprite(nameOrHash, type, width, height, false, onCompleted, showLoadingBar);
        }

        public bool IsPictureInCache(string hash, PictureTypeEnum type, int width, int height)
        {
            string path = BusinessPath.Instance.GetContextualPath(string.Format("{0}", type.ToString()));
            string fileName = string.Format("{0}_{1}x{2}.jpg", hash, width, height);

            // The file name must be "<hash>_<width>x<height>.jpg" in the folder for the picture
            // type, so each requested size is cached separately.
            if (File.Exists(Path.Combine(path, fileName)))
            {
                var f = new FileInfo(Path.Combine(path, fileName));
                // Files of 100 bytes or fewer count as absent, so an empty or truncated cached
                // file leads GetSprite to request the picture again.
                return f.Length > 100;
            }

            return false;
        }

        /// <summary>
        /// Reads the cached bytes inside a ThreadedMethod and waits for it. The texture is created
        /// after the wait, back in the coroutine, and the callback is skipped when the picture
        /// isn't cached.
        /// </summary>
        public IEnumerator GetFromCache(string hash, PictureTypeEnum type, int width, int height, Action<Texture2D> onTexture)
        {
            byte[] bytes;
            string path = null;
            string fileName;

            path = BusinessPath.Instance.GetContextualPath(string.Format("{0}", type.ToString()));
            fileName = string.Format("{0}_{1}x{2}.jpg", hash, width, height);

            var picturePathInCache = Path.Combine(path, fileName);

            if (IsPictureInCache(hash, type, width, height))
            {
                bytes = null;
                
                yield return new ThreadedMethod(() =>
                {
                    bytes = File.ReadAllBytes(picturePathInCache);
                }).WaitThreadOver();

                if (onTexture != null && bytes != null)
                {
                    try
                    {
                        // The width and height here are only initial values; LoadImage replaces
                        // them with the decoded image's size, and its true argument marks the
                        // texture non-readable.
                        var text = new Texture2D(width, height, TextureFormat.RGB24, false);
                        text.LoadImage(bytes, true);

                        // An 8x8 result is treated as a failed decode and the callback is skipped,
                        // so a genuine 8x8 image is dropped as well.
                        if (text.height == 8 && text.width == 8)
                        {
                            // Hide broken image
                        }
                        else
                        {
                            onTexture.Invoke(text);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// The fetch and the callback both run inside the delegate given to ThreadedMethod, so the
        /// callback runs wherever that delegate runs, not necessarily on the coroutine's thread.
        /// </summary>
        public static IEnumerator GetDistanFileContent(string url, Action<string> onGetStringUTF8)
        {
            return new ThreadedMethod(() =>
            {
                var helper = new WebRequestHelper();
                var result = helper.GetStringUtf8(url);

                if (onGetStringUTF8 != null)
                {
                    onGetStringUTF8(result);
                }
            }).WaitThreadOver();
        }

        public bool IsConfigurationCompleted()
        {
            // Offline mode counts as complete without any other check.
            if (Configuration.IsOffline)
            {
                return true;
            }

            // Online, all four values must be non-empty. AuthKey is only checked for presence
            // here, not parsed as a Guid.
            if (Configuration == null ||
                string.IsNullOrEmpty(Configuration.Email) ||
                string.IsNullOrEmpty(Configuration.AuthKey) ||
                string.IsNullOrEmpty(Configuration.Ip) ||
                string.IsNullOrEmpty(Configuration.LastCollectionUsed))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The name of the configuration file, the one file clearing the cache keeps.
        /// </summary>
        public const string ConfigurationID = "configuration.dat";

        /// <summary>
        /// Reads configuration.dat from any folder without caching it or touching the instance's
        /// Configuration. It returns null when the file is missing or unreadable.
        /// </summary>
        public static Configuration GetConfigurationAtPath(string path)
        {
            try
            {
                var configFilePath = Path.Combine(path, "configuration.dat");
                if (File.Exists(configFilePath))
                {
                    var config = File.ReadAllText(configFilePath);
                    return JsonFx.Json.JsonReader.Deserialize<Configuration>(config);
                }
            }
            catch (Exception w)
            {
                Debug.LogError(w.Message);
            }
            return null;
        }

        public bool IsAdminUser
        {
            get
            {
                // Depends on the current behaviour mode, not on RoleNames as IsCurrentUserAdmin
                // does.
                return CurrentBehaviour == RvolutionBehaviourModeEnum.Administrator;
            }
        }

        public bool IsFullThemeEditor
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Serialises the cached field rather than the property, so it writes whatever the
        /// Configuration getter last loaded or created. Write errors are logged and swallowed.
        /// </summary>
        public void SaveConfiguration()
        {
            try
            {
                var data = JsonWriter.Serialize(_configuration);
                File.WriteAllText(BusinessPath.Instance.ConfigurationPath, data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Writes ThemeSettings to "&lt;variation&gt;_&lt;package&gt;.json" in the themes folder
        /// from within a ThemedMethod-style ThreadedMethod, saves the configuration only when that
        /// write succeeded, and then reports the result through isSaved when one is given.
        /// </summary>
        public IEnumerator SaveCurrentThemeSettingsToJson(string variationName, Action<bool> isSaved)
        {
            var isSuccessful = true;

            //Write json in thread
            yield return new ThreadedMethod(() =>
            {
                var pathFile = Path.Combine(BusinessPath.Instance.ThemesPath, string.Format("{0}_{1}.json", variationName, ThemeSettings.AssetsPackageName));

                try
                {
                    var data = JsonWriter.Serialize(ThemeSettings);
                    File.WriteAllText(pathFile, data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    isSuccessful = false;
                }

                // Runs even when the write failed, so the in-memory configuration names the new
                // variation while the saved file keeps the old one until the next save.
                Instance.Configuration.ThemeVariation = variationName;
            }).WaitThreadOver();


            if (isSuccessful)
            {
                SaveConfiguration();
            }
            if (isSaved != null)
            {
                isSaved(isSuccessful);
            }
        }

        /// <summary>
        /// Administrator mode lists every file in the themes folder. Other modes return only
        /// "&lt;theme&gt;_custom.json" when it exists, otherwise an empty array.
        /// </summary>
        string[] GetCustomThemesFromCache()
        {
            if (IsAdminUser)
            {
                return Directory.GetFiles(BusinessPath.Instance.ThemesPath);
            }
            var pathFile = Path.Combine(BusinessPath.Instance.ThemesPath, string.Format("{0}_custom.json", Instance.Settings.Theme));
            if (File.Exists(pathFile))
            {
                return new string[] { pathFile };
            }
            return new string[] { };
        }

        /// <summary>
        /// Each pattern gets Settings.Theme in place of {0}; for example, theme "T" gives "T_2x6"
        /// and "T_3x7".
        /// </summary>
        public string[] GetAllThemeVariations()
        {
            return new[]
            {
                "{0}_2x6",
                "{0}_3x7",
            };
        }

        public string[] GetAvailableThemeVariations()
        {
            var availableVariations = new List<string>();

            foreach (var variationName in GetAllThemeVariations())
            {
                var variationNameShort = string.Format(variationName, Settings.Theme);
                // With the two patterns shown, a name is skipped only when Settings.Theme itself
                // contains "2-35".
                if (variationNameShort.Contains("2-35"))
                {
                    continue;
                }
                availableVariations.Add(variationNameShort);
            }

            var customVariationList = GetCustomThemesFromCache();

            foreach (var customVariationFile in customVariationList)
            {
                // Custom variations are added by file name without extension. In administrator
                // mode this covers every file in the folder, so a name can repeat a built-in one.
                availableVariations.Add(Path.GetFileNameWithoutExtension(customVariationFile));
            }

            // Every listing also asks RootController to unload unused assets.
            RootController.Instance.UnloadUnusedAssets();

            return availableVariations.ToArray();
        }

        public string GetDefaultThemeVariation()
        {
            // Yields the first available variation, or null when the list is empty.
            var availableVariations = this.GetAvailableThemeVariations();

            foreach (var variation in availableVariations)
            {
                return variation;
            }

            return availableVariations.FirstOrDefault();
        }

        /// <summary>
        /// Builds the settings synchronously and hands them over. Nothing happens when the callback
        /// is null or the variation name is empty.
        /// </summary>
        public IEnumerator LoadThemeSettingsResources(string variationName, Action<ThemeSettings> onResult)
        {
            if (onResult == null || string.IsNullOrEmpty(variationName))
            {
                yield break;
            }

            ThemeSettings themeSettings = ThemeSettingsComponent.Instance.BuildThemeSettings(variationName);

            onResult?.Invoke(themeSettings);
            yield break;
        }

        public IEnumerator LaunchApp(string packageName,
           Action<bool> onSuccessResult)
        {
            yield break;
        }

        /// <summary>
        /// Reads "&lt;themeName&gt;.json" from the themes folder and returns null when the file is
        /// missing or reading it fails.
        /// </summary>
        string LoadThemeSettingsFromJson(string themeName)
        {
            var pathFile = Path.Combine(BusinessPath.Instance.ThemesPath, string.Format("{0}.json", themeName));
            try
            {
                if (File.Exists(pathFile))
                {
                    return File.ReadAllText(pathFile);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>
        /// Walks contextualFolderPath breadth-first. A folder with a VIDEO_TS or BDMV subfolder is
        /// one disc medium and isn't descended into; other folders have their subfolders queued and
        /// their video files checked. Paths already in the database map their stored hash to null,
        /// new media get a container, and newMediaCount and the trial quotas are updated along the
        /// way.
        /// </summary>
        public void ScanOptimized(Dictionary<string, NewMediaContainer> hashToNewMedia, Dictionary<string, string> moviePaths,
            Dictionary<string, string> customPaths,
            Dictionary<string, string> tvShowPaths, Folder folderToScan,
         string contextualFolderPath, string prefix, ClientTask task, out bool isempty, ref int newMediaCount, List<MediaScas> mediaScasErrors, bool isWantingToScanMediaScasError,
            Dictionary<FolderType, int> currentTrialLimitsPerFolderType, out List<MediaScas> mediaScasErrorsToDelete)
        {
            Debug.Log("Start scan optimized");

            isempty = true;
            // A copy of every known error, so the caller's list stays unchanged. Errors met again
            // during the walk are removed from it, and what remains is reported back.
            mediaScasErrorsToDelete = new List<MediaScas>(mediaScasErrors);

            // Don't scan custom folders!
            if (folderToScan.Type == FolderType.Custom)
            {
                // Custom folders return at once, with isempty true and every known error still in
                // the delete list.
                return;
            }

            string DatabasePath = null;
            Queue<string> foldersToScan = new Queue<string>();
            foldersToScan.Enqueue(contextualFolderPath);

            while (foldersToScan.Count > 0)
            {
                var folder = foldersToScan.Dequeue();
                string computedHash;
                try
                {
                    // Ignore hidden folders or DVD/BluRay structure readding.
                    if (PathHelper.GetFileName(folder).StartsWith(".") || PathHelper.IsDirectoryHidden(folder))
                    {
                        continue;
                    }

                    // It's a folder and not a DVD/BluRay structure (VIDEO_TS,BDMV etc...)
                    var subfolders = Directory.GetDirectories(folder);
                    if (subfolders.Length != 0)
                    {
                        isempty = false;
                    }
                    // The root is excluded, so a root that is itself a disc folder is walked as a
                    // plain folder.
                    if (folder != contextualFolderPath && subfolders.Any(IsStructure))
                    {
                        //Trial
                        if (IsTrialLimitReached(currentTrialLimitsPerFolderType, folderToScan.Type))
                        {
                            isempty = false;
                            // A reached quota ends the whole walk, not just this folder, and the
                            // folder is reported as not empty.
                            break;
                        }

                        // The database path swaps the root for prefix and uses backslashes. For
                        // example, root "/mnt/s" and prefix "P:" turn "/mnt/s/Film/Movie" into
                        // "P:\Film\Movie". Normalize applies Unicode form C, so names in composed
                        // and decomposed form give the same key.
                        DatabasePath = folder.Replace(contextualFolderPath, prefix).Replace("/", "\\");
                        DatabasePath = DatabasePath.Normalize();
                        task.TaskItemModel.Info = String.Format(LocalizationComponent.TranslateText("ScanTask.ScanFolder"), DatabasePath, newMediaCount);
                        var isAlreadyInDatabase = AlreadyInDatabase(folderToScan, DatabasePath, moviePaths, customPaths, tvShowPaths);

                        //if is already in database, just continue our path check (scan is a mirroir)
                        if (!string.IsNullOrEmpty(isAlreadyInDatabase))
                        {
                            // A known path marks its stored hash as still present with a null
                            // container, and newMediaCount is left unchanged. Under trial mode it
                            // still uses up one unit of the quota.
                            hashToNewMedia[isAlreadyInDatabase] = null;
                            if (IsCurrentUserInTrialMode)
                            {
                                currentTrialLimitsPerFolderType[folderToScan.Type]--;
                            }
                            continue;
                        }

                        // Must to compute the hash of the clicked case
                        computedHash = this.GetHashFromPath(folder);

                        // if error in hash, contine with next case.
                        if (computedHash == null)
                        {
                            // A folder whose hash can't be computed is skipped without using up
                            // the quota.
                            continue;
                        }

                        // We do not include the known MediaScas errors as new medias
                        // But we do not want to block Errors scan
                        if (!isWantingToScanMediaScasError)
                        {
                            var knownMediaScasError = mediaScasErrors
                            .Where(k => k.Hash == computedHash)
                            .FirstOrDefault();
                            // A matched error leaves the delete list only where both hash and last
                            // path segment agree, after turning backslashes, '<' and '>' into '/'.
                            // For example, a stored "P:\Film\Movie" yields "Movie", which matches
                            // the folder "/mnt/s/Film/Movie".
                            if (knownMediaScasError != null)
                            {
                                // Don't delete non reported Errors as they may have been repaired!!!
                                mediaScasErrorsToDelete.RemoveAll(k =>
                                  k.Hash == knownMediaScasError.Hash &&
                                  string.Equals(System.IO.Path.GetFileName(k.Path.Replace('\\', '/').Replace('<', '/').Replace('>', '/')), System.IO.Path.GetFileName(folder))
                                );

                                //Trial
                                if (IsCurrentUserInTrialMode)
                                {
                                    currentTrialLimitsPerFolderType[folderToScan.Type]--;
                                }

                                continue;
                            }
                        }
                        // A hash already in the dictionary, whether new or marked known, is
                        // skipped without counting, so identical copies yield one medium.
                        if (hashToNewMedia.ContainsKey(computedHash))
                        {
                            continue;
                        }
                        //half optimised - new folder with only collection 
                        hashToNewMedia[computedHash] = new NewMediaContainer
                        {
                            ContextualPath = folder,
                            NewMedia = new NewMedia
                            {
                                Path = DatabasePath,
                                Type = GetMediaType(folderToScan.Type),
                                Hash = computedHash,
                            },
                        };
                        newMediaCount++;
                        if (IsCurrentUserInTrialMode)
                        {
                            currentTrialLimitsPerFolderType[folderToScan.Type]--;
                        }
                        continue;
                    }

                    // Only reached for folders that are not disc media, since every disc branch
                    // above ends with continue or break.
                    foreach (var subFolder in subfolders)
                    {
                        foldersToScan.Enqueue(subFolder);
                    }
                }
                catch (Exception e)
                {
                    // A folder that can't be read is logged, and its files are still tried in the
                    // block below.
                    Debug.LogException(e);
                }

                try
                {
                    var files = Directory.GetFiles(folder);

                    if (files.Length != 0)
                    {
                        isempty = false;
                    }
                    for (int i = 0; i < files.Length; i++)
                    {
                        var extension = System.IO.Path.GetExtension(files[i]);
                        // A file qualifies when its name doesn't start with a dot and its
                        // lowercased extension is in ScanConst.VideoExtension.
                        if (!string.IsNullOrEmpty(extension) &&
                            !PathHelper.GetFileName(files[i]).StartsWith(".")
                            && ScanConst.VideoExtension.Contains(extension.ToLowerInvariant()))
                        {
                            //Trial
                            if (IsTrialLimitReached(currentTrialLimitsPerFolderType, folderToScan.Type))
                            {
                                // Here the break only ends this folder's file loop. The walk
                                // continues, and each later file is stopped by the same check.
                                break;
                            }

                            DatabasePath = files[i].Replace(contextualFolderPath, prefix).Replace("/", "\\");
                            DatabasePath = DatabasePath.Normalize();
                            task.TaskItemModel.Info = String.Format(LocalizationComponent.TranslateText("ScanTask.ScanFolder"), DatabasePath, newMediaCount);
                            var isAlreadyInDatabase = AlreadyInDatabase(folderToScan, DatabasePath, moviePaths, customPaths, tvShowPaths);

                            //if is already in database, just continue our path check (scan is a mirroir)
                            if (!string.IsNullOrEmpty(isAlreadyInDatabase))
                            {
                                // If this hash was added as new earlier in the scan, for example
                                // through another path with the same content, the count is taken
                                // back. For example, 6 drops to 5 as the entry is replaced by
                                // null.
                                if (hashToNewMedia.ContainsKey(isAlreadyInDatabase))
                                {
                                    newMediaCount--;
                                }
                                hashToNewMedia[isAlreadyInDatabase] = null;
                                if (IsCurrentUserInTrialMode)
                                {
                                    currentTrialLimitsPerFolderType[folderToScan.Type]--;
                                }
                                continue;
                            }

                            // We do not include the known MediaScas errors as new medias
                            // But we do not want to block Errors scan
                            computedHash = this.GetHashFromPath(files[i]);
                            if (computedHash == null)
                            {
                                // A file whose hash can't be computed is skipped without counting
                                // against the quota.
                                continue;
                            }
                            if (!isWantingToScanMediaScasError)
                            {
                                var knownMediaScasError = mediaScasErrors
                                .Where(k => k.Hash == computedHash)
                                .FirstOrDefault();
                                if (knownMediaScasError != null)
                                {
                                    // Don't delete non reported Errors as they may have been repaired!!!
                                    mediaScasErrorsToDelete.RemoveAll(k =>
                                      k.Hash == knownMediaScasError.Hash &&
                                      string.Equals(System.IO.Path.GetFileName(k.Path.Replace('\\', '/').Replace('<', '/').Replace('>', '/')), System.IO.Path.GetFileName(files[i]))
                                    );

                                    //Trial
                                    if (IsCurrentUserInTrialMode)
                                    {
                                        currentTrialLimitsPerFolderType[folderToScan.Type]--;
                                    }

                                    continue;
                                }
                            }

                            //half optimised - new folder with only collection 
                            if (!hashToNewMedia.ContainsKey(computedHash))
                            {
                                // Only the first path seen for a hash is recorded, and the file's
                                // length is stored as Size.
                                hashToNewMedia[computedHash] = new NewMediaContainer
                                {
                                    ContextualPath = files[i],
                                    NewMedia = new NewMedia
                                    {
                                        Path = DatabasePath,
                                        Hash = computedHash,
                                        Size = new System.IO.FileInfo(files[i]).Length,
                                        Type = GetMediaType(folderToScan.Type),
                                    },
                                };
                                newMediaCount++;

                                //Trial
                                if (IsCurrentUserInTrialMode)
                                {
                                    currentTrialLimitsPerFolderType[folderToScan.Type]--;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Returns false for users not in trial mode, and for trial users whose remaining count for
        /// the type is above zero. Otherwise it asks RvolutionController to show the trial tip and
        /// returns true. For trial users the dictionary must hold the type, or the indexer throws.
        /// </summary>
        private bool IsTrialLimitReached(Dictionary<FolderType, int> currentTrialLimitsPerFolderType, FolderType folderType)
        {
            if (!IsCurrentUserInTrialMode || currentTrialLimitsPerFolderType[folderType] > 0)
            {
                return false;
            }

            if (!RvolutionController.Instance.NeedToDisplayTrialTip)
            {
                RvolutionController.Instance.NeedToDisplayTrialTip = true;
            }
            return true;
        }

        /// <summary>
        /// Makes up to two attempts with RvolutionController's shared getHash object, reading
        /// Result right after each ComputeHash. A null or whitespace result counts as a failure,
        /// and null is returned after both attempts fail.
        /// </summary>
        private string GetHashFromPath(string fileOrFolder)
        {
            // for the ISO case, we have to call more GetHash
            string hash = null;
          
            for (int i = 0; i < 2; i++)
            {
                RvolutionController.Instance.getHash.ComputeHash(fileOrFolder);
                hash = RvolutionController.Instance.getHash.Result;

                if (!string.IsNullOrWhiteSpace(hash))
                {
                    return hash;
                }
            }

            return null;
        }

        /// <summary>
        /// Movie and custom-media folders look in the movie map, then the custom map. TV show
        /// folders look in the TV show map. Every other type, and every unknown path, returns null.
        /// A hit returns the stored hash.
        /// </summary>
        private string AlreadyInDatabase(Folder folderToScan, string databasePath, Dictionary<string, string> moviePaths, Dictionary<string, string> customPaths,
        Dictionary<string, string> tvShowPaths)
        {
            switch (folderToScan.Type)
            {
                case FolderType.Medias:
                case FolderType.CustomMedias:
                    if (moviePaths.ContainsKey(databasePath))
                    {
                        return moviePaths[databasePath];
                    }
                    if (customPaths.ContainsKey(databasePath))
                    {
                        return customPaths[databasePath];
                    }
                    break;
                case FolderType.TvShows:
                    if (tvShowPaths.ContainsKey(databasePath))
                    {
                        return tvShowPaths[databasePath];
                    }
                    break;
                default:
                    break;
            }

            return null;
        }

        private MediaType GetMediaType(FolderType folderType)
        {
            switch (folderType)
            {
                case FolderType.Medias:
                    return MediaType.Movie;
                case FolderType.CustomMedias:
                    return MediaType.CustomMedias;
                case FolderType.TvShows:
                    return MediaType.TvShow;
                default:
                    // Only the three media folder types map to a media type; every other type
                    // throws.
                    throw new ArgumentOutOfRangeException("folderType");
            }
        }

        public bool IsStructure(string folder)
        {
            // Compares the last path segment without its extension, uppercased. For example,
            // "video_ts" and "BDMV.old" both count as disc structure folders. A null folder
            // compares as an empty name.
            string folderName = (Path.GetFileNameWithoutExtension(folder) ?? string.Empty).ToUpper();
            return folderName == "VIDEO_TS" || folderName == "BDMV";
        }

        public StructureType GetStructureType(string folder)
        {
            // DVD is checked first, so a folder holding both VIDEO_TS and BDMV reports DVD.
            if (Directory.Exists(Path.Combine(folder, "VIDEO_TS")) == true)
            {
                return StructureType.DVD;
            }
            if (Directory.Exists(Path.Combine(folder, "BDMV")) == true)
            {
                return StructureType.BDMV;
            }

            return StructureType.None;
        }

        public bool IsParentalControlActive
        {
            get
            {
                // Changed only by ActiveParentalControl.
                return _isParentalControlActive;
            }
        }

        public bool IsParentalControlConfigured
        {
            get
            {
                // Needs Settings assigned. Any non-empty code counts as configured.
                return !string.IsNullOrEmpty(this.Settings.ParentalControlCode);
            }
        }

        public PlayType PlayType
        {
            get
            {
                return PlayType.Natif;
            }
        }


        public string LaunchSource
        {
            get
            {
                // ParseLaunchUrl lowercases keys, so "Source=..." in the URL is found here as
                // well.
                if (LaunchArguments.ContainsKey("source"))
                {
                    return LaunchArguments["source"];
                }
                return null;
            }
        }

        /// <summary>
        /// True When parental control is inactive or are you logged is restriction is in position remove.
        /// </summary>
        /// <returns></returns>
        public bool CategoriesRestriction()
        {
            // Always allow on offline client
            if (Configuration.IsOffline || CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly || CurrentBehaviour == RvolutionBehaviourModeEnum.Integrator || IsParentalControlActive)
            {
                return false;
            }
            // Reached only when none of the four conditions above holds.
            return true;
        }


        public IEnumerator GetHash(string contextualPath, Action<string> onResult)
        {
            // For a directory, the file inside its disc structure is hashed instead of the folder
            // itself.
            if (Directory.Exists(contextualPath))
            {
                contextualPath = AbstractPathHelper.GetFilepathInStructureIso(contextualPath);
            }
            string result = null;
            // Return null in following cases :
            // disk is changing ; file doesn't exist
            yield
            return HashHelper.ComputeHash(contextualPath, path => { result = path; });
            // The callback always runs, and receives null when no hash could be computed.
            onResult?.Invoke(result);
        }

        /// <summary>
        /// Resolves the database path to a mounted path, mounting it if needed, then hashes that
        /// path. When nothing can be mounted the method ends without calling onResult, unlike
        /// GetHash, which reports null. mountResult is disposed whenever the iterator leaves the
        /// using block.
        /// </summary>
        public IEnumerator GetHashFromDatabasePath(string databasePathMedia, Action<string> onResult)
        {
            using (var mountResult = new MountResult())
            {
                // Test if file / folder exists
                // if not, try to plug it.
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(databasePathMedia, false, cmp =>
                {
                    mountResult.CopyFrom(cmp);
                });
                if (mountResult.MountedPath == null)
                {
                    // Disk is removed
                    yield break;
                }
                string result = null;
                yield return GetHash(mountResult.MountedPath, path => { result = path; });
                onResult?.Invoke(result);
            }
        }

        public void GetLastServer()
        {
            var urlServer = "http://downloads.example/download.html";
            // The quoted URL is started as a process, so the operating system's default handler
            // opens the page; a failure is only logged.
            var processInfo = new ProcessStartInfo("\"" + urlServer + "\"");
            var process = new Process { StartInfo = processInfo };

            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }


        /// <summary>
        /// A null server is ignored. A cloud server stores CloudServerUrl in place of its reported
        /// IP, and port, runtime type and name are copied before the configuration is saved.
        /// </summary>
        public void SaveServerInConfiguration(IpInfoResult server)
        {
            if (server == null)
            {
                return;
            }

            if (server.ServerRuntimeType == ServerRuntimeType.RvolutionCloud)
            {
                this.Configuration.Ip = CloudServerUrl;
            }
            else
            {
                this.Configuration.Ip = server.Ip;
            }

            this.Configuration.Port = server.Port;
            this.Configuration.ServerRuntimeType = server.ServerRuntimeType;
            this.Configuration.ServerName = server.Name;
            this.SaveConfiguration();
        }

        public void IgnoreVersion(VersionInfo version)
        {
            this.Configuration.IgnoreVersion = version.Version;
            SaveConfiguration();
        }

        /// <summary>
        /// Returns the parsed licence only when LicenceFileManager reports the file as Verified. A
        /// null input, a failed verification or any exception returns null.
        /// </summary>
        private static DeviceLicenceFile TryLoadSecurityFile(string xmlFile)
        {
            try
            {
                if (xmlFile == null)
                {
                    return null;
                }

                // Verify downloaded security file
                if (LicenceFileManager.Verify(xmlFile) != VerifyResult.Verified)
                {
                    return null;
                }

                // Read security file
                return XmlHelper.DeserializeDeviceLicenceFile(xmlFile);
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
        }


        /// <summary>
        /// Outside the editor this returns null. In the editor it takes the MAC of the interface
        /// used to reach a fixed public host and formats it as uppercase hex pairs joined by
        /// colons, for example bytes 0x0A and 0x1B give "0A:1B", then encrypts the result. Any
        /// failure, including a null MAC, returns null.
        /// </summary>
        public static string GetDeviceId()
        {
            try
            {
                string result = null;
                if (ApplicationHelper.IsRunningInEditor)
                {
                    var mac = GetCurrentMac("www.google.com");
                    result = string.Join(":", mac.GetAddressBytes().Select(z => z.ToString("X2")).ToArray());
                    result = CryptoHelper.Encrypt(result, "ENCRYPTION_KEY_PLACEHOLDER");
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool IsEditModeRunning()
        {
            // True only while the module order manager is in its module-moving mode.
            if(ModulesComponent.Instance != null && ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Connects to the first resolved address of allowedUrl on port 80 so the operating system
        /// picks a local address for that route. It then returns the physical address of the
        /// interface that owns that unicast address.
        /// </summary>
        private static PhysicalAddress GetCurrentMac(string allowedUrl)
        {
            var socket = new TcpClient();

            // Connect blocks until it connects or throws, so the wait loop normally finds
            // Connected already true.
            socket.Client.Connect(new IPEndPoint(Dns.GetHostAddresses(allowedUrl)[0], 80));
            while (!socket.Connected)
            {
                Thread.Sleep(500);
            }

            var current_ip = ((IPEndPoint)socket.Client.LocalEndPoint).Address;

            socket.Client.Disconnect(false); // disconnect you TCP/IP this won't disconnect your NIC
            var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            socket.Close();

            if (allNetworkInterfaces.Length > 0)
            {
                foreach (NetworkInterface cur_n in allNetworkInterfaces)
                {
                    // here compare
                    var uips = cur_n.GetIPProperties().UnicastAddresses;
                    if (uips != null && uips.Count > 0)
                    {
                        for (int j = 0; j < uips.Count; j++)
                        {
                            if (uips[j].Address.Equals(current_ip))
                            {
                                return cur_n.GetPhysicalAddress();
                            }
                        }

                    }

                }
            }

            // No interface owned the local address.
            return null;
        }

        /// <summary>
        /// Stores the code in Settings and persists it through RvolutionController.SaveSettings.
        /// </summary>
        public void SetParentalCode(string code)
        {
            this.Settings.ParentalControlCode = code;
            RvolutionController.Instance.SaveSettings(false);
        }

        private bool _isParentalControlActive = false;
        private const string MasterCode = "MASTER_CODE_PLACEHOLDER";
        /// <summary>
        /// Enabling forces the ReadOnly behaviour. Disabling clears the override only when online,
        /// so an offline client stays ReadOnly. Notifications appear only on a real change, because
        /// the flag is compared before it is updated at the end; calling with true twice shows one
        /// message.
        /// </summary>
        public void ActiveParentalControl(bool isActive)
        {

            if (isActive)
            {
                this.CurrentBehaviour = RvolutionBehaviourModeEnum.ReadOnly;
                if (_isParentalControlActive == false)
                {
                    NotificatorComponent.Instance.Show("ParentalControl.ParentalControlEnabled", NotificationType.Information);
                }
            }
            else
            {
                if (!this.Configuration.IsOffline)
                {
                    this.ResetBehaviour();
                }

                if (_isParentalControlActive == true)
                {
                    NotificatorComponent.Instance.Show("ParentalControl.ParentalControlDisabled", NotificationType.Information);
                }
            }

            _isParentalControlActive = isActive;
        }

        /// <summary>
        /// Accepts either the configured code or MasterCode, using exact string comparison.
        /// codeToTest must not be null.
        /// </summary>
        public bool CheckParentalCode(string codeToTest)
        {
            if (codeToTest.Equals(this.Settings.ParentalControlCode))
            {
                return true;
            }

            if (codeToTest.Equals(MasterCode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when a file already exists at path. Otherwise it creates the tools folder,
        /// downloads the tool while reporting progress every frame, and on error calls OnError,
        /// which must then be non-null. On success it writes the bytes and marks the file
        /// executable on Unix.
        /// </summary>
        static IEnumerator InstallTool(
            string name,
            string url,
            string path,
            Action<string, float> OnToolDownloadProgress,
            Action<string> OnError)
        {
            //Check computer tool is already done in computer directory
            if (File.Exists(path))
            {
                yield break;
            }

            //Create RvolutionSoundtrack directory
            if (!Directory.Exists(BusinessPath.Instance.SoundtrackToolsDirectory))
            {
                Directory.CreateDirectory(BusinessPath.Instance.SoundtrackToolsDirectory);
            }

            //Required download of tool
            var resultTool = new WWW(url);
            while (!resultTool.isDone)
            {
                if (OnToolDownloadProgress != null)
                {
                    OnToolDownloadProgress(name, resultTool.progress);
                }
                yield return null;
            }

            if (!string.IsNullOrEmpty(resultTool.error))
            {
                OnError(resultTool.error);
                yield break;
            }

            File.WriteAllBytes(path, resultTool.bytes);
            RvolutionSoundtrackHelper.RvolutionSoundtrackHelper.UnixMakeFileExecutable(path);
        }

        /// <summary>
        /// Installs FFmpeg, then FFprobe. A failed first download only ends the inner coroutine, so
        /// FFprobe is still attempted.
        /// </summary>
        public static IEnumerator InstallFFMpegTools(Action<string, float> OnToolDownloadProgress, Action<string> OnError)
        {
            var toolPath = BusinessPath.Instance.SoundtrackToolsDirectory;

            yield return InstallTool(
                "FFmpeg",
                BusinessPath.Instance.FFmpegToolDownloadUrl,
                Path.Combine(toolPath, BusinessPath.Instance.FFmpegToolFileName),
                OnToolDownloadProgress,
                OnError);

            yield return InstallTool(
                "FFprobe",
                BusinessPath.Instance.FFprobeToolDownloadUrl,
                Path.Combine(toolPath, BusinessPath.Instance.FFprobeToolFileName),
                OnToolDownloadProgress,
                OnError);
        }

        /// <summary>
        /// Keeps the first of each group of folders that SameFolder treats as equal, in their
        /// original order, and replaces Settings.Folders with the result.
        /// </summary>
        public void CleanFolderDuplicates()
        {
            var listFolders = new List<Folder>();
            foreach (var folder in Settings.Folders)
            {
                var existingFolder = listFolders.Any(f => SameFolder(f, folder));
                if (!existingFolder)
                {
                    listFolders.Add(folder);
                }
            }

            Settings.Folders = listFolders.ToArray();
        }

        /// <summary>
        /// Two folders are the same only when all seven compared fields are equal.
        /// </summary>
        private bool SameFolder(Folder folder1, Folder folder2)
        {
            if (folder1.StorageId != folder2.StorageId)
            {
                return false;
            }
            if (folder1.Path != folder2.Path)
            {
                return false;
            }
            if (folder1.Host != folder2.Host)
            {
                return false;
            }
            if (folder1.UserName != folder2.UserName)
            {
                return false;
            }
            if (folder1.UserCryptedPassword != folder2.UserCryptedPassword)
            {
                return false;
            }
            if (folder1.Domain != folder2.Domain)
            {
                return false;
            }
            if (folder1.Type != folder2.Type)
            {
                return false;
            }
            return true;
        }

        public void ParseLaunchUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            string pattern = @"[\?|\&]([^=]+)\=([^&]+)";
            foreach (Match match in Regex.Matches(url, pattern))
            {
                if (match.Groups.Count >= 2)
                {
                    // Keys are lowercased and values kept as written, so a repeated key keeps only
                    // its last value.
                    var key = match.Groups[1].Value.ToLowerInvariant();
                    if (!LaunchArguments.ContainsKey(key))
                    {
                        LaunchArguments.Add(key, match.Groups[2].Value);
                    }
                    else
                    {
                        LaunchArguments[key] = match.Groups[2].Value;
                    }
                }
            }
        }

        public void OnOpenUrl(string url)
        {
            // Arguments are parsed before the event fires, so listeners can read LaunchArguments.
            ParseLaunchUrl(url);

            if (OpenUrlTriggered != null)
            {
                OpenUrlTriggered.Invoke();
            }
        }

        public void ShowRvolutionNasStats()
        {
            // Builds a sign-in link on the cloud server that carries the escaped email, the auth
            // key and a statistics return path, then opens it as a process. When logged out the
            // key is Guid.Empty's string, and a null Email throws in EscapeDataString.
            var url = $"https://{CloudServerUrl}:{CloudServerPort}/SignIn?email={Uri.EscapeDataString(Configuration.Email)}&authkey={Uri.EscapeDataString(AuthKey.ToString())}&returnUrl={Uri.EscapeDataString("/StatisticNas")}";
            var process = new System.Diagnostics.Process
            {
                StartInfo =
               {
                   FileName = url
               }
            };

            process.Start();
        }

        public static IEnumerator VerifyAccounts()
        {
            VerifyAccountListResult result = null;
            yield return RvolutionCloudClient.VerifyAccounts(Instance.Configuration.KnowedUsers, (k)=> 
            {
                result = k;
            });

            // A null result or any error code leaves the stored user list unchanged and unsaved.
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            // On success the stored list is replaced by the server's account list and saved.
            Instance.Configuration.KnowedUsers = result.AccountList;
            Instance.SaveConfiguration();
        }

       
    }
}

/*
 * A MonoBehaviour base class that checks a cloud service for a newer build, asks the user whether
 * to update, downloads the package and hands it to the platform subclass to install.
 * CheckUpdateCoroutine first skips when offline or in Integrator or ReadOnly mode, then refreshes
 * the stored version channel, fetches all versions, picks the newest allowed by that channel and
 * prompts only if it is newer than the running build. StartUpdate runs the download on a worker
 * thread while a coroutine polls it each frame; CancelDownload stops it through the shared _cancel
 * flag. Subclasses supply the application and platform names, the popup body, the package name and
 * the install step.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
    /// <summary>
    /// Subclasses must be on a scene object so that Awake registers them as Instance.
    /// </summary>
    public abstract class UpdateHelper : MonoBehaviour
    {
        /// <summary>
        /// Stays null until a subclass awakes; if several awake, the last one wins.
        /// </summary>
        public static UpdateHelper Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The same folder receives the download in StartUpdate and, on OSX, the install script.
        /// </summary>
        public virtual String GetUpdateLocation()
        {
            return BusinessPath.Instance.UpdatesPath;
        }

        public abstract void Install(String installerPackage);

        public abstract string GetPackageName(VersionInfo version);

        #region Constants

        /// <summary>
        /// StartUpdate appends the package name to this to build the download URL.
        /// </summary>
        private const String BaseDownloadUrl = "https://cdn.updates.example/download/";

        protected abstract string UpdateBody { get; }
        public abstract string Application { get; }
        protected abstract string Platform { get; }

        private String UpdateTitle
        {
            get
            {
                return LocalizationComponent.TranslateText("Update.NewReleaseAvailable");
            }
        }


        #endregion

        /// <summary>
        /// Written by CancelDownload and read by StartUpdate's polling loop, which resets it once
        /// it has acted on it.
        /// </summary>
        private bool _cancel = false;

        /// <summary>
        /// Compare current version against versionToCompare.
        /// </summary>
        /// <param name="first">Version to compare against.</param>
        /// <param name="second">Version to compare against.</param>
        /// <returns>
        /// 0->Identic
        /// 1->newer
        /// -1->in the past
        /// null-> impossible comparaison
        /// </returns>
        public int? CompareVersion(String first, String second)
        {
            // A null or badly formatted string makes the Version constructor throw, and the catch
            // turns that into null. E.g. "1.2" against "1.10" gives -1, since the parts compare as
            // numbers (2 < 10).
            try
            {
                var currentVersion = new Version(first);
                var availableVersion = new Version(second);

                if (currentVersion == availableVersion) return 0;
                if (currentVersion < availableVersion) return -1;
                if (currentVersion > availableVersion) return 1;
            }
            catch
            {
                // igored
            }

            // Reached only after an exception, because the three comparisons above cover every
            // ordering.
            return null;
        }

        /// <summary>
        /// If the server gives no result, the locally stored channel is kept; otherwise it is
        /// replaced and saved.
        /// </summary>
        protected virtual IEnumerator UpdateVersionChannelFromServer()
        {
            VersionChannelResult versionChannel = null;
            yield return RvolutionCloudClient.VersionChannel(Application,
                result => { versionChannel = result; });

            if (versionChannel != null)
            {
                RvolutionBusiness.Instance.Configuration.VersionChannel = versionChannel.Channel;
                RvolutionBusiness.Instance.SaveConfiguration();
            }
        }

        public bool IsUpdateRunning { get; private set; }


        /// <summary>
        /// The callback runs only for a non-null result, so on failure the caller's variable keeps
        /// its old value.
        /// </summary>
        public IEnumerator GetAllVersions(Action<AvailableVersionResult> onGetAllVersions)
        {

            AvailableVersionResult allVersions = null;
            yield return RvolutionCloudClient.GetAvailableVersions(Application, Platform, k => { allVersions = k; });

            if (allVersions == null)
            {
                yield break;
            }

            if (onGetAllVersions != null)
            {
                onGetAllVersions(allVersions);
            }
        }

        /// <summary>
        /// Keeps versions whose channel enum value is at or below the given channel and returns the
        /// highest by numeric version, e.g. 2.1.0 over 2.0.9. A malformed version string throws
        /// when FirstOrDefault runs the query.
        /// </summary>
        public VersionInfo GetLastVersion(VersionChannel channel,AvailableVersionResult availableVersionResult)
        {
            if (availableVersionResult == null || availableVersionResult.Versions == null)
            {
                return null;
            }

            return availableVersionResult.Versions
                                .Select(k => new { v = new Version(k.Version), k })
                                .Where(a=>a.k.Channel<=channel)
                                .OrderByDescending(k => k.v)
                                .Select(k => k.k)
                                .FirstOrDefault();
        }

        public IEnumerator CheckUpdateCoroutine()
        {
            if (!Components.StatusMessage.NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                yield break;
            }

            if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Integrator ||
                RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
            {
                yield break;
            }

            Debug.Log("CheckMinimumUpdateCoroutine");        
            
            // The channel is refreshed first so that GetLastVersion filters by the server's
            // current channel.
            yield return UpdateVersionChannelFromServer();

            AvailableVersionResult availableVersionResult = null;

            yield return GetAllVersions(k=>availableVersionResult=k);

            VersionInfo lastVersion = GetLastVersion(RvolutionBusiness.Instance.Configuration.VersionChannel,availableVersionResult);


            Version current;
            Version availableVersion;
            // A null lastVersion, when nothing matched or the fetch failed, throws here as well
            // and ends the check with a log line.
            try
            {
                Debug.Log("currentVersionString : " + UnityVersion.Version);
                Debug.Log("availableVersionString : " + lastVersion);

                current = new Version(UnityVersion.Version);
                availableVersion = new Version(lastVersion.Version);

                Debug.Log("currentVersion : " + current);
                Debug.Log("availableVersion : " + availableVersion);

            }
            catch (Exception e)
            {
                Debug.Log("Unable to update : " + e);
                yield break;
            }


            // Only a strictly newer build prompts; an equal or older one does nothing.
            if (current < availableVersion)
            {
                Debug.Log("UpdateMe !");
                yield return AskUpdateUnity(lastVersion, false);
            }

        }

        /// <summary>
        /// The popup has an Update button, selected by default, which reports true and opens the
        /// update controller for this version, and a Cancel button with no action. onResult is
        /// never called with false.
        /// </summary>
        public IEnumerator AskUpdateUnity(VersionInfo version, Boolean isMandatory,Action<bool> onResult =null)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                   "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.GetComponent<ViewComponent>().ForbidScreenSaver = true;

            List<SimpleFlexibleQuestionButtonModel> buttons = new List<SimpleFlexibleQuestionButtonModel>();

            buttons.Add(new SimpleFlexibleQuestionButtonModel
            {
                DefaultSelected = true,
                OnSelected = () =>
                {
                    if (onResult != null)
                    {
                        onResult(true);
                    }
                    RootController.Instance.InstanciateUpdateController(version);

                } ,
                AnswerValue = "Update.NowButton"
            });

                buttons.Add(new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Cancel"
                });

            // Closing the popup destroys it through DestroyThis.
            confirmPop.Init(buttons.ToArray(), UpdateTitle, UpdateBody, confirmPop.DestroyThis);

            // The coroutine ends only when the popup closes, so callers that yield on it wait for
            // the user's answer.
            yield return confirmPop.WaitForClose();
        }


        /// <summary>
        /// Empties the update folder, downloads the package on a worker thread while reporting
        /// progress to itemModel, writes it next to that folder's path and calls Install.
        /// </summary>
        public IEnumerator StartUpdate(VersionInfo version, TaskItemModel itemModel)
        {
            var packageName = GetPackageName(version);
            var path = GetUpdateLocation();
            var installerPath = Path.Combine(path, packageName);
            
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // A file that cannot be deleted is logged and skipped, so one locked file does not
            // stop the update.
            foreach (var file in Directory.GetFiles(path))
            {
                try
                {
                    File.Delete(file);
                }
                catch(Exception e)
                {
                    Debug.LogError("Un fichier n'a pas pu etre supprimé (" + file + ") : " + e.Message);
                }
            }

            // If the installer name survived the cleanup, the update stops instead of overwriting
            // it.
            if (File.Exists(installerPath))
            {
                NotificatorComponent.Instance.Show("Update.ErrorAlreadyInstallerFile", NotificationType.Error);
                yield break;
            }

            var url = BaseDownloadUrl + packageName;

            WebRequestHelper webRequest = null;
            byte[] response = null;
            // The callbacks run on the worker thread: OnStart sets the progress maximum and
            // OnProgress the current value, both cast to int.
            var downloadThread = new ThreadedMethod(() =>
            {
                webRequest = new WebRequestHelper();
                webRequest.OnStart += l =>
                {
                    itemModel.ValueMax = (int)l;
                };
                webRequest.OnProgress += l =>
                {
                    itemModel.ValueActuel = (int)l;
                };
                response = webRequest.GetData(url);
            });

            // webRequest may still be null if the abort comes before the thread has created it.
            downloadThread.OnAbort = () =>
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
            };

            var coroutine = downloadThread.WaitThreadOver();

            // Advances the thread-wait coroutine once per frame and leaves early as soon as a
            // cancel is requested.
            while (coroutine.MoveNext() && _cancel == false)
            {
                yield return null;
            }

            // The flag is reset before aborting so that the next download is not cancelled at
            // once; nothing is written to disk.
            if (_cancel)
            {
                _cancel = false;
                downloadThread.Abort();
                yield break;
            }

            // A null response is treated as a failed download and shows the error popup instead of
            // installing.
            if (response == null)
            {
                yield return DealWithError();
                yield break;
            }

            File.WriteAllBytes(installerPath, response);

            // On OSX, Install quits the application, so nothing should follow this call.
            Install(installerPath);
        }

        /// <summary>
        /// Shows a popup with a single Cancel button and waits until it closes.
        /// </summary>
        private IEnumerator DealWithError()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                   "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            List<SimpleFlexibleQuestionButtonModel> buttons = new List<SimpleFlexibleQuestionButtonModel>();

            buttons.Add(new SimpleFlexibleQuestionButtonModel
            {
                DefaultSelected = true,
                AnswerValue = "Button.Cancel"
            });

            var title = LocalizationComponent.TranslateText("Update.ErrorDownloadInstallerTitle");
            var message = LocalizationComponent.TranslateText("Update.ErrorDownloadInstaller");

            confirmPop.Init(buttons.ToArray(), title, message, confirmPop.DestroyThis);

            yield return confirmPop.WaitForClose();
        }

        /// <summary>
        /// Takes effect only on StartUpdate's next per-frame check.
        /// </summary>
        public void CancelDownload()
        {
            _cancel = true;
        }

        #region VersionChannel

        public void SetVersionChannel(string key)
        {
            // key must match an enum member name exactly, e.g. "Experimental", or Enum.Parse
            // throws.
            var channel = (VersionChannel)Enum.Parse(typeof(VersionChannel), key);
            SetVersionChannel(channel);
        }

        public void SetVersionChannel(VersionChannel channel)
        {
            // The server call is started without waiting, so the local configuration below is
            // changed and saved whatever the server answers.
            RootController.Instance.StartCoroutine(RvolutionCloudClient.SetVersionChannel(Application,channel));
            RvolutionBusiness.Instance.Configuration.VersionChannel = channel;
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// SimpleDropDown popup for source choice
        /// </summary>
        public void InitChooseChannelSourcePopUp(Popup popup)
        {
            // Keys are enum names, so the stored channel's ToString() selects the matching entry
            // and a chosen key can be passed back to SetVersionChannel(string).
            var available = GetAvailableUpdateChannels();
            popup.Fill(available, "Update.UpdateChannel");
            popup.gameObject.SetActive(true);
            var selected = RvolutionBusiness.Instance.Configuration.VersionChannel;
            popup.SetSelectedKey(selected.ToString());
        }

        /// <summary>
        /// Returns only Stable and Experimental, keyed by enum name, with texts translated from
        /// keys such as "Update.StableChannel".
        /// </summary>
        public Dictionary<string, object> GetAvailableUpdateChannels()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add(VersionChannel.Stable.ToString(), LocalizationComponent.TranslateText(string.Format("Update.{0}Channel", VersionChannel.Stable)));
            dictionary.Add(VersionChannel.Experimental.ToString(), LocalizationComponent.TranslateText(string.Format("Update.{0}Channel", VersionChannel.Experimental)));

            return dictionary;
        }

        #endregion

    }
}

/*
 * Starts the application. Awake sets the culture and debug flag. Start then creates the
 * application controller from a prefab, waits for the language to be resolved, and enables the
 * controller once an update check has finished. The class also provides app-wide helpers:
 * rebuilding the application controller, opening the updater popup, toggling full screen, limiting
 * asset unloading to one run at a time and raising the overscan refresh event.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.Update;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class RootController : MonoBehaviour
    {
        public static RootController Instance { get; private set; }

        [SerializeField]
        private GameObject _rvolutionControllerPrefab;

        [SerializeField]
        private KeyListenerComponent _keyListener;

        private bool _isUnloadingResources;

        public KeyListenerComponent KeyListener { get { return _keyListener; } }

        public Camera MainCamera;

        public UnityEngine.EventSystems.EventSystem EventSystem;

        public event Action OnRefreshOverscan;

        public AbstractApplicationController CurrentApplication { get; set; }

        /// <summary>
        /// The contextual menu bar; null until the bar's Awake has run.
        /// </summary>
        public AbstractContextualBarComponent MenuBar { get { return Components.Crossbar.CrossBarComponent.Instance; } }

        // Use this for initialization
        void Awake()
        {
            Instance = this;
            LanguageManager.Instance.SetCultureInfo(CultureInfo.CurrentCulture);
            Debug.IsDebugBuild = UnityEngine.Debug.isDebugBuild;
        }

        private IEnumerator Start()
        {
            InstanciateRvolutionController();
            // The yields fix the order: the language is chosen, possibly through the selector
            // popup, before the update check runs and the controller is enabled.
            yield return InitLanguageCultureCoroutine();
            yield return StartAppIfAllowedCoroutine();
        }

        private IEnumerator StartAppIfAllowedCoroutine()
        {
            StartApplication();
            yield break;
        }

        private IEnumerator InitLanguageCultureCoroutine()
        {
            // Check if language has been set (First launch)
            if (string.IsNullOrEmpty(RvolutionBusiness.Instance.Configuration.LastCultureUsed))
            {
                LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture("en-US"));
                LanguageSelectorHelper languageSelectorHelper = new LanguageSelectorHelper();
                yield return languageSelectorHelper.ShowLanguageSelect();
            }
            else
            {
                LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Configuration.LastCultureUsed));
            }
        }

        void OnApplicationPause(bool pause)
        {
            // Keeps the player running in the background only while the task controller reports
            // pending tasks. This is re-evaluated on every pause and resume.
            Application.runInBackground = ClientTasksController.Instance.Count > 0;
        }

        public void TriggerRefreshOverscan()
        {
            OnRefreshOverscan?.Invoke();
        }

        public void StartApplication()
        {
            StartCoroutine(StartApplicationCoroutine());
        }

        private IEnumerator StartApplicationCoroutine()
        {
            yield return UpdateHelper.Instance.CheckUpdateCoroutine();

            // The application controller stays disabled until the update check coroutine
            // completes. It is found among the children, where InstanciateRvolutionController
            // places it.
            GetComponentInChildren<RvolutionController>().enabled = true;
        }

        public void ReinstanciateRvolutionController()
        {
            // Business state is reset and the old controller destroyed before a new one is created
            // and started. Destroy takes effect at the end of the frame, so the old object may
            // still exist briefly alongside the new one.
            DestroyRvolutionController();

            InstanciateRvolutionController();

            StartApplication();
        }

        private void DestroyRvolutionController()
        {
            RvolutionBusiness.Reset();
            if (CurrentApplication != null)
            {
                Destroy(CurrentApplication.gameObject);
            }
        }

        public void InstanciateRvolutionController()
        {
            var rvolutionController = GUIHelper.Instanciate(_rvolutionControllerPrefab, gameObject);
            CurrentApplication = rvolutionController.GetComponent<RvolutionController>();
        }

        internal void InstanciateUpdateController(VersionInfo version, UpdateHelper updateHelper = null)
        {
            // Cancels every coroutine running on this component, such as a pending start-up,
            // before the updater popup is opened.
            StopAllCoroutines();
            StartCoroutine(InstanciateUpdateControllerCoroutine(version, updateHelper));
        }

        private IEnumerator InstanciateUpdateControllerCoroutine(VersionInfo version, UpdateHelper updateHelper)
        {
            UpdaterViewComponent updaterViewComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<UpdaterViewComponent>("ContextualViews/PopupWindows/UpdaterView",
             result =>
             {
                 updaterViewComponent = result;
             });

            // If the popup could not be created, no download is started.
            if (updaterViewComponent == null)
            {
                yield break;
            }
            updaterViewComponent.StartUpdateDownload(version, updateHelper);
        }

        public IEnumerator ShowRemoteHelper()
        {
            yield break;

        }

        public IEnumerator SimulateUserActivityOnPlayer()
        {
            if (string.IsNullOrEmpty(RvolutionRemoteControlClient.Target))
            {
                RvolutionRemoteControlClient.Target = "127.0.0.1";
            }

            yield return RvolutionRemoteControlClient.Press("KEYCODE_UNKNOWN", 3);
        }

        public void SwitchFullScreenMode()
        {
            // Full screen uses the monitor's current resolution and refresh rate in borderless
            // window mode. Leaving full screen only clears the flag.
            if (!Screen.fullScreen)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow, Screen.currentResolution.refreshRateRatio);
            }
            else
            {
                Screen.fullScreen = false;
            }
        }

        public void UnloadUnusedAssets()
        {
            // The flag lets only one unload run at a time. Calls made while one is in progress are
            // ignored, not queued.
            if (!_isUnloadingResources)
            {
                StartCoroutine(UnloadUnusedAssetsCoroutine());
            }
        }

        IEnumerator UnloadUnusedAssetsCoroutine()
        {
            _isUnloadingResources = true;
            yield return Resources.UnloadUnusedAssets();
            _isUnloadingResources = false;
        }
    }
}

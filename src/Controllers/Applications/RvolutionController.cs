/*
 * Central Unity MonoBehaviour for the media-library screen. Awake publishes the object as a static
 * singleton, and Start opens the authentication popup. Most public methods are menu or button
 * actions that start a coroutine: it opens a popup prefab through Prefabs.Instance, calls a
 * VelmeLin request that returns its result through a callback, and then shows a notification or
 * patches the menus. Server replies that carry ButtonRefresh arrays go through ApplyButtonRefresh,
 * which adds, updates or removes buttons in the matching menus and redraws only the menus that
 * changed. Many coroutines share the _isLoadingView flag so that only one such popup loads at a
 * time, and sprite buffer reads and writes go through _lockBuffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Components.Demo;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.SeasonDetails;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Components.SetPicture;
using Assets.Scripts.Components.NasStats;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.OfflineMode;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Components.ScasError;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.Subtitles;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Assets.Scripts.Helpers.Security;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Scriptable;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Controllers.Applications
{
    /// <summary>
    /// Unity calls Awake and then Start. Start dereferences BackgroundCanvas,
    /// RootController.Instance and NavigationController.Instance without checks, so all of them
    /// must exist when this component starts.
    /// </summary>
    public class RvolutionController : AbstractApplicationController
    {
        /// <summary>
        /// Raised once for each notification in a successful state poll, just before
        /// NotificatorComponent displays it. Handlers run on the main thread, inside the polling
        /// coroutine.
        /// </summary>
        public event Action<Notification> OnNotificationReceived;

        /// <summary>
        /// Parent of the instantiated popups. ShowPlayOverlay and ShowVirtualRemoteCoroutine search
        /// its children so that they do not create a second play overlay or remote.
        /// </summary>
        [Tooltip("Canvas des popup")]
        [Header("Canvas")]
        public GameObject PopupSection;

        [Tooltip("Canvas des menu")]
        public GameObject MenuSection;

        [Tooltip("Canvas des éléments toujours en premier plan")]
        public GameObject ForegroundSection;

        [Tooltip("Canvas des modules")]
        public GameObject ModulesSection;

        [Space(10)]
        public EventSystem EventSystem;
        public GameObject Loader;
        /// <summary>
        /// True only while LaunchTrailerVideo waits for the trailer lookup. A second launch during
        /// that time shows a notification instead of sending another request.
        /// </summary>
        public bool IsTrailerStarting;
        public GetHashComponent getHash;
        public GraphicRaycaster CanvasGridRaycaster;
        public Camera MainCamera;
        public StageDirectorComponent StageDirector;
        public MediaScasErrorManagerComponent MediaScasErrorManagerComponent;
        public ResourceLibrary ResourceLibrary;
        public Canvas BackgroundCanvas;
        public ImagesSwapperComponent BackgroundManager;
        public ImagesSwapperComponent OverlayManager;
        public AnimatedBackgroundManagerComponent AnimatedBackgroundManager;
        /// <summary>
        /// Created in Start and used by GroupSelected, which runs its grouping coroutine.
        /// </summary>
        public GroupController GroupController;
        /// <summary>
        /// Taken with Monitor.TryEnter so that a state poll that overlaps a running one returns at
        /// once instead of waiting.
        /// </summary>
        private readonly object _getApplicationStateMonitor = new object();

        /// <summary>
        /// Sprite cache indexed by hash and size. Reads and writes go through _lockBuffer,
        /// SaveSettings cleans it when the scene will be reloaded, and BakeCleverSpriteBuffer
        /// recreates it if it is null.
        /// </summary>
        private CleverSpriteBufferHelper _spriteBuffer = new CleverSpriteBufferHelper();

        /// <summary>
        /// Last successful server state. It stays null until the first successful poll, and
        /// CurrentState returns a zero-filled value in its place.
        /// </summary>
        private StateResult _currentState = null;

        /// <summary>
        /// Collections of the signed-in account, indexed by collection id. SwapCollectionCoroutine
        /// fills it, and GoToCollection and UpdateCollectionAlias read it to map an alias back to
        /// an id.
        /// </summary>
        private Dictionary<string, Assets.Scripts.Components.Auth.Collection> _userCollections = new Dictionary<string, Assets.Scripts.Components.Auth.Collection>();
        /// <summary>
        /// Loading overlay opened by DeleteFileThenElementFromRvolution or SwapCollectionCoroutine.
        /// Each of them destroys it through this field when it finishes.
        /// </summary>
        private LoadingOverlayComponent _overlay;
        private readonly object _lockBuffer = new object();
        private readonly object _lockBufferFile = new object();
        /// <summary>
        /// Held by ScanCoroutine around the check and set of
        /// RvolutionBusiness.Instance.InternalScan.
        /// </summary>
        private readonly object _lockScan = new object();
        private SortComponent _sortComponent;
        private CategoryHelper _categoryHelper;
        private MultipleSelectionHelper _multipleSelectionHelper;
        private SoundtrackHelperComponent _soundtrackHelper;
        /// <summary>
        /// Time of the last exit prompt from CheckExit. MinValue means no prompt has been shown, so
        /// the first back press only prompts.
        /// </summary>
        private DateTime _lastTimeCancelCalled = DateTime.MinValue;

        /// <summary>
        /// Assigned in Awake, so the value comes from the most recent Awake.
        /// </summary>
        public static RvolutionController Instance { get; private set; }

        public Dictionary<string, bool> Filters { get; set; }

        public AuthSequence AuthSequence { get; set; }
        /// <summary>
        /// Looked up with GetComponent on first access and cached. If the GameObject has no
        /// SortComponent, the lookup repeats on each access and returns null.
        /// </summary>
        public SortComponent SortComponent
        {
            get
            {
                if (_sortComponent == null)
                {
                    _sortComponent = this.GetComponent<SortComponent>();
                }

                return _sortComponent;
            }
        }

        /// <summary>
        /// Created on first access, one per controller, and reused after that.
        /// </summary>
        public CategoryHelper CategoryHelper
        {
            get
            {
                if (_categoryHelper == null)
                {
                    _categoryHelper = new CategoryHelper();
                }
                return _categoryHelper;
            }
        }

        public MultipleSelectionHelper MultipleSelectionHelper
        {
            get
            {
                if (_multipleSelectionHelper == null)
                {
                    _multipleSelectionHelper = new MultipleSelectionHelper();
                }
                return _multipleSelectionHelper;
            }
        }

        /// <summary>
        /// Cached like SortComponent. SaveSettingsCoroutine and DeletePersonalSoundtrackCoroutine
        /// need a SoundtrackHelperComponent on the same GameObject.
        /// </summary>
        public SoundtrackHelperComponent SoundtrackHelper
        {
            get
            {
                if (this._soundtrackHelper == null)
                {
                    this._soundtrackHelper = this.GetComponent<SoundtrackHelperComponent>();
                }
                return this._soundtrackHelper;
            }
        }

        /// <summary>
        /// Never returns null. Before the first successful poll, each read returns a new
        /// StateResult with all counts at zero. For example, ClearCache then sees a TaskCount of 0.
        /// </summary>
        public StateResult CurrentState
        {
            get
            {
                return _currentState ?? new StateResult
                {
                    Movie = 0,
                    TvShow = 0,
                    TvShowEpisode = 0,
                    Notifications = null,
                    TaskCount = 0
                };
            }
        }

        /// <summary>
        /// Re-entry guard shared by the popup coroutines. Each guarded coroutine sets it before its
        /// first yield and must reset it on every exit path; otherwise later guarded calls return
        /// without doing anything.
        /// </summary>
        private bool _isLoadingView = false;

        /// <summary>
        /// Instance is set in Awake, which Unity runs before Start, so other scripts can reach the
        /// controller from their own Start.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Order: build the GroupController, give the background canvas the root camera, set the
        /// raycaster to match the mouse setting, then start the auth popup.
        /// </summary>
        private void Start()
        {
            this.GroupController = new GroupController(this, this._overlay);

            this.BackgroundCanvas.worldCamera = RootController.Instance.MainCamera;
            this.SetCanvasRaycasterActive(NavigationController.Instance.IsMouseEnabled);
            this.LaunchAuthSequence();
        }

        /// <summary>
        /// Asks AbstractMediaInfoHelper to unmount ISO images before the process ends.
        /// </summary>
        private void OnApplicationQuit()
        {
            AbstractMediaInfoHelper.Instance.UMountAllIsos();
        }

        private void LaunchAuthSequence()
        {
            StartCoroutine(this.LaunchAuthSequenceCoroutine());
        }

        /// <summary>
        /// Instantiates the auth popup. If the prefab could not be created, AuthSequence keeps its
        /// previous value.
        /// </summary>
        private IEnumerator LaunchAuthSequenceCoroutine()
        {
            var auth = null as AuthSequence;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<AuthSequence>("ContextualViews/Auth/AuthView", result => auth = result);

            if (auth == null)
            {
                yield break;
            }

            this.AuthSequence = auth;
        }

        #region Abonnement

        /// <summary>
        /// The popup reports a bool, and trial mode is set to its negation. A close that reports
        /// true therefore sets IsCurrentUserInTrialMode to false.
        /// </summary>
        public void ShowSubscriptionPopup()
        {
            this.StartCoroutine(this.ShowSubscriptionPopupCoroutine(ErrorCode.TrialPeriodEnded, k =>
            {
                RvolutionBusiness.Instance.IsCurrentUserInTrialMode = !k;
            }));
        }

        /// <summary>
        /// InitDisclaimers is called before SetVisibility, so the popup appears with text that
        /// matches subcriptionErrorCode. If the prefab fails, onResult is never called.
        /// </summary>
        public IEnumerator ShowSubscriptionPopupCoroutine(ErrorCode subcriptionErrorCode, Action<bool> onResult)
        {
            var subscriptionControllerComponent = null as SubscriptionControllerComponent;

            yield return StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<SubscriptionControllerComponent>("ContextualViews/PopupWindows/OutlinedSubscriptionControllerPopup", result => subscriptionControllerComponent = result));

            if (subscriptionControllerComponent == null)
            {
                yield break;
            }

            subscriptionControllerComponent.InitDisclaimers(subcriptionErrorCode);    
            subscriptionControllerComponent.SetVisibility(true);

            // WaitForClose keeps this coroutine suspended until the popup closes and passes the
            // popup's answer to onResult.
            yield return subscriptionControllerComponent.WaitForClose(onResult);
        }

        #endregion

        #region Tasks

        public void StartTask(TaskType taskType)
        {
            this.StartCoroutine(this.StartTaskCoroutine(taskType));
        }

        /// <summary>
        /// The StartTask result is not read. The task list opens once the request returns, whether
        /// the request succeeded or failed.
        /// </summary>
        private IEnumerator StartTaskCoroutine(TaskType taskType)
        {
            var result = null as StartTaskResult;

            yield return VelmeLin.StartTask(taskType, r => result = r);

            this.ShowTaskList(RvolutionBusiness.Instance.Collection);
        }

        public void StartTask(Type taskType)
        {
            StartCoroutine(this.StartTaskCoroutine(taskType));
        }

        /// <summary>
        /// Opens the task list first, then adds taskType as a component on this GameObject.
        /// taskType must derive from ClientTask; otherwise the cast gives null, an error is logged
        /// and no Run is awaited.
        /// </summary>
        private IEnumerator StartTaskCoroutine(Type taskType)
        {
            this.ShowTaskList(RvolutionBusiness.Instance.Collection);

            var task = this.gameObject.AddComponent(taskType) as ClientTask;

            if (task == null)
            {
                Debug.LogError(taskType.FullName + " is not a ClientTask");
                yield break;
            }

            yield return task.Run();
        }

        #endregion

        #region CSV

        /// <summary>
        /// Shows the "generating" notification right away, before the request is sent, so the user
        /// gets feedback during the wait.
        /// </summary>
        public void SendCollectionCsv()
        {
            NotificatorComponent.Instance.Show("CollectionCsv.GeneratingAndSending", NotificationType.Information);

            this.StartCoroutine(this.SendCollectionCsvCoroutine());
        }

        private IEnumerator SendCollectionCsvCoroutine()
        {
            // Starts as Unknown, so a callback that never runs is read as a failure.
            SendCsvCollectionResult result = new SendCsvCollectionResult() { ErrorCode = ErrorCode.Unknown };

            yield return VelmeLin.SendCollectionCsv(k => result = k);

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("CollectionCsv.GenerationSuccess", NotificationType.Information);
            }
            else
            {
                NotificatorComponent.Instance.Show("CollectionCsv.GenerationFailed", NotificationType.Error);
            }
        }

        #endregion

        /// <summary>
        /// Exit needs two back presses within 4 seconds, and only while the active view has a
        /// BaseMenuComponent. Integrator mode never exits from here.
        /// </summary>
        public void CheckExit()
        {
            if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Integrator)
            {
                return;
            }

            var activeElementCmp = NavigationController.Instance.CurrentActiveView;

            if (activeElementCmp == null || activeElementCmp.GetComponent<BaseMenuComponent>() == null)
            {
                return;
            }

            // Example: a prompt at 10:00:00 and a second press at 10:00:03 give 10:00:03 <
            // 10:00:04, so the app exits. A press at 10:00:05 shows the prompt again and restarts
            // the 4-second window.
            if (DateTime.UtcNow < _lastTimeCancelCalled.AddSeconds(4))
            {
                Exit();
            }
            else
            {
                _lastTimeCancelCalled = DateTime.UtcNow;
                NotificatorComponent.Instance.Show("Messages.ExitAppli", NotificationType.Information);
            }
        }

        #region Configuration

        public void ShowSettings()
        {
            this.StartCoroutine(this.ShowSettingsCoroutine());
        }

        /// <summary>
        /// The loaded SettingsComponent is not used further here. The guard only stops a second
        /// settings popup from loading at the same time.
        /// </summary>
        public IEnumerator ShowSettingsCoroutine()
        {
            if (this._isLoadingView)
            {
                yield break;
            }

            this._isLoadingView = true;

            var settingsComponent = null as SettingsComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SettingsComponent>("ContextualViews/Settings/OutlinedSettingsPopup", view => settingsComponent = view);

            this._isLoadingView = false;
        }

        #endregion

        #region Folder Manager

        /// <summary>
        /// Refused while InternalScan is true. ScanCoroutine sets that flag, so folders cannot be
        /// edited during an internal scan.
        /// </summary>
        public void ShowFoldersManager()
        {
            if (RvolutionBusiness.Instance.InternalScan)
            {
                Assets.Scripts.Helpers.NotificatorComponent.Instance.Show("Messages.AnotherIdentificationRunning", Assets.Scripts.Business.NotificationType.Information);
                return;
            }

            this.StartCoroutine(this.ShowFoldersManagerCoroutine());
        }

        public IEnumerator ShowFoldersManagerCoroutine()
        {
            if (this._isLoadingView)
            {
                yield break;
            }

            this._isLoadingView = true;

            var foldersManagerComponent = null as FoldersManagerComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<FoldersManagerComponent>("ContextualViews/FoldersManager/FoldersManager", view => foldersManagerComponent = view);

            this._isLoadingView = false;
        }

        #endregion

        #region Overscan

        /// <summary>
        /// Each overscan method below instantiates its own OverscanConfigurationView.
        /// </summary>
        public void ShowOversvanConfigurator()
        {
            this.StartCoroutine(this.ShowOversvanConfiguratorCoroutine());
        }

        private IEnumerator ShowOversvanConfiguratorCoroutine()
        {
            var overscanConfigurator = null as OverscanConfigurationComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", result => overscanConfigurator = result);

            if (overscanConfigurator == null)
            {
                yield break;
            }
        }

        public void ApplyOverscanRatio(float ratio)
        {
            this.StartCoroutine(this.ApplyOverscanRatioCoroutine(ratio));
        }

        /// <summary>
        /// Sets the ratio, saves it, then takes focus off the view, without user interaction. The
        /// prefab root must carry a ViewComponent, or FocusOut is called on null.
        /// </summary>
        private IEnumerator ApplyOverscanRatioCoroutine(float ratio)
        {
            var overscanConfigurator = null as OverscanConfigurationComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", result => overscanConfigurator = result);

            if (overscanConfigurator == null)
            {
                yield break;
            }

            overscanConfigurator.SetRatio(ratio);
            overscanConfigurator.SaveOverscanConfiguration();
            overscanConfigurator.gameObject.GetComponent<ViewComponent>().FocusOut();
        }

        public void ResetOverscanRatio()
        {
            this.StartCoroutine(this.ResetOverscanRatioCoroutine());
        }

        /// <summary>
        /// Same sequence as ApplyOverscanRatioCoroutine, except that ResetRatio sets the value
        /// instead of a caller-supplied ratio.
        /// </summary>
        private IEnumerator ResetOverscanRatioCoroutine()
        {
            var overscanConfigurator = null as OverscanConfigurationComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", result => overscanConfigurator = result);

            if (overscanConfigurator == null)
            {
                yield break;
            }

            overscanConfigurator.ResetRatio();
            overscanConfigurator.SaveOverscanConfiguration();
            overscanConfigurator.gameObject.GetComponent<ViewComponent>().FocusOut();
        }

        #endregion

        /// <summary>
        /// The soundtrack helper opens directly only after the terms were accepted once. Otherwise
        /// the terms popup opens first, and its Accept button then opens the helper.
        /// </summary>
        public void ShowSoundtrackHelperWindow(Button source)
        {
            if (RvolutionBusiness.Instance.Settings.SoundtrackTos)
            {
                this.StartCoroutine(this.ShowSoundtrackHelperWindowCoroutine(source));
            }
            else
            {
                this.StartCoroutine(this.ShowTosSoundtrackWindowCoroutine(source));
            }
        }

        /// <summary>
        /// Two-button terms popup. The close callback DestroyThis removes it whichever answer is
        /// chosen.
        /// </summary>
        private IEnumerator ShowTosSoundtrackWindowCoroutine(Button source)
        {
            var confirmPop = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            var buttonModels = new List<SimpleFlexibleQuestionButtonModel>();

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                AnswerValue = "Button.Accept",
                OnSelected = () =>
                   {
                       // Acceptance is stored in Settings and saved with reloadScene false, so the
                       // sprite buffer is kept and no scene reload happens before the helper
                       // window opens.
                       RvolutionBusiness.Instance.Settings.SoundtrackTos = true;
                       this.SaveSettings(false);
                       StartCoroutine(this.ShowSoundtrackHelperWindowCoroutine(source));
                   }
            });

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                DefaultSelected = true,
                AnswerValue = "Button.Decline"
            });

            confirmPop.Init(buttonModels.ToArray(), "SoundtrackTos.Title", "SoundtrackTos.Disclaimer", confirmPop.DestroyThis);
        }

        /// <summary>
        /// The helper window receives the button it was opened from through AddButtonSource.
        /// </summary>
        private IEnumerator ShowSoundtrackHelperWindowCoroutine(Button source)
        {
            var soundtrackWindow = null as SoundtrackComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SoundtrackComponent>("ContextualViews/PopupWindows/SoundtrackView", result => soundtrackWindow = result);

            if (soundtrackWindow == null)
            {
                yield break;
            }

            soundtrackWindow.AddButtonSource(source);
        }

        public void DeletePersonalSoundtrack(Button source)
        {
            this.StartCoroutine(this.DeletePersonalSoundtrackCoroutine(source));
        }

        /// <summary>
        /// Deletes on the server first. The local file, named by PersonalSoundtrackId under
        /// SoundtrackPath, is deleted only after the server reports success.
        /// </summary>
        private IEnumerator DeletePersonalSoundtrackCoroutine(Button source)
        {
            var result = null as DeletePersonalSoundtrackResult;

            yield return VelmeLin.DeletePersonalSoundtrack(
                source.Id,
                source.PersonalSoundtrackId,
                res => result = res);

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {

                // File.Delete does nothing when the file is absent, but it throws if the directory
                // does not exist.
                File.Delete(Path.Combine(BusinessPath.Instance.SoundtrackPath, source.PersonalSoundtrackId));
                NotificatorComponent.Instance.Show("Soundtrack.DeleteDone", NotificationType.Information);

                // Buttons are refreshed before the soundtrack lookup runs again, so the lookup
                // sees the updated menus.
                yield return this.ApplyButtonRefresh(result.ButtonsToRefresh);
                this.SoundtrackHelper.FindIdAndLaunchSoundtrack();
            }
            else
            {
                NotificatorComponent.Instance.Show("Soundtrack.FailedToDelete", NotificationType.Error);
            }
        }

        #region Menu Management

        /// <summary>
        /// Works on the last menu. A null or empty sortMethod, or a missing menu, does nothing. The
        /// menu is refreshed only when the method actually changes.
        /// </summary>
        public void OnSortMethodChanged(string sortMethod)
        {
            var cmp = MenuManagerComponent.Instance.LastMenuComponent;

            if (String.IsNullOrEmpty(sortMethod) || cmp == null)
            {
                return;
            }

            if (cmp.SortMethod != sortMethod)
            {
                cmp.SortMethod = sortMethod;
                this.StartCoroutine(cmp.AskToRefreshMenuCoroutine());
            }
            
            // The configuration is saved even when the sort method did not change.
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// A null or empty filter, or a missing last menu, does nothing. Otherwise the filter is
        /// switched on or off on that menu before it is reloaded.
        /// </summary>
        public void OnFilterChanged(string filter, bool value, bool forceServerRequest = false)
        {
            var cmp = MenuManagerComponent.Instance.LastMenuComponent;

            if (String.IsNullOrEmpty(filter) || cmp == null)
            {
                return;
            }

            if (value)
            {
                cmp.EnableFilter(filter);
            }
            else
            {
                cmp.DisableFilter(filter);
            }

            // forceServerRequest chooses between the two menu coroutines:
            // AskMenuFromServerCoroutine, or the AskToRefreshMenuCoroutine used by default.
            if (forceServerRequest)
            {
                this.StartCoroutine(MenuManagerComponent.Instance.LastMenuComponent.AskMenuFromServerCoroutine());
            }
            else
            {
                this.StartCoroutine(MenuManagerComponent.Instance.LastMenuComponent.AskToRefreshMenuCoroutine());
            }
        }

        /// <summary>
        /// The value argument is not read. The method always returns true after starting the
        /// search-menu load.
        /// </summary>
        public bool SearchCoroutine(String value = "")
        {
            StartCoroutine(MenuManagerComponent.Instance.LoadSearchMenu());

            return true;
        }

        #endregion

        #region NAS Stats

        public void ShowRvolutionNasStats()
        {
            StartCoroutine(this.ShowRvolutionNasStatsCoroutine());
        }

        /// <summary>
        /// Uses the shared guard, so the NAS stats view cannot load while another guarded popup is
        /// loading.
        /// </summary>
        private IEnumerator ShowRvolutionNasStatsCoroutine()
        {
            if (this._isLoadingView)
            {
                yield break;
            }

            this._isLoadingView = true;

            var statsNasComponent = null as NasStatsComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<NasStatsComponent>("ContextualViews/NasStats/NasStatsView", view => statsNasComponent = view);

            this._isLoadingView = false;
        }

        #endregion

        #region Offline
        
        public void PutEverythingInCache()
        {
            this.StartCoroutine(this.PutEverythingInCacheCoroutine());
        }
        
        /// <summary>
        /// Two steps: the offline caching view runs until it is disposed, and only if it was not
        /// canceled does a confirmation offer the switch to offline mode.
        /// </summary>
        public IEnumerator PutEverythingInCacheCoroutine()
        {
            var offlineMode = null as OfflineModeComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OfflineModeComponent>("ContextualViews/OfflineMode/OfflineModeView", result => offlineMode = result);

            var canceled = false;
            // WaitUntilDisposed reports whether the caching view was canceled.
            yield return offlineMode.WaitUntilDisposed(k => canceled = k);

            if (canceled)
            {
                yield break;
            }

            var confirmPop = null as SimpleConfirmPopup;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init("OfflineMode.SwitchToOffline", "OfflineMode.SwitchToOfflineDisclaimer");
            // Only a Yes answer switches to offline mode. GoToOffline then rebuilds the
            // controller.
            confirmPop.OnYes = this.GoToOffline;
        }

        #endregion

        /// <summary>
        /// Recreates the buffer only when it is null. An existing buffer and its sprites are left
        /// as they are.
        /// </summary>
        public void BakeCleverSpriteBuffer()
        {
            if (_spriteBuffer == null)
            {
                _spriteBuffer = new CleverSpriteBufferHelper();
            }
        }

        /// <summary>
        /// Estimates how many buttons fill a 1920x1080 screen plus one extra row, from the theme
        /// settings of the given menu. SingleOrDefault throws if two settings entries share the
        /// menu code, and a zero button height or a zero width-plus-spacing throws
        /// DivideByZeroException.
        /// </summary>
        private int ComputeButtonNumberToPreload(MenuCode menuCode)
        {
            var menuSettings = RvolutionBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menuCode);

            if (menuSettings == null)
            {
                Debug.LogError(String.Format("Unable to get theme for {0} menu", menuCode));
                return 0;
            }

            if (menuSettings.ScrollMenuSettings != null)
            {
                // Integer arithmetic. Example: margins of 100 and 100, button width 200 and
                // spacing 20 give (1920-100-100-200)/220+1 = 6+1 = 7 per row. A height of 300
                // gives 1080/300 = 3 rows, and the result is 7*(3+1) = 28.
                var elementNumbersOnTheRow = (1920 - menuSettings.LeftMarginInPixel - menuSettings.RightMarginInPixel - menuSettings.ButtonSizeInPixel.x) / (menuSettings.ButtonSizeInPixel.x + menuSettings.ButtonSpacingInPixel.x) +
                                             1;
                var rowNumber = 1080 / menuSettings.ButtonSizeInPixel.y;

                return elementNumbersOnTheRow * (rowNumber + 1);
            }

            return 0;
        }

        /// <summary>
        /// With reloadScene true, the sprite buffer is cleaned synchronously, before the save
        /// request is sent, whatever that request returns.
        /// </summary>
        public void SaveSettings(bool reloadScene = false)
        {
            if (reloadScene)
            {
                _spriteBuffer.Clean();
            }

            StartCoroutine(this.SaveSettingsCoroutine(reloadScene));
        }

        /// <summary>
        /// The controller is rebuilt only after a successful save with reloadScene set, inside a
        /// LoadingItem scope. The soundtrack volume is applied in every case.
        /// </summary>
        private IEnumerator SaveSettingsCoroutine(bool reloadScene)
        {
            var result = null as SettingsResult;

            yield return VelmeLin.SaveSettings(k => result = k);

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                if (reloadScene)
                {
                    using (new LoadingItem())
                    {
                        RootController.Instance.ReinstanciateRvolutionController();
                    }
                }
            }

            StartCoroutine(SoundtrackHelper.SetVolumeSoundtrack());
        }

        /// <summary>
        /// Sets and resets the guard synchronously around ShowTaskList, so it only blocks when a
        /// guarded coroutine already holds the flag. A null collection is passed to the task list.
        /// </summary>
        public void NotificatorShow()
        {
            if (_isLoadingView)
            {
                return;
            }
            _isLoadingView = true;
            this.ShowTaskList(null);
            _isLoadingView = false;
        }

        #region SCAS Error

        public void ScasErorLoaderShow()
        {
            this.StartCoroutine(this.ScasErrorLoaderShowCoroutine());
        }

        /// <summary>
        /// The finally block resets the guard on every exit, including the yield breaks.
        /// </summary>
        private IEnumerator ScasErrorLoaderShowCoroutine()
        {
            if (this._isLoadingView)
            {
                yield break;
            }

            this._isLoadingView = true;

            try
            {
                var taskListResult = null as TaskListResult;

                yield return VelmeLin.GetTaskList(result => taskListResult = result);

                // A missing or failed task list is treated like a running identification. The SCAS
                // error popup opens only when the server confirms that no Rescrap or SCAS task is
                // listed.
                if (taskListResult == null || !ErrorCode.Success.Equals(taskListResult.ErrorCode) || taskListResult.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
                {
                    NotificatorComponent.Instance.Show("Messages.AnotherIdentificationRunning", NotificationType.Information);
                    yield break;
                }

                var scasErrorElementComponent = null as ScasErrorPopupComponent;

                yield return
                    Prefabs.Instance.InstanciatePopupComponentWithGrid<ScasErrorPopupComponent>(
                        "ContextualViews/ScasError/OutlinedScasErrorPopup",
                        result => scasErrorElementComponent = result);

                if (scasErrorElementComponent == null)
                {
                    yield break;
                }
            }
            finally
            {
                _isLoadingView = false;
            }
        }

        #endregion

        /// <summary>
        /// Polls the server state unless the screen saver is sleeping or the app is offline. A
        /// successful poll replaces _currentState, dispatches its notifications, checks the licence
        /// when that check is stale, pushes the local trial flag, and refreshes the SCAS error
        /// count when the server has newer data.
        /// </summary>
        private IEnumerator GetApplicationStateCoroutine()
        {
            if (!ScreenSaverComponent.Instance.IsSleeping)
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    // No need to pool application state, nothing can change in our collection
                    yield break;
                }

                // A poll that is still running keeps the monitor, so this call gives up instead of
                // overlapping it. The finally block releases the monitor on every exit after it is
                // entered.
                if (!Monitor.TryEnter(_getApplicationStateMonitor))
                {
                    yield break;
                }

                try
                {
                    var stateResult = null as StateResult;

                    yield return VelmeLin.GetState(result => { stateResult = result; });

                    if (stateResult == null || stateResult.ErrorCode != ErrorCode.Success)
                    {
                        yield break;
                    }

                    // Only successful replies are stored, so CurrentState keeps the last good
                    // values after a failed poll.
                    _currentState = stateResult;

                    if (stateResult.Notifications != null)
                    {
                        // Each notification goes first to OnNotificationReceived subscribers, then
                        // to the notificator popup.
                        foreach (var notification in stateResult.Notifications)
                        {
                            if (OnNotificationReceived != null)
                            {
                                OnNotificationReceived(notification);
                            }

                            NotificatorComponent.Instance.ShowNotificationFromServer(notification);
                        }
                    }

                    // LastUserLicenceCheckUTC is read as a tick count. Example: a tick value from
                    // 45 minutes ago gives 45 > 30, so the licence is checked again; one from 10
                    // minutes ago skips the check.
                    if ((DateTime.UtcNow - new DateTime(stateResult.LastUserLicenceCheckUTC)).TotalMinutes > 30)
                    {
                        var userLicenceHelper = new UserLicenceHelper();
                        yield return userLicenceHelper.CheckUserLicenceStatus();
                    }

                    // When the server trial flag differs from the local one, the local value is
                    // sent to the server. The reply is not inspected.
                    if (stateResult.IsCurrentUserInTrialMode != RvolutionBusiness.Instance.IsCurrentUserInTrialMode)
                    {
                        var result = null as ErrorCodeResult;

                        yield return VelmeLin.SetTrialMode(RvolutionBusiness.Instance.IsCurrentUserInTrialMode, (k) => result = k);
                    }

                    var collectionInfos = RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);

                    // The stored date advances only when the update succeeds, so a failed count
                    // update is tried again on the next poll.
                    if (stateResult.LastMediasScasErrorUpdate > collectionInfos.DateLastUpdateMediaScasErrorCount)
                    {
                        yield return MediaScasErrorManagerComponent.UpdateMediaScasErrorCount((success) =>
                        {
                            if (success)
                            {
                                collectionInfos.DateLastUpdateMediaScasErrorCount = stateResult.LastMediasScasErrorUpdate;
                                RvolutionBusiness.Instance.SaveConfiguration();
                            }
                        });
                    }
                }
                finally
                {
                    Monitor.Exit(_getApplicationStateMonitor);
                }
            }
        }

        /// <summary>
        /// Opens the collection statistics popup without a result callback.
        /// </summary>
        public void ShowCollectionStat()
        {
            this.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<Components.CollectionStatsComponent>("ContextualViews/PopupWindows/OutlinedCollectionStats"));
        }

        #region Caches

        public void ShowCacheManager()
        {
            this.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<CacheManagerComponent>("ContextualViews/Settings/OutlinedCacheManagerPopup"));
        }

        public void ShowButtonAppearanceManager()
        {
            this.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<ButtonAppearanceManagerComponent>("ContextualViews/VideoButtonAppearance/ButtonAppearanceManagerView"));
        }

        #endregion

        #region Scan

        /// <summary>
        /// WaitForSeconds uses scaled game time, so a time scale of zero would hold the scan back.
        /// </summary>
        public void StartScanWithDelay(int seconds, bool isSilent)
        {
            StartCoroutine(this.DelayScanAtStart(seconds, isSilent));
        }

        private IEnumerator DelayScanAtStart(int seconds, bool isSilent)
        {
            yield return new WaitForSeconds(seconds);
            this.Scan(isSilent);
        }

        public void Scan(bool isSilentScan, bool isWantingToScanMediaScasError = false)
        {
            StartCoroutine(this.ScanCoroutine(isSilentScan, isWantingToScanMediaScasError));
        }

        private void ShowFeatureAvailableOnRvolutionNasOnly()
        {
            StartCoroutine(this.ShowFeatureAvailableOnRvolutionNasOnlyCoroutine());
        }

        /// <summary>
        /// Informs the user that the feature needs the NAS. Tell Me More opens one web page when
        /// Settings.Language is exactly "fr-FR" and another for every other language.
        /// </summary>
        private IEnumerator ShowFeatureAvailableOnRvolutionNasOnlyCoroutine()
        {
            var confirmPop = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init(new SimpleFlexibleQuestionButtonModel[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "Button.TellMeMore",
                    OnSelected = () =>
                    {
                        if (RvolutionBusiness.Instance.Settings.Language == "fr-FR")
                        {
                            Application.OpenURL("http://www.product-site.example/FR/nas_rip.html");
                        }
                        else
                        {
                            Application.OpenURL("http://www.product-site.example/nas_rip.html");
                        }
                    }

                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    DefaultSelected = true,
                    AnswerValue = "Button.Close"
                }
            }, "RvolutionNAS.FeatureRvolutionNASOnly", "RvolutionNAS.FeatureRvolutionNASOnlyDisclaimer", confirmPop.DestroyThis);
        }

        private void GetApplicationState()
        {
            this.StartCoroutine(this.GetApplicationStateCoroutine());
        }

        /// <summary>
        /// Opens the task list only when the streaming scan request returns success. A null reply
        /// or a failure produces no message.
        /// </summary>
        private IEnumerator ServerScanCoroutine()
        {
            var errorCodeResult = null as ErrorCodeResult;

            yield return VelmeLin.ScanStreaming(result => errorCodeResult = result);

            if (errorCodeResult != null)
            {
                if (errorCodeResult.ErrorCode.Equals(ErrorCode.Success))
                {
                    this.NotificatorShow();
                }
            }
        }

        /// <summary>
        /// Runs at most one internal scan at a time. The InternalScan flag is checked and set under
        /// _lockScan, and a second call gets the "another identification running" notification.
        /// </summary>
        private IEnumerator ScanCoroutine(bool isSilentScan,
            bool isWantingToScanMediaScasError = false)
        {
            lock (_lockScan)
            {
                if (RvolutionBusiness.Instance.InternalScan)
                {
                    Assets.Scripts.Helpers.NotificatorComponent.Instance.Show("Messages.AnotherIdentificationRunning", Assets.Scripts.Business.NotificationType.Information);
                    yield break;
                }

                // Set here and not cleared in this method. ShowFoldersManager and later scans
                // refuse while it stays true.
                RvolutionBusiness.Instance.InternalScan = true;

                // A silent scan runs without opening the task list.
                if (!isSilentScan)
                {
                    this.NotificatorShow();
                }
            }

            // The scan runs as an InternalScanTask added to this GameObject, configured with both
            // flags before Run starts.
            var internalScanTask = this.gameObject.AddComponent<InternalScanTask>();

            internalScanTask.IsSilentScan = isSilentScan;
            internalScanTask.IsWantingToScanMediaScasError = isWantingToScanMediaScasError;

            yield return internalScanTask.Run();
        }

        #endregion

        /// <summary>
        /// A null hash gives null. Hashes that start with the theme prefix are served by
        /// RvolutionVideoThemeManager and never touch the buffer. Every other hash is looked up in
        /// the buffer for the requested size, under _lockBuffer.
        /// </summary>
        public Sprite GetSpriteFromBuffer(string hash, int width, int height)
        {
            if (hash == null)
            {
                return null;
            }
            else if (hash.StartsWith("component/Themes/"))
            {
                return RvolutionVideoThemeManager.GetThemedSprite(hash);
            }

            lock (_lockBuffer)
            {
                return _spriteBuffer.GetSprite(hash, width, height);
            }
        }

        /// <summary>
        /// Null hashes or sprites are ignored. Theme-path hashes are not filtered here, unlike in
        /// GetSpriteFromBuffer.
        /// </summary>
        public void AddSpriteToBuffer(string hash, Sprite s, int containerWidth, int containerHeight)
        {
            if (hash == null || s == null)
            {
                return;
            }

            lock (_lockBuffer)
            {
                _spriteBuffer.AddSprite(hash, s, containerWidth, containerHeight);
            }
        }

        /// <summary>
        /// Reads the buffer state without taking _lockBuffer.
        /// </summary>
        public bool IsSpriteBufferFull()
        {
            return _spriteBuffer.IsFull();
        }

        public void PreloadBackgroundData(string background)
        {
            StartCoroutine(this.PreloadBackgroundCoroutine(background));
        }

        /// <summary>
        /// Uses the movie synopsis background size as the cache size. With no synopsis settings in
        /// the theme, nothing is preloaded.
        /// </summary>
        public IEnumerator PreloadBackgroundCoroutine(string background)
        {
            var synoSettings = RvolutionBusiness.Instance.ThemeSettings.MovieSynopsisSettings;

            if (synoSettings == null)
            {
                yield break;
            }

            var s = GetSpriteFromBuffer(background, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight);

            // Fetches the sprite only on a buffer miss. If the fetch yields null,
            // AddSpriteToBuffer ignores it, and a later call fetches again.
            if (s == null)
            {
                yield return RvolutionBusiness.Instance.GetSprite(background, Business.Pictures.PictureTypeEnum.Background, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight, result => s = result, false);

                AddSpriteToBuffer(background, s, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight);
            }
        }

        #region Button action methods

        #region Edit media

        /// <summary>
        /// Loads the media. Movies also need their associated demo trailers and the full trailer
        /// list, which both feed the edit view. Every exit path resets the guard.
        /// </summary>
        private IEnumerator EditSelectedCoroutine(Button selected)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            _isLoadingView = true;

            var tempMedia = null as Rvolution.Api.Common.Media;
            var demoTrailerAssociated = null as DemoTrailerAssociation[];
            yield return VelmeLin.GetMedia(selected.Id, delegate (MediaResult result)
            {
                tempMedia = result.MediaInfo;
            });

            if (tempMedia == null)
            {
                _isLoadingView = false;
                yield break;
            }

            var demoTrailersResult = null as GetAllDemoTrailersResult;
            // Trailer data is requested only for movies. For other types both trailer values stay
            // null and SetDemoTrailersAllAndAssociated is not called.
            if (tempMedia.Type == MediaType.Movie)
            {
                yield return VelmeLin.GetDemoTrailersAssociatedToMedia(tempMedia.Id, delegate (GetDemoTrailersAssociatedToMediaResult result)
                {
                    demoTrailerAssociated = result.DemoTrailerAssociations;
                });
                yield return VelmeLin.GetAllDemoTrailers(delegate (GetAllDemoTrailersResult result)
                {
                    demoTrailersResult = result;
                });
            }

            var editMediaComponent = null as EditMediaComponent;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<EditMediaComponent>("ContextualViews/EditMedia/EditMediaView", result => editMediaComponent = result);

            if (editMediaComponent == null)
            {
                _isLoadingView = false;
                yield break;
            }

            editMediaComponent.SetMedia(tempMedia);
            if (tempMedia.Type == MediaType.Movie)
            {
                // The null-conditional operator passes null trailers when the trailer list request
                // returned nothing.
                editMediaComponent.SetDemoTrailersAllAndAssociated(demoTrailersResult?.DemoTrailers, demoTrailerAssociated);
            }

            _isLoadingView = false;
        }

        public void EditSelected(Button selected)
        {            
            StartCoroutine(EditSelectedCoroutine(selected));
        }

        #endregion

        #region MediaInfo

        /// <summary>
        /// Analyses the media file locally and sends the technical info to the server in place of
        /// the stored info. Only video, show, episode and meta buttons qualify.
        /// </summary>
        public IEnumerator ForceMediaInfoCoroutine(Button selected)
        {
            // The LoadingItem scope lasts for the whole coroutine and is disposed on every yield
            // break as well as on normal completion.
            using (new LoadingItem())
            {
                if (selected.Type != ButtonType.Video
                    && selected.Type != ButtonType.Tvshow
                    && selected.Type != ButtonType.TvshowEpisode
                    && selected.Type != ButtonType.Meta)
                {
                    yield break;
                }

                Rvolution.Api.Common.Media media = null;

                yield return VelmeLin.GetMedia(
                    selected.Id,
                    k => media = (k != null) ? k.MediaInfo : null);

                if (media == null)
                {
                    yield break;
                }

                Rvolution.Api.Common.TechnicalInfo technicalInfo = null;

                // MountAndAnalyse receives the media path and true. A null reply or null
                // TechnicalInfo leads to the warning below.
                yield return MediaInfoWorkerComponent.Instance.MountAndAnalyse(
                    media.Path,
                    true,
                    k => technicalInfo = (k != null) ? k.TechnicalInfo : null);

                if (technicalInfo == null)
                {
                    NotificatorComponent.Instance.Show("Notifications.TechnicalInfoNotFound", NotificationType.Warning);

                    yield break;
                }

                OverrideTechnicalInformationResult result = null;

                // The override result is not checked. The open synopsis is updated with the
                // analysed info whatever the server returned.
                yield return VelmeLin.OverrideTechnicalInformationWithMediaInfo(
                    selected.Id,
                    technicalInfo,
                    k => result = k);

                var currentMenu = MenuManagerComponent.Instance.LastMenuComponent;

                // Only a synopsis or season details menu that has a GlobalSynopsisComponent with a
                // media gets the new info applied and redrawn.
                if (currentMenu is SynopsisComponent
                    || currentMenu is SeasonDetailsMenu)
                {
                    var globalSynopsisComponent = currentMenu.GetComponent<GlobalSynopsisComponent>();

                    if (globalSynopsisComponent == null
                        || globalSynopsisComponent.Media == null)
                    {
                        yield break;
                    }

                    globalSynopsisComponent.Media.TechnicalInfo = technicalInfo;
                    globalSynopsisComponent.Refresh();
                }
            }
        }

        #endregion

        /// <summary>
        /// Prepares a rescrape of one item. It refuses while Rescrap or SCAS tasks run, maps the
        /// button type to an item type, asks NAS users to confirm movie or show, decides whether
        /// the file must move, and then configures the rescrap view.
        /// </summary>
        public IEnumerator ReScrapSelectedCoroutine(Button selected)
        {
            // The guard is checked here but set only after the task-list check, so the "already
            // running" path leaves it untouched.
            if (_isLoadingView)
            {
                yield break;
            }

            var taskListResult = null as TaskListResult;

            yield return VelmeLin.GetTaskList(result => taskListResult = result);
            // A missing or failed task list counts as busy, like an actual Rescrap or SCAS task.
            if (taskListResult == null ||
                !ErrorCode.Success.Equals(taskListResult.ErrorCode) ||
                    taskListResult.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
            {
                Assets.Scripts.Helpers.NotificatorComponent.Instance.Show(Assets.Scripts.Components.LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), Assets.Scripts.Business.NotificationType.Information);
                yield break;
            }

            _isLoadingView = true;

            var getPath = new PathHashMediaResult();

            // getPath is pre-initialised, so it refers to an object even if the callback never
            // assigns it.
            yield return VelmeLin.GetPathMedia(selected.Id, selected.Type, result => getPath = result);

            var title = selected.Text;

            ItemType itemType;
            // Search variants map to the same item types as their plain counterparts. Any other
            // button type resets the guard and stops.
            switch (selected.Type)
            {
                case ButtonType.Tvshow:
                    itemType = ItemType.Show;
                    break;
                case ButtonType.TvshowEpisode:
                case ButtonType.TvshowEpisodeSearch:
                    itemType = ItemType.Episode;
                    break;
                case ButtonType.Video:
                case ButtonType.VideoSearch:
                    itemType = ItemType.Movie;
                    break;
                case ButtonType.Meta:
                case ButtonType.MetaSearch:
                    itemType = ItemType.Meta;
                    break;
                default:
                    _isLoadingView = false;
                    yield break;
            }

            var media = new MediaScas();
            var isNas = false;

            var shouldMoveFile = false;

            // Only movies and shows on a NAS path get the type question and possibly a file move.
            // Episodes and meta items skip it.
            if (itemType == ItemType.Movie || itemType == ItemType.Show)
            {
                yield return NasHelper.CheckRvolutionNASPath(getPath.MediaPathHash.Path, (k) => isNas = k);

                if (isNas)
                {
                    // The type mapped from the button is kept so that a different answer from the
                    // user can be detected.
                    var sourceType = itemType;

                    yield return this.ShowWhatTypeIsThisVideoCoroutine(k => itemType = k);

                    // Example: the button maps to Movie and the user picks Show, so the file must
                    // move. If the user keeps Movie, it moves only when RenameFileOnNasWhenScan is
                    // on.
                    if (sourceType != itemType || RvolutionBusiness.Instance.Settings.RenameFileOnNasWhenScan)
                    {
                        shouldMoveFile = true;
                    }
                }
            }

            var view = null as RescrapViewComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<RescrapViewComponent>("ContextualViews/Rescrap/OutlinedRescrapView", result => view = result);

            if (view == null)
            {
                _isLoadingView = false;
                yield break;
            }

            // media was created empty above, so its path comes from the GetPathMedia reply.
            if (media.Path == null)
            {
                media.Path = getPath.MediaPathHash.Path;
            }

            media.Type = itemType;
            media.Title = title;
            media.Id = selected.Id;
            media.Hash = getPath.MediaPathHash.Hash;
            // The view receives the fully filled MediaScas. Technical information is not
            // requested, and the move flag follows the NAS decision.
            view.Media = media;
            view.NeedTechnicalInformation = false;
            view.MoveFileBeforeRescrap = shouldMoveFile;

            _isLoadingView = false;
        }

        /// <summary>
        /// Asks whether a video is a movie or a show. Movie is selected by default. If the popup
        /// closes without a choice, Unknown is reported. If the prefab fails, onResult is never
        /// called and the caller keeps its value.
        /// </summary>
        public IEnumerator ShowWhatTypeIsThisVideoCoroutine(Action<ItemType> onResult)
        {
            var newType = ItemType.Unknown;
            var popupTypeVideo = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => popupTypeVideo = result);

            if (popupTypeVideo == null)
            {
                yield break;
            }

            var buttonModels = new List<SimpleFlexibleQuestionButtonModel>();

            // The answer texts are translated here, unlike the title and body keys passed to Init.
            buttonModels.Add(new SimpleFlexibleQuestionButtonModel() { DefaultSelected = true, OnSelected = () => newType = ItemType.Movie, AnswerValue = LocalizationComponent.TranslateText("ItemType.Movie") });

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel() { OnSelected = () => newType = ItemType.Show, AnswerValue = LocalizationComponent.TranslateText("ItemType.TvShow") });

            popupTypeVideo.Init(buttonModels.ToArray(), "Rescrap.ChooseTypeTitle", "Rescrap.ChooseTypeDisclaimer");

            // Returns only after the popup closes, so newType holds the user's choice when
            // onResult runs.
            yield return popupTypeVideo.WaitForClose();

            // An exception thrown by the caller's callback is logged and shown as an error
            // notification instead of ending the coroutine.
            try
            {
                if (onResult != null)
                {
                    onResult(newType);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception.Message);
                Assets.Scripts.Helpers.NotificatorComponent.Instance.Show(exception.Message, Assets.Scripts.Business.NotificationType.Error);
            }
        }

        /// <summary>
        /// Sends one request that resets the item's scraped data, then applies the returned button
        /// refresh. Unlike ReScrapSelectedCoroutine, it asks no questions, and search button types
        /// are refused.
        /// </summary>
        public IEnumerator ReScrapToEmptySelectedCoroutine(Button selected)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            var taskListResult = null as TaskListResult;

            yield return VelmeLin.GetTaskList(result => taskListResult = result);
            if (taskListResult == null ||
                !ErrorCode.Success.Equals(taskListResult.ErrorCode) ||
                    taskListResult.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
            {
                Assets.Scripts.Helpers.NotificatorComponent.Instance.Show(Assets.Scripts.Components.LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), Assets.Scripts.Business.NotificationType.Information);
                yield break;
            }

            // Shows the loading indicator for the whole request and refresh. The scope is disposed
            // on every exit.
            using (new LoadingItem())
            {
                _isLoadingView = true;
                var getPath = new PathHashMediaResult();
                yield return VelmeLin.GetPathMedia(selected.Id, selected.Type, result => getPath = result);
                var title = selected.Text;
                ItemType itemType;
                // Only the four plain types map here. Search variants fall to default, which
                // resets the guard and stops.
                switch (selected.Type)
                {
                    case ButtonType.Tvshow:
                        itemType = ItemType.Show;
                        break;
                    case ButtonType.TvshowEpisode:
                        itemType = ItemType.Episode;
                        break;
                    case ButtonType.Video:
                        itemType = ItemType.Movie;
                        break;
                    case ButtonType.Meta:
                        itemType = ItemType.Meta;
                        break;
                    default:
                        _isLoadingView = false;
                        yield break;
                }

                RescrapToEmptyResult rescrapToEmptyResult = null;
                // Sends the path and hash from GetPathMedia along with the mapped type. Any
                // failure shows the error notification and resets the guard.
                yield return VelmeLin.RescrapToEmptyItem(getPath.MediaPathHash.Path, getPath.MediaPathHash.Hash, itemType, 0, result => rescrapToEmptyResult = result);
                if (rescrapToEmptyResult == null || rescrapToEmptyResult.ErrorCode != ErrorCode.Success)
                {
                    NotificatorComponent.Instance.Show("Messages.ScrapRequestError", NotificationType.Information);
                    _isLoadingView = false;
                    yield break;
                }

                // The singly named ButtonToRefresh field is passed to ApplyButtonRefresh, which
                // takes an array.
                yield return ApplyButtonRefresh(rescrapToEmptyResult.ButtonToRefresh);
                _isLoadingView = false;
            }
        }

        public void ReScrapSelected(Button selected)
        {
            StartCoroutine(ReScrapSelectedCoroutine(selected));
        }

        public void ForceMediaInfo(Button selected)
        {
            StartCoroutine(this.ForceMediaInfoCoroutine(selected));
        }

        public void ReScrapToEmptySelected(Button selected)
        {
            StartCoroutine(ReScrapToEmptySelectedCoroutine(selected));
        }

        /// <summary>
        /// The finally block resets the guard on every exit, including when the prefab fails.
        /// </summary>
        public IEnumerator SetPictureSelectedCoroutine(Button button)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            try
            {
                _isLoadingView = true;

                var setPictureComponenet = null as SetPictureComponent;

                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SetPictureComponent>("ContextualViews/NeoSetPictures/OutlinedSetPicture",
                    result => setPictureComponenet = result);

                if (setPictureComponenet == null)
                {
                    yield break;
                }

                // The picture view receives the target button after instantiation.
                setPictureComponenet.SelectedButton = button;
            }
            finally
            {
                _isLoadingView = false;
            }            
        }

        public void SetPictureSelected(Button button)
        {
            StartCoroutine(SetPictureSelectedCoroutine(button));
        }

        public void SetThisButtonAsGroupPicture(Button button)
        {
            StartCoroutine(SetThisButtonAsGroupPictureCoroutine(button));
        }

        /// <summary>
        /// The group is the menu on screen; it takes the picture of this item. The menus are
        /// fetched again so the group's button shows it.
        /// </summary>
        private IEnumerator SetThisButtonAsGroupPictureCoroutine(Button button)
        {
            var result = null as SetGroupPictureResult;
            yield return VelmeLin.SetGroupPicture(MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Id, button.Id, k => result = k);
            yield return ReloadMenusUnlessGroupPictureFailed(result);
        }

        public void SetPictureFromSagaSelected(Button button)
        {
            StartCoroutine(SetPictureFromSagaSelectedCoroutine(button));
        }

        /// <summary>
        /// The group on screen takes the saga picture of this item's saga.
        /// </summary>
        private IEnumerator SetPictureFromSagaSelectedCoroutine(Button button)
        {
            var result = null as ErrorCodeResult;
            yield return VelmeLin.SetGroupSaga(MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Id, button.Id, k => result = k);
            yield return ReloadMenusUnlessGroupPictureFailed(result);
        }

        /// <summary>
        /// A failed change of the group's picture is notified; otherwise the menus are fetched
        /// again so the group's button shows the new picture.
        /// </summary>
        private IEnumerator ReloadMenusUnlessGroupPictureFailed(ErrorCodeResult result)
        {
            // SetGroupPictureResult is passed here as an ErrorCodeResult, so both group picture
            // calls share this check.
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Groups.SetGroupPictureFailure", NotificationType.Error);
                yield break;
            }

            yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
        }

        /// <summary>
        /// The subtitle view receives the source button. The guard is reset on both exits.
        /// </summary>
        public IEnumerator DownloadSelectedSubtitlesCoroutine(Button button)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            _isLoadingView = true;

            var downloadSubtitle = null as DownloadSubtitleComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<DownloadSubtitleComponent>("ContextualViews/DownloadSubtitle/DownloadSubtitleView",
                k => downloadSubtitle = k);

            if (downloadSubtitle == null)
            {
                _isLoadingView = false;
                yield break;
            }

            downloadSubtitle.SetSourceButton(button);

            _isLoadingView = false;
        }

        /// <summary>
        /// Stores the chosen subtitle language in the collection date and saves the configuration,
        /// mounts the media path, downloads the subtitle on a worker thread, and reports the
        /// outcome by the button's text.
        /// </summary>
        private IEnumerator OnLangChoosenCoroutine(Button button, SubtitlesInfo[] subtitlesInfos, CollectionDate collectionDate, string databasePath, string selectedKey)
        {
            // Selects the info whose IDSubtitleFile equals selectedKey. With no match, the saved
            // language stays unchanged.
            var subtitlesInfo = subtitlesInfos.FirstOrDefault(k => k.IDSubtitleFile == selectedKey);

            if (subtitlesInfo != null)
            {
                collectionDate.SubtitleLanguage = subtitlesInfo.SubLanguageID;
            }

            // The configuration is saved before the mount and download, so the language choice
            // persists even if the download fails.
            RvolutionBusiness.Instance.SaveConfiguration();

            // The MountResult is disposed when this block exits, including the yield break taken
            // when the path cannot be mounted.
            using (var mountResult = new MountResult())
            {
                yield return
                    AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(
                        databasePath,
                        true,
                        cmp => mountResult.CopyFrom(cmp));

                if (mountResult.MountedPath == null)
                {
                    NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.PathNotFound"), databasePath), NotificationType.Error);

                    yield break;
                }

                var openSubtitltesDownload = new SubtitlesScraper();
                var downloaded = false;

                // The download runs off the main thread. downloaded is captured by the lambda and
                // read only after WaitThreadOver yields control back.
                var threadedMethod = new ThreadedMethod(() => { downloaded = openSubtitltesDownload.ObsoleteDownloadSub(selectedKey, mountResult.MountedPath, subtitlesInfo.SubLanguageID); });

                yield return threadedMethod.WaitThreadOver();

                if (downloaded)
                {
                    NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleDownloaded"), button.Text), NotificationType.Information);
                }
                else
                {
                    NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleNotDownloaded"), button.Text), NotificationType.Error);
                }
            }
        }

        public void DownloadSubtitlesSelected(Button button)
        {
            StartCoroutine(DownloadSelectedSubtitlesCoroutine(button));
        }

        /// <summary>
        /// Fetches the trailer address, then plays it. IsTrailerStarting blocks a second lookup,
        /// and a LoadingItem covers the lookup and playback.
        /// </summary>
        private IEnumerator LaunchTrailerVideo(Button button)
        {
            if (IsTrailerStarting)
            {
                NotificatorComponent.Instance.Show("Messages.TrailerAlreadyStarting", NotificationType.Information);
            }
            else
            {
                var trailerFound = PlayErrorCode.Failed;
                using (new LoadingItem())
                {
                    IsTrailerStarting = true;

                    GetRvolutionTrailerResult result = null;
                    yield return RvolutionCloudClient.GetRvolutionTrailer(button, k => result = k);

                    // The flag is cleared as soon as the lookup returns, before playback starts.
                    IsTrailerStarting = false;

                    if (result == null)
                    {
                        NotificatorComponent.Instance.Show("Connect.UnreachableServerMsg", NotificationType.Error);
                        yield break;
                    }

                    if (result.ErrorCode == ErrorCode.Success)
                    {
                        if (result.TrailerUrl != null)
                        {
                            yield return AbstractPlayerHelper.Instance.PlayTrailer(result.TrailerUrl, k => trailerFound = k);
                        }
                        else
                        {
                            NotificatorComponent.Instance.Show("Messages.TrailerNotFound", NotificationType.Error);
                        }
                    }
                    else
                    {
                        // On failure, an ElementInQueueToGenerate of -1 shows "trailer not found".
                        // Any other value shows the translated "no trailer found" message.
                        if (result.ElementInQueueToGenerate == -1)
                        {
                            NotificatorComponent.Instance.Show("Messages.TrailerNotFound", NotificationType.Error);
                        }
                        else
                        {
                            NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Notifications.NoTrailerFound"), NotificationType.Error);
                        }
                    }
                }
            }
        }

        public void LaunchSelectedTrailer(Button button)
        {
            StartCoroutine(LaunchTrailerVideo(button));
        }

        #region PlayOverlay

        /// <summary>
        /// Only video, video search, meta search, show, episode and meta buttons can play. A null
        /// button or any other type stops here.
        /// </summary>
        public IEnumerator PlaySelectedCoroutine(Button button)
        {
            if (button == null || (button.Type != ButtonType.Video
                && button.Type != ButtonType.VideoSearch
                && button.Type != ButtonType.MetaSearch
                && button.Type != ButtonType.Tvshow
                && button.Type != ButtonType.TvshowEpisode
                && button.Type != ButtonType.Meta))
            {
                yield break;
            }

            var media = null as MediaResult;

            yield return VelmeLin.GetMedia(
                button.Id,
                k => media = k);

            // A null reply or null MediaInfo reaches PlaySelectedMedia as null, which returns
            // without opening an overlay.
            PlaySelectedMedia(media?.MediaInfo, button);
        }

        public void PlaySelected(Button selected)
        {
            StartCoroutine(PlaySelectedCoroutine(selected));
        }

        public void PlaySelectedMedia(Rvolution.Api.Common.Media media, Button mediaButton = null)
        {
            if (media == null)
            {
                return;
            }

            StartCoroutine(this.ShowPlayOverlay(media, mediaButton));
        }

        /// <summary>
        /// Opens the play overlay for a media. If an overlay already exists under PopupSection,
        /// nothing is opened, so there is at most one.
        /// </summary>
        private IEnumerator ShowPlayOverlay(Rvolution.Api.Common.Media media, Button mediaButton = null)
        {
            var playOverlay = null as SynopsisVideoLauncherComponent;

            if (PopupSection.GetComponentInChildren<SynopsisVideoLauncherComponent>() != null)
            {
                yield break;
            }

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SynopsisVideoLauncherComponent>("ContextualViews/PlayOverlay/SynopsisMedia",
                result => playOverlay = result);

            if (playOverlay == null)
            {
                yield break;
            }

            playOverlay.MediaButton = mediaButton;
            playOverlay.Media = media;
            // The overlay receives the button, the media and the current menu as its parent.
            playOverlay.Parent = MenuManagerComponent.Instance.LastMenuComponent;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an item from the library only, never the file. Groups are deleted by GroupId and
        /// every other listed item type by MovieId. Unlisted types do nothing.
        /// </summary>
        public IEnumerator DeleteSelectedFromRvolutionCoroutine(Button button)
        {
            if (button == null)
            {
                yield break;
            }

            DeleteType deleteType;
            switch (button.Type)
            {
                case ButtonType.Video:
                case ButtonType.TvshowEpisode:
                case ButtonType.TvshowSeason:
                case ButtonType.Tvshow:
                case ButtonType.Saga:
                case ButtonType.Folder:
                case ButtonType.Meta:
                case ButtonType.VideoSearch:
                case ButtonType.TvshowEpisodeSearch:
                case ButtonType.MetaSearch:
                    deleteType = DeleteType.MovieId;
                    break;
                case ButtonType.Group:
                    deleteType = DeleteType.GroupId;
                    break;
                default:
                    yield break;

            }

            var overlay = null as LoadingOverlayComponent;

            // The loading overlay covers the delete and the menu reload, and it is destroyed
            // whether the delete succeeded or not.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", result => overlay = result);

            if (overlay == null)
            {
                yield break;
            }

            var deleteItemResult = null as DeleteItemResult;

            yield return VelmeLin.Delete(button.Id, deleteType, result => deleteItemResult = result);

            // Menus reload only on success. A failed delete ends without any notification.
            if (deleteItemResult != null && deleteItemResult.ErrorCode == ErrorCode.Success)
            {
                yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
            }

            Destroy(overlay.gameObject);
        }

        #endregion

        #region Multiple Selection

        /// <summary>
        /// Checks the guard but does not set it. Grouping itself runs in GroupController.
        /// </summary>
        public void GroupSelected(Button selected)
        {
            if (_isLoadingView)
            {
                return;
            }
            this.StartCoroutine(GroupController.GroupSelectedCoroutine(selected));
        }

        #endregion

        /// <summary>
        /// Movies, shows, episodes and meta items first ask whether to delete only the item or also the file.
        /// Other button types delete only the item, with no question.
        /// </summary>
        public void DeleteSelected(Button selected)
        {
            if (selected.Type == ButtonType.Video
                || selected.Type == ButtonType.Tvshow
                || selected.Type == ButtonType.TvshowEpisode
                || selected.Type == ButtonType.VideoSearch
                || selected.Type == ButtonType.Meta
                || selected.Type == ButtonType.MetaSearch)
            {
                this.AskIfDeleteFile(selected);
                return;
            }

            this.StartCoroutine(this.DeleteSelectedFromRvolutionCoroutine(selected));
        }

        public void DeleteFromNextModule(Button selected)
        {
            StartCoroutine(DeleteFromNextModuleCoroutine(selected.Id));
        }

        /// <summary>
        /// Removes an item from the module after the current one. A failure is only logged, with
        /// "NULL" when no reply came, and on success the current menu reloads.
        /// </summary>
        private IEnumerator DeleteFromNextModuleCoroutine(Guid targetId)
        {
            var deleteItemFromNextModuleResult = null as DeleteItemFromNextModuleResult;

            yield return VelmeLin.DeleteItemFromNextModule(targetId, delegate (DeleteItemFromNextModuleResult result)
            {
                deleteItemFromNextModuleResult = result;
            });

            if (deleteItemFromNextModuleResult == null || deleteItemFromNextModuleResult.ErrorCode != ErrorCode.Success)
            {
                var status = deleteItemFromNextModuleResult == null ? "NULL" : deleteItemFromNextModuleResult.ErrorCode.ToString();
                Debug.LogError("Something went wrong while delete video from next " + targetId + "(" + status + ")");
                yield break;
            }

            yield return MenuManagerComponent.Instance.ReloadCurrentMenu();
        }

        private void AskIfDeleteFile(Button selected)
        {
            this.StartCoroutine(this.AskIfDeleteFileCoroutine(selected));
        }

        /// <summary>
        /// First question for deletions that involve a file. Just the item deletes it from the
        /// library, and item and file leads to a second confirmation.
        /// </summary>
        private IEnumerator AskIfDeleteFileCoroutine(Button selected)
        {
            var confirmPop = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init(new SimpleFlexibleQuestionButtonModel[]
            {
                new SimpleFlexibleQuestionButtonModel
                {
                    // This answer is selected by default, so a blind confirm press deletes only
                    // the library entry.
                    AnswerValue = "DeleteMedia.JustMedia",
                    DefaultSelected = true,
                    OnSelected = () =>this.StartCoroutine(this.DeleteSelectedFromRvolutionCoroutine(selected))
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "DeleteMedia.MediaAndFile",
                    OnSelected = () => this.AskDeleteConfimation(selected)
                }
            }, "DeleteMedia.DeleteItemOnlyOrBoth", "DeleteMedia.DeleteItemOnlyOrBothDisclaimer", confirmPop.DestroyThis);
        }

        private void AskDeleteConfimation(Button selected)
        {
            this.StartCoroutine(this.AskDeleteConfimationCoroutine(selected));
        }

        /// <summary>
        /// Final confirmation before the file is removed. Cancel is selected by default.
        /// </summary>
        private IEnumerator AskDeleteConfimationCoroutine(Button selected)
        {
            var confirmPop = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init(new SimpleFlexibleQuestionButtonModel[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "DeleteMedia.ImSureToDelete",
                    OnSelected = () => this.StartCoroutine(this.DeleteFileThenElementFromRvolution(selected))
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Cancel",
                    DefaultSelected = true
                }
            }, "Popup.AreYouSure", "DeleteMedia.DeleteConfirmDisclaimer", confirmPop.DestroyThis);
        }

        /// <summary>
        /// Deletes the media file or folder first, and removes the library item only if that
        /// worked. If the item cannot be loaded, the path cannot be mounted, the path does not
        /// exist or the delete throws, an error message explains the cause.
        /// </summary>
        private IEnumerator DeleteFileThenElementFromRvolution(Button selected)
        {
            var overlay = null as LoadingOverlayComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", result => overlay = result);

            if (overlay == null)
            {
                yield break;
            }

            // Kept in _overlay, and every later exit destroys it through that field.
            _overlay = overlay;

            var selectedMedia = null as MediaResult;

            yield return VelmeLin.GetMedia(
                selected.Id,
                k => selectedMedia = k);

            if (selectedMedia == null || selectedMedia.ErrorCode != ErrorCode.Success)
            {
                var message = LocalizationComponent.TranslateText("Messages.UnableToGetMediaInfo");
                NotificatorComponent.Instance.Show(message, NotificationType.Information);
                Destroy(_overlay.gameObject);
                yield break;
            }

            var isDeleteOkay = false;
            var isReachable = false;
            var mountError = MountErrorCode.UnknownError;

            using (var mountResult = new MountResult())
            {
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(selectedMedia.MediaInfo.Path, true,
                    cmp => mountResult.CopyFrom(cmp));

                mountError = mountResult.MountErrorCode;

                // The worker thread runs only when the path is mounted. Otherwise isDeleteOkay
                // stays false and mountError explains why.
                if (mountResult.MountErrorCode == MountErrorCode.Mounted)
                {
                    var contextualMediaPath = mountResult.MountedPath;

                    // A file path is deleted as a file, and a directory path recursively with its
                    // contents. isReachable records that the path existed.
                    var deleteMethod = new ThreadedMethod(() =>
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(contextualMediaPath))
                            {
                                return;
                            }
                            
                            //Si ia fichier on le delete
                            if (File.Exists(contextualMediaPath))
                            {
                                isReachable = true;
                                File.Delete(contextualMediaPath);
                                isDeleteOkay = true;
                            }
                            //Sinon si c'est un dossier
                            else if (Directory.Exists(contextualMediaPath))
                            {
                                isReachable = true;
                                Directory.Delete(contextualMediaPath, true);
                                isDeleteOkay = true;                                
                            }                            
                        }
                        catch (Exception exception)
                        {
                            Debug.LogError(exception);
                            isDeleteOkay = false;
                        }
                    });

                    yield return deleteMethod.WaitThreadOver();
                }                
            }
                        
            // The overlay is destroyed before the item deletion below, which opens its own
            // overlay.
            Destroy(_overlay.gameObject);

            // The library item is removed only after the file is gone, so a failed file delete
            // leaves the item listed.
            if (isDeleteOkay)
            {
                yield return this.DeleteSelectedFromRvolutionCoroutine(selected);
                NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.DeleteElementSuccess"), NotificationType.Information);
            }
            else
            {
                var message = LocalizationComponent.TranslateText("Messages.DeleteElementFailure");

                // Example: a path that mounts but is neither a file nor a folder gives Mounted
                // with isReachable false, so the missing-media text with the UI path is appended.
                // A failed mount appends the text for that MountErrorCode name instead.
                if (mountError != MountErrorCode.Mounted)
                {
                    message += Environment.NewLine + LocalizationComponent.TranslateText("MountErrorCode." + mountError);
                }
                else if (!isReachable)
                {
                    var videoUiPath = AbstractPathHelper.GetUiPath(selectedMedia.MediaInfo.Path);
                    message += Environment.NewLine + LocalizationComponent.TranslateText("Messages.ErrorMissingMedia", videoUiPath);
                }

                NotificatorComponent.Instance.Show(message, NotificationType.Error);
            }
        }

        #endregion

        #region Change status methods

        /// <summary>
        /// ReadOnly mode ignores the change. When a show is marked Seen or Rewatched, the earlier
        /// buttons in the current menu are checked, and the previous ones may also be marked,
        /// always or after a question, depending on MarkPreviousEpisodes.
        /// </summary>
        public IEnumerator ChangeSeenStateCoroutine(Button button, SeenState state)
        {
            if(RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
            {
                yield break;
            }

            if (button == null)
            {
                yield break;
            }

            var alterEpisodesMarking = false;

            var updatePreviousEpisode = false;

            // Only Tvshow buttons get the previous-items check. Every other type sends the state
            // change with the flag false.
            if (button.Type == ButtonType.Tvshow)
            {
                if (state == SeenState.Seen || state == SeenState.Rewatched)
                {
                    if (RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes != UpdatePreviousEpisodeEnum.Never.ToString())
                    {
                        var previousButtons = MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Buttons;

                        if (previousButtons != null)
                        {
                            // The scan stops at this button or at the first earlier one not Seen.
                            // Example: [A Seen, B Unseen, C] marking C finds B. With [A Seen, B
                            // Seen, C] it reaches C and stops, and no question is asked.
                            foreach (var prevButton in previousButtons)
                            {
                                if (prevButton.Id == button.Id)
                                {
                                    break;
                                }

                                if (prevButton.SeenState != SeenState.Seen)
                                {
                                    alterEpisodesMarking = true;
                                    break;
                                }
                            }
                        }

                        // Settings store enum names as strings. "Always" marks without asking, and
                        // any other value that is not "Never" asks.
                        if (alterEpisodesMarking)
                        {
                            if (RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes == UpdatePreviousEpisodeEnum.Always.ToString())
                            {
                                updatePreviousEpisode = true;
                            }
                            else
                            {
                                yield return this.AskUpdatePreviousEpisode(k => updatePreviousEpisode = k);
                            }
                        }
                    }
                }
            }

            // The state change runs as a separate coroutine that this one does not wait for. Its
            // callback applies the returned refresh, and a null result gives a null array, which
            // ApplyButtonRefresh ignores.
            this.StartCoroutine(VelmeLin.ChangeState(button.Id, state, updatePreviousEpisode, (result) =>
            {
                this.StartCoroutine(ApplyButtonRefresh(result?.ButtonsToRefresh));
            }));
        }

        /// <summary>
        /// Only on success: sets the state on the open synopsis media and redraws it, then applies
        /// the button refresh.
        /// </summary>
        private IEnumerator RefreshNewSeenState(SeenState state, SetSeenStateResult setSeenStateResult)
        {
            if (setSeenStateResult == null || setSeenStateResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }
            
            var selectedElementComponent = MenuManagerComponent.Instance.CurrentSynopsis;

            if (selectedElementComponent != null)
            {
                selectedElementComponent.Media.SeenState = state;
                selectedElementComponent.Refresh();
            }

            yield return this.ApplyButtonRefresh(setSeenStateResult.ButtonsToRefresh);
            
        }

        public void ChangeSeenState(Button selected, SeenState state)
        {
            StartCoroutine(ChangeSeenStateCoroutine(selected, state));
        }

        /// <summary>
        /// Four answers. Yes and No only answer, while Always and Never also store the preference
        /// and save settings. A popup closed without an answer never calls result, so the caller
        /// keeps its default.
        /// </summary>
        public IEnumerator AskUpdatePreviousEpisode(Action<bool> result)
        {
            var confirmPop = null as SimpleFlexibleQuestionPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                 res => confirmPop = res);

            if (confirmPop == null)
            {
                yield break;
            }

            var buttonModels = new List<SimpleFlexibleQuestionButtonModel>();

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                AnswerValue = "UpdatePreviousEpisode.Yes",
                DefaultSelected = true,
                OnSelected = () => { if (result != null) result(true); }
            });

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                AnswerValue = "UpdatePreviousEpisode.No",
                OnSelected = () => { if (result != null) result(false); }
            });

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                AnswerValue = "UpdatePreviousEpisode.Always",
                OnSelected = () =>
                 {
                     RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes = UpdatePreviousEpisodeEnum.Always.ToString();
                     // The save runs in its own coroutine with an empty callback, so its outcome
                     // is not checked.
                     this.StartCoroutine(VelmeLin.SaveSettings((k) => { }));

                     if (result != null)
                     {
                         result(true);
                     }
                 }
            });

            buttonModels.Add(new SimpleFlexibleQuestionButtonModel()
            {
                AnswerValue = "UpdatePreviousEpisode.Never",
                OnSelected = () =>
                 {
                     RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes = UpdatePreviousEpisodeEnum.Never.ToString();
                     this.StartCoroutine(VelmeLin.SaveSettings((k) => { }));

                     if (result != null)
                     {
                         result(false);
                     }
                 }
            });

            confirmPop.Init(buttonModels.ToArray(), "UpdatePreviousEpisode.Title", "UpdatePreviousEpisode.Body", confirmPop.DestroyThis);

            // The caller is resumed only after the popup closes, so the answer is known when
            // ChangeSeenStateCoroutine continues.
            yield return confirmPop.WaitForClose();
        }

        public void UpdateAllowForChildrenValue(Button button, bool isAllowed)
        {
            StartCoroutine(UpdateAllowForChildrenValueCoroutine(button, isAllowed));
        }

        /// <summary>
        /// Parental control must be configured before an item's children flag can change. If no
        /// code exists, the user is asked to register one first.
        /// </summary>
        private IEnumerator UpdateAllowForChildrenValueCoroutine(Button button, bool isAllowed)
        {
            if (!Business.RvolutionBusiness.Instance.IsParentalControlConfigured)
            {
                yield return RegisterParentalCodeCoroutine();
            }

            // Checked again because the user may cancel registration, which leaves control
            // unconfigured.
            if (!Business.RvolutionBusiness.Instance.IsParentalControlConfigured)
            {
                yield break;
            }

            var allowedForChildrenResult = null as SetAllowedForChildrenResult;

            yield return VelmeLin.UpdateAllowForChildrenValue(button.Id, isAllowed,
                delegate (SetAllowedForChildrenResult result)
                {
                    allowedForChildrenResult = result;
                });

            // On success, updates the open synopsis, confirms with a message that matches
            // isAllowed, and applies the refresh. Any failure falls through to the error
            // notification.
            if (allowedForChildrenResult != null && allowedForChildrenResult.ErrorCode == ErrorCode.Success)
            {
                var selectedElementComponent = MenuManagerComponent.Instance.CurrentSynopsis;

                if (selectedElementComponent != null)
                {
                    selectedElementComponent.Media.AllowedForChildren = isAllowed;
                    selectedElementComponent.Refresh();
                }

                NotificatorComponent.Instance.Show(isAllowed ?
                    "ParentalControl.ElementHasBeenAllowed" :
                    "ParentalControl.ElementHasBeenRestricted", NotificationType.Information);

                yield return this.ApplyButtonRefresh(allowedForChildrenResult.ButtonsToRefresh);
                yield break;
            }

            NotificatorComponent.Instance.Show("ParentalControl.FailedToUpdateAllowState", NotificationType.Error);
        }

        #region AnimationManagement

        public void UpdateIsAnimatedBackgroundEnabledValue(Button button, bool isEnabled)
        {
            StartCoroutine(UpdateIsAnimatedBackgroundEnabledValueCoroutine(button, isEnabled));
        }

        /// <summary>
        /// On success, only the first button of the current synopsis menu model gets the flag. That
        /// first button is taken as the one for this item.
        /// </summary>
        private IEnumerator UpdateIsAnimatedBackgroundEnabledValueCoroutine(Button button, bool isEnabled)
        {

            var result = null as SetIsAnimatedBackgroundEnabledResult;

            yield return VelmeLin.UpdateIsAnimatedBackgroundEnabledValue(button.Id, isEnabled, (k) => result = k);

            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            var selectedElementComponent = MenuManagerComponent.Instance.CurrentSynopsis;

            if (selectedElementComponent != null)
            {
                selectedElementComponent.MenuModel.Buttons[0].IsAnimatedBackgroundEnabled = isEnabled;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Clears offline mode and forces server selection, saves, and rebuilds the controller
        /// through RootController under a loading indicator.
        /// </summary>
        public void GoToLogin()
        {
            using (new LoadingItem())
            {
                RvolutionBusiness.Instance.Configuration.IsOffline = false;
                RvolutionBusiness.Instance.Configuration.ForceSelectServer = true;
                RvolutionBusiness.Instance.SaveConfiguration();

                RootController.Instance.ReinstanciateRvolutionController();
            }
        }

        /// <summary>
        /// Mirror of GoToLogin: sets offline mode, clears the forced server selection, saves and
        /// rebuilds.
        /// </summary>
        public void GoToOffline()
        {
            using (new LoadingItem())
            {
                RvolutionBusiness.Instance.Configuration.IsOffline = true;
                RvolutionBusiness.Instance.Configuration.ForceSelectServer = false;
                RvolutionBusiness.Instance.SaveConfiguration();

                RootController.Instance.ReinstanciateRvolutionController();
            }
        }

        public void ShowGetRvolutionScreen()
        {
            StartCoroutine(this.ShowGetRvolutionScreenCoroutine());
        }

        /// <summary>
        /// Both exits reset the guard. The component is not used after loading.
        /// </summary>
        private IEnumerator ShowGetRvolutionScreenCoroutine()
        {
            if (this._isLoadingView)
            {
                yield break;
            }

            this._isLoadingView = true;

            var component = null as GetRvolutionComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<GetRvolutionComponent>("ContextualViews/Demo/GetRvolution", result => component = result);

            if (component == null)
            {
                this._isLoadingView = false;
                yield break;
            }
            
            this._isLoadingView = false;
        }

        /// <summary>
        /// sortOptions maps a sort key to its display text. The popup lists the texts, and the
        /// confirm handler maps the chosen text back to the first key that has it.
        /// </summary>
        public IEnumerator ShowSortPopup()
        {
            var cmp = MenuManagerComponent.Instance.LastMenuComponent;

            var sortOptions = FilteringAndSortingHelper.GetSortOptionFromMenu(cmp);

            var outlinedChoicesPopupComponent = null as OutlinedChoicesPopupComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup", component => outlinedChoicesPopupComponent = component);

            outlinedChoicesPopupComponent.Init("Sort.SortTitle", sortOptions.Values.ToList());

            outlinedChoicesPopupComponent.OnConfirm += k =>
            {
                // First throws if no option has the text. If two keys share a text, the first one
                // in enumeration order is used.
                OnSortMethodChanged(sortOptions.Where(v => v.Value == k).First().Key);
            };

            yield return outlinedChoicesPopupComponent.WaitForClose();
        }

        /// <summary>
        /// Refused while any client task or server task is pending. Example: 1 local task plus a
        /// TaskCount of 0 gives 1 &gt; 0, so the cache is not cleared.
        /// </summary>
        public void ClearCache()
        {
            if (ClientTasksController.Instance.Count + CurrentState.TaskCount > 0)
            {
                NotificatorComponent.Instance.Show("Messages.AnotherTaskPending", NotificationType.Information);
                return;
            }
            this.StartCoroutine(ClearCacheCoroutine());
        }

        /// <summary>
        /// Deletes the cache files on a worker thread, then resets and saves the offline cache
        /// information only if no exception occurred.
        /// </summary>
        public IEnumerator ClearCacheCoroutine()
        {
            bool success = true;
            ThreadedMethod deleteMethod = new ThreadedMethod(() =>
            {
                try
                {
                    // GetFiles lists only files directly in the persistent data folder, not files
                    // in subfolders.
                    var files = Directory.GetFiles(BusinessPath.Instance.PersistentDataPath);

                    foreach (string file in files)
                    {
                        // The configuration file, matched by exact file name, is kept so that
                        // settings survive the clear.
                        if (!RvolutionBusiness.ConfigurationID.Equals(Path.GetFileName(file)))
                        {
                            File.Delete(file);
                        }
                    }

                    // Empties each picture cache folder and both request caches. A throw in any of
                    // these skips the folders after it.
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Background"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Poster"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Silver-Background"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Silver-Poster"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Default-Background"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.GetContextualPath("Default-Poster"));
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.RequestCachePath);
                    BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.MediaMenuRequestCachePath);
                }
                catch (Exception e)
                {
                    // Any exception marks the whole clear as failed, and the offline cache
                    // information is then left unchanged.
                    Debug.LogException(e);
                    success = false;
                }
            });

            yield return deleteMethod.WaitThreadOver();

            if (success)
            {
                RvolutionBusiness.Instance.Configuration.ResetOfflineCache();
                RvolutionBusiness.Instance.SaveConfiguration();
                NotificatorComponent.Instance.Show("Messages.CacheCleared", NotificationType.Information);
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.CacheNotCleared", NotificationType.Error);
            }
        }

        public void ShowOfflineDialog()
        {
            StartCoroutine(this.ShowConfirmPopCoroutine());
        }

        /// <summary>
        /// Asks before entering offline caching. Yes starts PutEverythingInCache, which asks again
        /// before the switch itself.
        /// </summary>
        private IEnumerator ShowConfirmPopCoroutine()
        {
            var confirmPop = null as SimpleConfirmPopup;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init("OfflineMode.OfflinePopupTitle", "OfflineMode.OfflineDisclaimer");
            confirmPop.OnYes = this.PutEverythingInCache;
        }

        /// <summary>
        /// Applies server button changes. For each action, the button is removed from the target
        /// menu or added or updated at its position, and the changed flags are ORed per menu id.
        /// Each changed menu is then redrawn once, the letter menu is requested again and unused
        /// assets are unloaded. A null or empty array does nothing.
        /// </summary>
        public IEnumerator ApplyButtonRefresh(ButtonRefresh[] buttonsToRefresh)
        {
            if (buttonsToRefresh != null && buttonsToRefresh.Any())
            {
                var menuIdChangedDict = new Dictionary<Guid, bool>();

                foreach (var buttonRefresh in buttonsToRefresh)
                {
                    var button = buttonRefresh.Button;
                    foreach (var refreshAction in buttonRefresh.ActionsToPerform)
                    {
                        var menuIdChanged = false;
                        // IsInThisMenu false means the button left the target menu, so it is
                        // removed there. True means it is added or refreshed at PositionInMenu.
                        if (!refreshAction.IsInThisMenu)
                        {
                            menuIdChanged = this.DeleteButton(button, refreshAction.TargetMenuId);
                        }
                        else
                        {
                            menuIdChanged = this.AddOrRefreshButton(button, refreshAction.TargetMenuId, refreshAction.PositionInMenu);
                        }
                        // Example: two actions on menu M, the first reporting no change and the
                        // second a change, store false and then false|true = true, so M is redrawn
                        // once.
                        if (!menuIdChangedDict.ContainsKey(refreshAction.TargetMenuId))
                        {
                            menuIdChangedDict.Add(refreshAction.TargetMenuId, menuIdChanged);
                        }
                        else
                        {
                            menuIdChangedDict[refreshAction.TargetMenuId] |= menuIdChanged;
                        }
                    }
                }

                foreach (var item in menuIdChangedDict)
                {
                    if (item.Value)
                    {
                        yield return MenuManagerComponent.Instance.RefreshMenu(item.Key);
                    }
                }
                
                // GetLetterMenu may return null, in which case yield return null just waits one
                // frame.
                var menu = MenuManagerComponent.Instance.GetLetterMenu();

                yield return menu?.AskMenuFromServerCoroutine();

                // Runs after the redraws, so sprites of removed buttons can be released.
                RootController.Instance.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Updates or inserts the button in every open menu with the target id. Season details
        /// menus return true at once without being edited, so ApplyButtonRefresh redraws them
        /// fully. An exception returns the flag as it stands.
        /// </summary>
        private bool AddOrRefreshButton(Button button, Guid targetMenuId, int indexInList)
        {
            var isChanged = false;
            try
            {
                var menus = MenuManagerComponent.Instance.GetMenusFromId(targetMenuId);
                foreach (var menu in menus)
                {
                    if (menu.MenuModel.Code == MenuCode.SeasonDetails
                       || menu.MenuModel.Code == MenuCode.SearchSeasonDetails)
                    {
                        return true;
                    }

                    if (menu.MenuModel.Buttons != null)
                    {
                        // An existing button of the same Id is replaced in place, and any other
                        // button is inserted at indexInList.
                        var buttonAlreadyExist = menu.MenuModel.Buttons.Any(btn => btn.Id == button.Id);

                        if (buttonAlreadyExist)
                        {
                            UpdateButton(button, menu, indexInList);
                        }
                        else
                        {
                            AddButton(button, menu, indexInList);
                        }
                    }
                    else
                    {
                        AddButton(button, menu, indexInList);
                    }
                    isChanged = true;
                }
                return isChanged;
            }
            catch
            {
                // Example: the first menu is edited and a later one throws, so true is returned
                // and the first menu is still redrawn.
                return isChanged;
            }
        }

        /// <summary>
        /// Rebuilds the menu's button array with the new button inserted. A negative index appends
        /// it, a SearchSeasons menu places it by episode number, and other menus insert at the
        /// index, limited to the list length.
        /// </summary>
        public void AddButton(Button selected, BaseMenuComponent menu, int indexInList)
        {
            if (menu == null)
            {
                return;
            }

            var buttonList = new List<Button>();
            if (menu.MenuModel.Buttons != null)
            {
                buttonList = menu.MenuModel.Buttons.ToList();
            }

            if (indexInList < 0)
            {
                buttonList.Add(selected);
            }
            else if (menu.MenuModel.Code == MenuCode.SearchSeasons)
            {
                // Takes the number after 'x' in the Episode string. Example: "1x05" gives 5. With
                // existing [1x02, 1x07], the sorted numbers are [2, 7], the first number greater
                // than 5 is at index 1, and the result is [1x02, 1x05, 1x07]. The index comes from
                // the sorted numbers, so the placement matches only when the buttons are already
                // in episode order.
                var episodeList = buttonList.Select(k => Int32.Parse(k.Episode.Split('x')[1])).OrderBy(x => x).ToList();
                var index = episodeList.FindIndex(k => k > Int32.Parse(selected.Episode.Split('x')[1]));
                if (index < 0)
                {
                    buttonList.Add(selected);
                }
                else
                {
                    buttonList.Insert(index, selected);
                }
            }
            else
            {
                // Example: index 10 with 4 buttons inserts at 4, the end of the list.
                buttonList.Insert(Math.Min(indexInList, buttonList.Count), selected);
            }
            menu.MenuModel.Buttons = buttonList.ToArray();
        }

        /// <summary>
        /// Removes the button by Id from every open menu with that id, and reports a change only
        /// when a menu's button count dropped. A season details menu that has buttons returns true
        /// at once, before any filtering.
        /// </summary>
        public bool DeleteButton(Button selected, Guid menuId)
        {
            var isChanged = false;
            var menus = MenuManagerComponent.Instance.GetMenusFromId(menuId);
            foreach (var menu in menus)
            {
                if (menu.MenuModel.Buttons != null &&
                     menu.MenuModel.Buttons.Any())
                {
                    if (menu.MenuModel.Code == MenuCode.SeasonDetails
                       || menu.MenuModel.Code == MenuCode.SearchSeasonDetails)
                    {
                        return true;
                    }
                    var oldButtonNumber = menu.MenuModel.Buttons.Length;
                    menu.MenuModel.Buttons = menu.MenuModel.Buttons.Where(button => button.Id != selected.Id).ToArray();
                    // Comparing the lengths shows whether the filter actually removed a button,
                    // since an absent Id leaves the array the same size.
                    if (oldButtonNumber > menu.MenuModel.Buttons.Length)
                    {
                        isChanged = true;
                    }
                }
            }
            return isChanged;
        }

        /// <summary>
        /// Replaces the button with the same Id in the model's array in place, then asks the menu
        /// to redraw that button. indexInList does not move the button.
        /// </summary>
        public void UpdateButton(Button selected, BaseMenuComponent menu, int indexInList)
        {
            if (menu == null || menu.MenuModel.Buttons == null)
            {
                return;
            }

            var buttonList = menu.MenuModel.Buttons.ToList();

            for (var i = 0; i < menu.MenuModel.Buttons.Length; i++)
            {
                if (menu.MenuModel.Buttons[i].Id == selected.Id)
                {
                    menu.MenuModel.Buttons[i] = selected;
                    break;
                }
            }

            // The redraw runs as a separate coroutine and is not awaited.
            this.StartCoroutine(menu.AskToRefreshButtonCoroutine(selected));
        }

        #region Collections

        public void SwapCollection()
        {
            StartCoroutine(this.SwapCollectionCoroutine());
        }

        /// <summary>
        /// Authenticates again with the stored e-mail and key, refreshes the roles and the
        /// collection list, lets the user choose a collection by alias, and switches to it. The
        /// loading overlay stays up until the chooser closes.
        /// </summary>
        public IEnumerator SwapCollectionCoroutine()
        {
            var overlay = null as LoadingOverlayComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", result => overlay = result);

            if (overlay == null)
            {
                yield break;
            }

            _overlay = overlay;

            var auth = null as AuthResult;

            yield return VelmeLin.Auth(
                RvolutionBusiness.Instance.Configuration.Email,
                RvolutionBusiness.Instance.Configuration.AuthKey,
                result => auth = result);

            // The finally block destroys the overlay on every exit, including a failed
            // authentication.
            try
            {
                if (auth == null || auth.Products == null || auth.ErrorCode != ErrorCode.Success)
                {
                    yield break;
                }

                RvolutionBusiness.Instance.RoleNames = auth.RoleNames;
                RvolutionBusiness.Instance.IsAnyRvolutionPlayerTokenRegistered = auth.IsAnyRvolutionPlayerTokenRegistered;

                // The collection map is rebuilt only when the reply lists collections. Otherwise
                // the previous entries remain.
                if (auth.CollectionInfos != null && auth.CollectionInfos.Length > 0)
                {
                    _userCollections.Clear();
                    foreach (var ci in auth.CollectionInfos)
                    {
                        // Dictionary.Add throws on a repeated collection id.
                        _userCollections.Add(ci.Collection, Assets.Scripts.Components.Auth.Collection.From(ci));
                    }
                }
                
                var outlinedChoicesPopupComponent = null as OutlinedChoicesPopupComponent;

                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup", component => outlinedChoicesPopupComponent = component);

                outlinedChoicesPopupComponent.Init("Connect.Collection", _userCollections.Values.Select(k => k.Alias).ToList());

                outlinedChoicesPopupComponent.OnConfirm += k =>
                {
                    // SingleOrDefault throws if two collections share the chosen alias. With no
                    // match it returns a default pair, whose null Key reaches GoToCollection.
                    GoToCollection(_userCollections.Where(z => z.Value.Alias == k).SingleOrDefault().Key);
                };

                yield return outlinedChoicesPopupComponent.WaitForClose();
            }
            finally
            {
                Destroy(_overlay.gameObject);
            }
        }

        /// <summary>
        /// Choosing the current collection does nothing. Otherwise the online state, collection and
        /// alias are stored and saved before the controller is rebuilt for that collection.
        /// </summary>
        private void GoToCollection(string collection)
        {
            if (RvolutionBusiness.Instance.Collection == collection)
            {
                return;
            }

            RvolutionBusiness.Instance.Configuration.IsOffline = false;
            RvolutionBusiness.Instance.Configuration.ForceSelectServer = false;
            RvolutionBusiness.Instance.Configuration.LastCollectionUsed = collection;
            // The alias is updated before SaveConfiguration, so both values are saved together.
            UpdateCollectionAlias(collection);
            RvolutionBusiness.Instance.SaveConfiguration();

            RootController.Instance.ReinstanciateRvolutionController();
        }

        /// <summary>
        /// An id not in the map leaves the previously stored alias in place.
        /// </summary>
        private void UpdateCollectionAlias(string collectionInput)
        {
            if (_userCollections.ContainsKey(collectionInput))
            {
                RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias = _userCollections[collectionInput].Alias;
            }
        }

        #endregion

        #region Ecocard

        public void SwitchChildrenMode(bool enable)
        {
            this.StartCoroutine(SwitchChildrenModeCoroutine(enable));
        }

        /// <summary>
        /// Enabling children mode needs no code. Leaving it needs the parental PIN, or a code
        /// registration when none exists. The main showcase menu is requested again and the home
        /// menu opens afterwards, except after the registration path.
        /// </summary>
        public IEnumerator SwitchChildrenModeCoroutine(bool enable)
        {
            if (enable)
            {
                RvolutionBusiness.Instance.ActiveParentalControl(true);
            }
            else
            {
                // With no code configured, the user registers one. If registration ends with a
                // code, parental control is switched on; if it is canceled, control is switched
                // off. The coroutine stops before the menu reload.
                if (!RvolutionBusiness.Instance.IsParentalControlConfigured)
                {
                    yield return RegisterParentalCodeCoroutine();

                    RvolutionBusiness.Instance.ActiveParentalControl(RvolutionBusiness.Instance.IsParentalControlConfigured);
                    yield break;
                }

                var pin = null as SimpleFlexiblePinCodeComponent;

                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup", result => pin = result);

                if (pin == null)
                {
                    yield break;
                }

                // A correct PIN switches parental control off and closes the popup. A wrong one
                // resets the entry with an error message, so the user can try again.
                pin.Init("ParentalControl.EnterPin",
                    "ParentalControl.UnlockParentalControlDisclaimer",
                    "ParentalControl.ConnectAsChild",
                    result =>
                    {
                        if (RvolutionBusiness.Instance.CheckParentalCode(result))
                        {
                            RvolutionBusiness.Instance.ActiveParentalControl(false);
                            pin.DestroyThis();
                        }
                        else
                        {
                            pin.Reset("ParentalControl.WrongCode");
                        }
                    });

                // Cancel only closes the popup, so parental control stays on.
                pin.OnCancel += () =>
                {
                    pin.DestroyThis();
                };

                yield return pin.WaitForClose();
            }

            // Runs after the PIN popup closes, whatever the outcome, so the showcase reflects the
            // current mode.
            StartCoroutine(MenuManagerComponent.Instance.MainShowcaseMenuComponent?.AskMenuFromServerCoroutine());
            MenuManagerComponent.Instance.GoToHomeMenu();
        }

        public void RegisterParentalCode()
        {
            this.StartCoroutine(this.RegisterParentalCodeCoroutine());
        }

        /// <summary>
        /// The PIN view's own OnCodeComplete handles a finished code. Cancel stores a null code
        /// before closing, which leaves parental control unconfigured for the callers that check
        /// it.
        /// </summary>
        public IEnumerator RegisterParentalCodeCoroutine()
        {
            var pin = null as SimpleFlexiblePinCodeComponent;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup", result => pin = result);

            if (pin == null)
            {
                yield break;
            }

            pin.Init("ParentalControl.SetupParentalCode", "ParentalControl.SetupParentalCodeDisclaimer", "Button.Cancel", pin.OnCodeComplete);

            pin.OnCancel += () =>
            {
                RvolutionBusiness.Instance.SetParentalCode(null);
                pin.DestroyThis();
            };

            yield return pin.WaitForClose();
        }

        
        /// <summary>
        /// Cancels any local internal scan first, then the server SCAS task without a callback,
        /// then asks the task notificator to refresh if one exists.
        /// </summary>
        public IEnumerator CancelScasTask()
        {
            ClientTasksController.Instance.CancelInternalScanIfNecessary();

            yield return VelmeLin.CancelScasTask(null);
            TaskNotificatorComponent.Instance?.AskToRefresh();
        }

        /// <summary>
        /// Returns false when NavigationController or its active view is missing, as well as when
        /// the view has no SynopsisComponent.
        /// </summary>
        public bool IsSynopsisOpened()
        {
            if (NavigationController.Instance?.CurrentActiveView?.GetComponent<SynopsisComponent>() == null)
            {
                return false;
            }

            return true;
        }

        public bool NeedToDisplayTrialTip
        {
            get;
            set;
        }

        public void StartTrialTipWithDelay(int seconds)
        {
            StartCoroutine(this.DelayTrialTipAtStart(seconds));
        }

        /// <summary>
        /// Waits the given number of scaled seconds before opening the trial limit popup.
        /// </summary>
        private IEnumerator DelayTrialTipAtStart(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<Assets.Scripts.Components.Popups.TrialLimitPopupComponent>("ContextualViews/PopupWindows/OutlinedTrialLimitPopup"));
        }

        /// <summary>
        /// Slides the virtual remote in, or out when it is shown. The remote is made on first use.
        /// </summary>
        public void ShowVirtualRemote()
        {
            StartCoroutine(ShowVirtualRemoteCoroutine());
        }

        private IEnumerator ShowVirtualRemoteCoroutine()
        {
            // An existing remote under PopupSection is reused, and a new one is instantiated only
            // when none exists.
            var remote = PopupSection.GetComponentInChildren<Components.VirtualRemote.VirtualRemoteComponent>();
            if (remote == null)
            {
                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<Components.VirtualRemote.VirtualRemoteComponent>("ContextualViews/PopupWindows/VirtualRemote", result => remote = result);
                if (remote == null)
                {
                    yield break;
                }

                // Its Start places the panel off-screen before it may slide in.
                yield return null;
            }

            remote.HideOrShow();
        }

        /// <summary>
        /// Shows where the menu button is on the remote, until the user presses it.
        /// </summary>
        public IEnumerator ShowNewMenuInfo()
        {
            WizardComponent wizardComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<WizardComponent>("ContextualViews/Helpers/Wizard", result => wizardComponent = result);

            if (wizardComponent == null)
            {
                yield break;
            }

            yield return wizardComponent.Show(WizardEnum.MenuButton);
        }

        /// <summary>
        /// A synopsis as previous menu shows its own favourite scenes. Otherwise the favourite
        /// scenes menu loads for the given movie button.
        /// </summary>
        public void ShowFavouriteScenesFromItem(Button movieButton)
        {
            if (MenuManagerComponent.Instance.IsPreviousMenuASynopsis())
            {
                (MenuManagerComponent.Instance.LastMenuComponent as SynopsisComponent).ShowFavouriteScenes();
            }
            else
            {
                this.StartCoroutine(MenuManagerComponent.Instance.LoadFavouriteScenesMenu(movieButton));
            }
        }

        public void PlayFavouriteScene(FavouriteSceneButton favouriteSceneButton)
        {
            StartCoroutine(this.PlayFavouriteSceneCoroutine(favouriteSceneButton));
        }

        /// <summary>
        /// The last menu is cast directly, so it must be a FavouriteScenesMenuComponent. Otherwise
        /// the cast throws InvalidCastException. The same holds for the other favourite scene
        /// coroutines below.
        /// </summary>
        private IEnumerator PlayFavouriteSceneCoroutine(FavouriteSceneButton favouriteSceneButton)
        {
            yield return ((FavouriteScenesMenuComponent)MenuManagerComponent.Instance.LastMenuComponent).PlayFavouriteScene(favouriteSceneButton);
        }

        public void CreateFavouriteScene()
        {
            StartCoroutine(this.CreateFavouriteSceneCoroutine());
        }

        private IEnumerator CreateFavouriteSceneCoroutine()
        {
            // A null MenuManagerComponent.Instance makes the left side null, which differs from
            // Synopsis, so the coroutine stops. Only a last menu with the Synopsis code continues.
            if (MenuManagerComponent.Instance?.LastMenuComponent.MenuModel.Code != MenuCode.Synopsis)
            {
                yield break;
            }
            yield return ((FavouriteScenesMenuComponent)MenuManagerComponent.Instance.LastMenuComponent).CreateFavouriteSceneCoroutine();
        }

        public void AssociateFavouriteScene(FavouriteSceneButton favouriteSceneButton)
        {
            StartCoroutine(this.AssociateFavouriteSceneCoroutine(favouriteSceneButton));
        }

        private IEnumerator AssociateFavouriteSceneCoroutine(FavouriteSceneButton favouriteSceneButton)
        {
            yield return ((FavouriteScenesMenuComponent)MenuManagerComponent.Instance.LastMenuComponent).AssociateFavouriteSceneCoroutine(favouriteSceneButton);
        }

        public void DeleteFavouriteScene(FavouriteSceneButton favouriteSceneButton)
        {
            StartCoroutine(this.DeleteFavouriteSceneCoroutine(favouriteSceneButton));
        }

        private IEnumerator DeleteFavouriteSceneCoroutine(FavouriteSceneButton favouriteSceneButton)
        {
            yield return ((FavouriteScenesMenuComponent)MenuManagerComponent.Instance.LastMenuComponent).DeleteFavouriteSceneCoroutine(favouriteSceneButton);
        }

        public void RenameFavouriteScene(FavouriteSceneButton favouriteSceneButton)
        {
            StartCoroutine(this.RenameFavouriteSceneCoroutine(favouriteSceneButton));
        }

        private IEnumerator RenameFavouriteSceneCoroutine(FavouriteSceneButton favouriteSceneButton)
        {
            yield return ((FavouriteScenesMenuComponent)MenuManagerComponent.Instance.LastMenuComponent).RenameFavouriteSceneCoroutine(favouriteSceneButton);
        }
        #endregion
        #region preload image in cache
        public void PreloadPostersInCacheAndScan()
        {
            StartCoroutine(PreloadPostersInCacheAndScanCoroutine());
        }

        /// <summary>
        /// Preloads posters into the cache first, then may start a silent scan.
        /// </summary>
        public IEnumerator PreloadPostersInCacheAndScanCoroutine()
        {  
            var preloadImageComponent = this.gameObject.AddComponent<PreloadPostersTask>();
            yield return preloadImageComponent.Run();

            // Only Administrator, PowerUser and Standard behaviours may scan at launch.
            if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Administrator ||
                RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.PowerUser || 
                RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Standard)
            {
                // The scan also needs online mode, the ScanAtLauch setting and at least one
                // configured folder.
                if (!RvolutionBusiness.Instance.Configuration.IsOffline &&
                    RvolutionBusiness.Instance.Settings.ScanAtLauch &&
                    RvolutionBusiness.Instance.Settings.Folders.Any())
                {
                    this.Scan(true);
                }
            }
        }
        #endregion
    }
}

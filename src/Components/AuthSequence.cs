/*
 * Runs the start-up connection. Once the connect view is loaded and the internet check has
 * finished, Connect resolves the requested connection type against the configuration flags. It
 * then either opens the manual connect view or builds an ordered list of auth steps. StartSequence
 * runs those steps one at a time in a coroutine that shares one AuthSequenceContext, while Update
 * eases the slider toward the number of steps begun. The first step that leaves an error other
 * than None ends the run, and CheckError turns that error into manual entry, a new auto attempt, a
 * retry popup or destruction; a completed run calls EndSequence instead.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Drives the start-up sign-in: picks a connection type, runs its ordered steps one after
    /// another with a progress bar, and stops at the first step that does not report None.
    /// </summary>
    public class AuthSequence : MonoBehaviour
    {
        #region Fields & properties

        /// <summary>
        /// Shows the message of the step being run; cleared each time a run starts.
        /// </summary>
        [SerializeField]
        private Text _statusText;

        /// <summary>
        /// Progress bar whose maximum is set to the step count of the current run.
        /// </summary>
        [SerializeField]
        private Slider _statusSlider;

        /// <summary>
        /// Replaced in PrepareCancelButton by the ViewComponent on this same object, whose cancel
        /// event is routed to OnCancel.
        /// </summary>
        [SerializeField]
        private ViewComponent _viewComponent;

        public static AuthSequence Instance { get; private set; }

        /// <summary>
        /// Loaded hidden by PrepareConnectComponent; ManualConnect, ShowAutoConnectView and
        /// OnCancel all dereference it.
        /// </summary>
        public ConnectComponent ConnectComponent { get; set; }

        /// <summary>
        /// Number of steps begun in the current run; Update eases the slider toward it every frame.
        /// </summary>
        private int _authSequenceProgress;

        /// <summary>
        /// One-shot gate: OnCancel clears it on its first passing call, so later cancels are
        /// ignored until something sets it back.
        /// </summary>
        public bool IsAllowedToCancel = true;

        /// <summary>
        /// Set by PrepareCancelButton and cleared by PreventCancellationFromUser; OnCancel needs
        /// both this and IsAllowedToCancel to be true.
        /// </summary>
        private bool _cancellable;
        #endregion

        #region Start

        /// <summary>
        /// Order matters here: the cancel hook is wired first, and the connect view is loaded
        /// before Connect because both the manual path and ShowAutoConnectView use
        /// ConnectComponent.
        /// </summary>
        private IEnumerator Start()
        {
            Instance = this;

            PrepareCancelButton();

            yield return PrepareConnectComponent();

            // Waits for the connectivity check so IsInternetActive is settled before the preferred
            // type is chosen.
            yield return NoInternetWarnerComponent.Instance.CheckForInternetConnection();

            // Auto or Offline is only the preference here; Connect can still change it to Manual
            // or Offline from the configuration. Offline needs the cache of an earlier session, as
            // the connect view's offline button does.
            Connect(NoInternetWarnerComponent.Instance.IsInternetActive || RvolutionBusiness.Instance.Configuration.PutInCache == null ? ConnectionType.Auto : ConnectionType.Offline);
        }

        /// <summary>
        /// Instantiates the connect view through the popup prefab loader and keeps it inactive
        /// until manual entry is needed.
        /// </summary>
        private IEnumerator PrepareConnectComponent()
        {
            ConnectComponent connectComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ConnectComponent>("ContextualViews/Auth/ConnectView", (result) => connectComponent = result);

            // When instantiation yields nothing, ConnectComponent is left unset.
            if (connectComponent == null)
            {
                yield break;
            }

            ConnectComponent = connectComponent;
            // Parent lets the connect view call back into this sequence.
            ConnectComponent.Parent = this;
            ConnectComponent.gameObject.SetActive(false);
        }
        #endregion

        #region Input

        /// <summary>
        /// Assigning a new UnityEvent drops any listeners the view had before, so only this
        /// sequence's OnCancel reacts to cancel.
        /// </summary>
        private void PrepareCancelButton()
        {
            _cancellable = true;
            _viewComponent = gameObject.GetComponent<ViewComponent>();
            _viewComponent.OnCancel = new UnityEvent();
            _viewComponent.OnCancel.AddListener(OnCancel);

        }

        /// <summary>
        /// Turns off user cancellation for the rest of this object's life; nothing in this class
        /// sets it back.
        /// </summary>
        public void PreventCancellationFromUser()
        {
            _cancellable = false;
        }
        #endregion

        #region Show

        /// <summary>
        /// Resets the counter, bar and message for a fresh run and hides the manual view so only
        /// progress is visible.
        /// </summary>
        private void ShowAutoConnectView()
        {
            _authSequenceProgress = 0;
            _statusSlider.value = 0;
            _statusText.text = "";

            ConnectComponent.gameObject.SetActive(false);

            _viewComponent.FocusIn();
        }

        private void ShowManualConnectView()
        {
            ConnectComponent.gameObject.SetActive(true);
        }
        #endregion

        #region Steps preparation

        /// <summary>
        /// Nine steps for resuming, without the device, version, database or NAS checks; the state
        /// watcher is launched before the main menu loads, the reverse of the order in AutoConnect.
        /// </summary>
        private List<IAuthStep> ResumingPreviousAppState()
        {
            var steps = new List<IAuthStep>();

            //Check all the configuration variables (for instance if ultral connect .78 bug has saved a configuration full of crap...)
            steps.Add(new CheckConfigurationAuthStep());

            //test alive
            steps.Add(new CheckAliveServerAuthStep());

            //test token
            steps.Add(new CheckTokenAuthStep());

            //Get settings
            steps.Add(new GetSettingsAuthStep());

            //Prepare soundtracks
            steps.Add(new PrepareSoundtracksAuthStep());

            //Check for parental control
            steps.Add(new CheckParentalControlAuthStep());

            //Init first menu
            steps.Add(new InitFirstMenuAuthStep());

            //Subscribe to SignalR
            steps.Add(new LaunchApplicationStateWatcherAuthStep());

            //Load initial screen
            steps.Add(new LoadingMainMenuAuthStep());



            return steps;
        }

        /// <summary>
        /// Full sign-in of nineteen steps; since the step count becomes the slider maximum, each
        /// step moves the bar by about 5 percent.
        /// </summary>
        private List<IAuthStep> AutoConnect()
        {

            var steps = new List<IAuthStep>();

            //test device compatibility
            steps.Add(new CheckDeviceCompatibilityAuthStep());

            //Check all the configuration variables (for instance if ultral connect .78 bug has saved a configuration full of crap...)
            steps.Add(new CheckConfigurationAuthStep());

            //test alive
            steps.Add(new CheckAliveServerAuthStep());

            //test version
            steps.Add(new UpdateVersionAuthStep());

            //test token
            steps.Add(new CheckTokenAuthStep());

            //Init SQLite
            steps.Add(new InitDatabaseAuthStep());

            //Check if SQLite database has to be migrated
            steps.Add(new CheckAndMigrateDatabaseAuthStep());

            //Get settings
            steps.Add(new GetSettingsAuthStep());

            //Check for potential NAS folders
            steps.Add(new CheckForPotentialNasFoldersAuthStep());

            //Prepare soundtracks
            steps.Add(new PrepareSoundtracksAuthStep());

            //Check for parental control
            steps.Add(new CheckParentalControlAuthStep());

            //Init first menu
            steps.Add(new InitFirstMenuAuthStep());

            //Client migration
            steps.Add(new ClientMigrationAuthStep());

            //Load initial screen
            steps.Add(new LoadingMainMenuAuthStep());

            //Subscribe to signalR
            steps.Add(new LaunchApplicationStateWatcherAuthStep());

            //Show Folders Manager ?
            steps.Add(new ShowFoldersManagerAuthStep());

            //Show Tasks ?
            steps.Add(new ShowTasksAuthStep());

            //Potential Rvolution NAS token
            steps.Add(new AutoAssignRvolutionNASTokenAuthStep());

            //Show trial mode tips
            steps.Add(new TrialModeTipsAuthStep());

            return steps;
        }

        /// <summary>
        /// Seven steps that start from cached connection data and include none of the server,
        /// token, version or database checks.
        /// </summary>
        private List<IAuthStep> OfflineConnect()
        {
            var steps = new List<IAuthStep>();

            //Extract offline connection data from cache
            steps.Add(new PrepareOfflineConnectionInfoAuthStep());

            //Get settings
            steps.Add(new GetSettingsAuthStep());

            //Prepare soundtracks
            steps.Add(new PrepareSoundtracksAuthStep());

            //Check for parental control
            steps.Add(new CheckParentalControlAuthStep());

            //Init first menu
            steps.Add(new InitFirstMenuAuthStep());

            steps.Add(new ClientMigrationAuthStep());

            //Load initial screen
            steps.Add(new LoadingMainMenuAuthStep());

            return steps;
        }

        /// <summary>
        /// Clearing ForceSelectServer and saving it first means the next Connect is not pushed back
        /// to Manual by that flag once the user has been sent here.
        /// </summary>
        private void ManualConnect()
        {
            RvolutionBusiness.Instance.Configuration.ForceSelectServer = false;
            RvolutionBusiness.Instance.SaveConfiguration();

            ShowManualConnectView();
            ConnectComponent.InitCoroutine();
        }
        #endregion

        #region Connection
        /// <summary>
        /// The overrides run in order, so IsOffline wins over the Manual override: an incomplete
        /// configuration that is also marked offline runs OfflineConnect. ResumingPreviousAppState
        /// is reached only when a caller passes it, since nothing in this class produces it.
        /// </summary>
        public void Connect(ConnectionType connectionType)
        {
            // Check if configuration is completed or not (do it before to avoir prepare auto success connection to faster launch)
            if (!RvolutionBusiness.Instance.IsConfigurationCompleted() || RvolutionBusiness.Instance.Configuration.ForceSelectServer)
            {
                connectionType = ConnectionType.Manual;
            }
            if (RvolutionBusiness.Instance.Configuration.IsOffline)
            {
                connectionType = ConnectionType.Offline;
            }

            List<IAuthStep> steps = new List<IAuthStep>();
            switch (connectionType)
            {
                case ConnectionType.Auto:
                    steps = AutoConnect();
                    break;
                case ConnectionType.Offline:
                    // Writing the flag means later Connect calls, including a Retry that asks for
                    // Auto, resolve to Offline while it stays true.
                    RvolutionBusiness.Instance.Configuration.IsOffline = true;
                    steps = OfflineConnect();
                    break;
                case ConnectionType.Manual:
                    //Manual connect is special
                    ManualConnect();
                    return;
                case ConnectionType.ResumingPreviousAppState:
                    steps = ResumingPreviousAppState();
                    break;

            }
            //Then process
            StartCoroutine(StartSequence(steps));
        }

        /// <summary>
        /// Every step receives the same context, so anything a step writes into it is visible to
        /// the steps after it.
        /// </summary>
        private IEnumerator StartSequence(List<IAuthStep> stepsList)
        {
            ShowAutoConnectView();

            var context = new AuthSequenceContext()
            {
                Configuration = RvolutionBusiness.Instance.Configuration,
                ResumingAuthStepData = RvolutionBusiness.Instance.ResumingAuthStepData
            };

            _statusSlider.maxValue = stepsList.Count();
            foreach (var it in stepsList)
            {
                _statusText.text = it.GetMessage(context);
                // The counter is bumped before the step works, so with 19 steps the bar eases
                // toward 4 while the fourth step runs and reaches 19 only during the last one.
                _authSequenceProgress++;
                // Presetting Failed means a step must set None explicitly to let the run continue;
                // a step that returns without touching the error stops the sequence.
                context.CurrentConnectError = ConnectErrorEnum.Failed;
                yield return it.DoWork(context);
                // Any value other than None stops the loop at once; the remaining steps never run
                // and CheckError decides what follows.
                if (context.CurrentConnectError != ConnectErrorEnum.None)
                {
                    CheckError(context.CurrentConnectError);
                    yield break;
                }
            }
            EndSequence();
        }

        /// <summary>
        /// Destroying the object also stops its coroutines and Update; within this class the cross
        /// bar is made openable only here.
        /// </summary>
        public void EndSequence()
        {
            CrossBarComponent.Instance.SetOpenable(true);
            Destroy(gameObject);
        }
        #endregion

        #region Output sequence

        public void OnCancel()
        {
            //If the cancel button is allowed, OnCancel return to manual connection allows us to change the server URL
            if (!IsAllowedToCancel || !_cancellable)
            {
                return;
            }

            // Cleared before the behaviour check, so a cancel refused to a ReadOnly or Integrator
            // user still uses up the single allowed cancel.
            IsAllowedToCancel = false;

            //The current behaviour
            RvolutionBehaviourModeEnum currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;

            //1. Check the current behaviour -> Cancel action is only possible for Standard or Administrator
            if ((currentBehaviour == RvolutionBehaviourModeEnum.Standard) ||
                (currentBehaviour == RvolutionBehaviourModeEnum.Administrator))
            {
                //2. Stop connection coroutine
                StopAllCoroutines();

                //3. Reinit the connect component (for instance set the 2 text fields empty...)
                ConnectComponent.Reinit();

                //4. Call manual connection
                ManualConnect();
            }
        }
        #endregion

        /// <summary>
        /// Mathf.Lerp clamps its factor to 1, so at 60 fps each frame closes about 13 percent of
        /// the gap (0.0167 × 8 ≈ 0.13), and a frame longer than 0.125 s jumps straight to the
        /// target.
        /// </summary>
        private void Update()
        {
            _statusSlider.value = Mathf.Lerp(_statusSlider.value, _authSequenceProgress, Time.deltaTime * 8);
        }


        #region Errors

        /// <summary>
        /// ReadOnly and Integrator users are never sent to manual entry; a behaviour not listed in
        /// an inner switch gets no action at all.
        /// </summary>
        public void CheckError(ConnectErrorEnum errorHandler)
        {
            RvolutionBehaviourModeEnum currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;

            switch (errorHandler)
            {
                case ConnectErrorEnum.ConfigurationIncomplete:
                    switch (currentBehaviour)
                    {
                        case RvolutionBehaviourModeEnum.Standard:
                        case RvolutionBehaviourModeEnum.Administrator:
                            Connect(ConnectionType.Manual);
                            break;

                        case RvolutionBehaviourModeEnum.ReadOnly:
                        case RvolutionBehaviourModeEnum.Integrator:
                            ShowFlexibleErrorScreen(errorHandler, currentBehaviour);
                            break;
                    }
                    break;

                // Goes through Connect again, so the configuration overrides can still turn this
                // into Manual or Offline.
                case ConnectErrorEnum.GoToAutoConnect:
                    Connect(ConnectionType.Auto);
                    break;

                case ConnectErrorEnum.GoToManualConnect:
                    switch (currentBehaviour)
                    {
                        case RvolutionBehaviourModeEnum.Standard:
                        case RvolutionBehaviourModeEnum.Administrator:
                            Connect(ConnectionType.Manual);
                            break;

                        case RvolutionBehaviourModeEnum.ReadOnly:
                        case RvolutionBehaviourModeEnum.Integrator:
                            // Shown with the Failed message because these modes have no manual
                            // entry to fall back to.
                            ShowFlexibleErrorScreen(ConnectErrorEnum.Failed, currentBehaviour);
                            break;
                    }
                    break;


                // Ends without EndSequence, so the cross bar is not made openable on this path.
                case ConnectErrorEnum.HasToStopSequence:
                    Destroy(gameObject);
                    break;

                // Every other error, including Failed, opens the retry popup worded for that
                // error.
                default:
                    ShowFlexibleErrorScreen(errorHandler, currentBehaviour);
                    break;
            }
        }

        /// <summary>
        /// Standard and Administrator get a preselected Retry plus a Cancel that goes to manual
        /// entry; Retry reruns the Auto path with all its overrides.
        /// </summary>
        private void ShowFlexibleErrorScreen(ConnectErrorEnum errorHandler, RvolutionBehaviourModeEnum mode)
        {
            SimpleFlexibleQuestionButtonModel[] actions = null;
            switch (mode)
            {
                case RvolutionBehaviourModeEnum.Standard:
                case RvolutionBehaviourModeEnum.Administrator:
                    actions = new SimpleFlexibleQuestionButtonModel[]
                    {
                    new SimpleFlexibleQuestionButtonModel()
                    {
                        AnswerValue = "Button.Retry",
                        DefaultSelected = true,
                        OnSelected = () => Connect(ConnectionType.Auto)
                    },
                    new SimpleFlexibleQuestionButtonModel()
                    {
                        AnswerValue = "Button.Cancel",
                        OnSelected = ManualConnect
                    },
                    };
                    break;

                // Read-only and integrator modes get only Retry, with no way back to manual entry.
                case RvolutionBehaviourModeEnum.ReadOnly:
                case RvolutionBehaviourModeEnum.Integrator:
                    actions = new SimpleFlexibleQuestionButtonModel[]
                    {
                    new SimpleFlexibleQuestionButtonModel()
                    {
                        AnswerValue = "Button.Retry",
                        DefaultSelected = true,
                        OnSelected = () => Connect(ConnectionType.Auto)
                    }
                    };
                    break;
            }

            // Runs as a coroutine on this object, so the StopAllCoroutines in OnCancel also stops
            // a popup that is still loading.
            StartCoroutine(ShowErrorCoroutine(actions, errorHandler));
        }

        /// <summary>
        /// Message keys come from the enum name: ConnectErrorEnum.Failed gives Connect.FailedMsg.
        /// With additionalMessage, the translated text is used as a format string and the extra
        /// text fills its {0}.
        /// </summary>
        private IEnumerator ShowErrorCoroutine(SimpleFlexibleQuestionButtonModel[] possibleActions, ConnectErrorEnum errorHandler, string additionalMessage = null)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", (result) => confirmPop = result);
            // When the popup cannot be created, nothing is shown; the step run has already ended
            // by this point.
            if (confirmPop == null)
            {
                yield break;
            }
            if (additionalMessage == null)
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format("Connect.{0}Msg", errorHandler));
            }
            else
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format(LocalizationComponent.TranslateText(string.Format("Connect.{0}Msg", errorHandler)), additionalMessage));
            }
        }
        #endregion
        #region Optimization popup
        private void ShowConnectPopup()
        {
            ConnectComponent.gameObject.SetActive(true);
        }
    }
    #endregion
}

/*
 * Drives the client's start scene and its sign-in steps against a StandIn server. Start launches
 * the server with a saved culture, and Boot loads the scene. A test then either lets the
 * controller run the sequence, or builds an AuthSequenceContext and runs single IAuthStep objects
 * through Step. Step presets and reads CurrentConnectError the way the sequence does. ViewsAsked
 * captures Console output and extracts the views requested. The constructor and Dispose change
 * process-wide state (the default web proxy, RVOLUTION_CLOUD, NAS_SHARES, a /Volumes link), and
 * the Frame loop collection keeps xUnit from running these tests in parallel with others in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.UdpMessage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The start and the automatic sign-in (jobs 1 to 10): the start's scene against the server
    /// stand-in, the sign-in sequence up to its licence step, which the stand-in refuses, and the
    /// later steps run one by one with a context, as the sequence runs them. Views are not
    /// written: where a step asks for one, the program's log names the view it did not find.
    /// </summary>
    [Collection("Frame loop")]
    public class SignInJobTests : IDisposable
    {
        /// <summary>
        /// Resource path of the yes/no popup. Job2 looks for it to tell whether an update was
        /// offered.
        /// </summary>
        private const string QuestionPopup = "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup";
        /// <summary>Where the osascript stand-in mounts the NAS's Videos share.</summary>
        private const string NasVideos = "/Volumes/" + NasHelper.DefaultVideoFolderName;

        /// <summary>
        /// The proxy and RVOLUTION_CLOUD values from before the constructor ran. Dispose puts them
        /// back so other test classes see the process unchanged.
        /// </summary>
        private readonly IWebProxy _proxy = WebRequest.DefaultWebProxy;
        private readonly string _cloud = Environment.GetEnvironmentVariable("RVOLUTION_CLOUD");

        /// <summary>
        /// What the program sends through HttpWebRequest (the internet check's public sites, the
        /// cloud version file) goes to a closed port of this machine, and the cloud attribution's
        /// server list names the stand-in: nothing leaves the machine.
        /// </summary>
        public SignInJobTests()
        {
            // Port 9 of StandIn.Host serves as the proxy, and StandIn.Host itself is escaped into
            // the bypass list, so calls to the server go direct and anything else goes to the
            // proxy port. The true argument also bypasses local addresses.
            WebRequest.DefaultWebProxy = new WebProxy($"http://{StandIn.Host}:9", true, new[] { Regex.Escape(StandIn.Host) });
            // Setting RVOLUTION_CLOUD to StandIn.Host makes the cloud attribution pick the server
            // the tests started. Job4 checks this through CloudServerUrl.
            Environment.SetEnvironmentVariable("RVOLUTION_CLOUD", StandIn.Host);
        }

        /// <summary>
        /// Restores the proxy and RVOLUTION_CLOUD, then removes what NasShare made: the temporary
        /// share folder and, if there is one, the /Volumes link to the Videos share.
        /// </summary>
        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _proxy;
            Environment.SetEnvironmentVariable("RVOLUTION_CLOUD", _cloud);
            var shares = Environment.GetEnvironmentVariable("NAS_SHARES");
            // In this class only NasShare sets NAS_SHARES, so null means there is no share folder
            // to remove.
            if (shares != null)
            {
                Environment.SetEnvironmentVariable("NAS_SHARES", null);
                Directory.Delete(shares, true);
            }
            // LinkTarget is null for a missing path or for a plain file, so only a symbolic link
            // is deleted. File.Delete removes the link, not its target.
            if (new FileInfo(NasVideos).LinkTarget != null)
                File.Delete(NasVideos);
        }

        [Fact]
        public void Job1_FirstLaunch_AsksTheLanguageBeforeAnythingStarts()
        {
            // Start(null) saves no culture, which is the first-launch case.
            using var server = Start(null);

            RootController root = null;
            // The controller is expected to stay disabled behind the language choice, so Boot runs
            // frames for the full three seconds.
            var asked = ViewsAsked(() => root = Boot(3));

            Assert.Contains("ContextualViews/FoldersManager/OutlinedChoicesPopup", asked);
            Assert.Equal("en-US", LanguageManager.Instance.CurrentCultureInfo.Name);
            Assert.False(root.GetComponentInChildren<RvolutionController>().enabled);
            // Nothing was chosen, so the saved configuration still has no culture.
            Assert.Null(Saved().LastCultureUsed);
        }

        [Fact]
        public void Job2_UpdateCheck_AsksOnlyForANewerVersionOfTheAccountsChannel()
        {
            using var server = Start();
            // Set to Beta before the boot, so the update check during boot compares against the
            // Beta channel and saves that channel.
            server.State.Account.VersionChannel = VersionChannel.Beta;

            var newer = ViewsAsked(() => Boot());
            var savedChannel = Saved().VersionChannel;
            // Switched to Stable, and only the update check runs again. No question popup means no
            // newer Stable version was offered.
            server.State.Account.VersionChannel = VersionChannel.Stable;
            var same = ViewsAsked(() => StandIn.Run(UpdateHelper.Instance.CheckUpdateCoroutine()));

            Assert.Equal(VersionChannel.Beta, savedChannel);
            Assert.Contains(QuestionPopup, newer);
            Assert.Equal(VersionChannel.Stable, RvolutionBusiness.Instance.Configuration.VersionChannel);
            Assert.DoesNotContain(QuestionPopup, same);
        }

        [Fact]
        public void Job3_AutomaticSignIn_RunsTheStepsAndStopsAtTheRefusedLicence()
        {
            using var server = Start();
            // A library port the alive check must move to the cloud's.
            RvolutionBusiness.Instance.Configuration.Port = 8443;
            RvolutionBusiness.Instance.SaveConfiguration();

            // The controller opens the start's sign-in view, which signs in.
            Boot(signIn: true);
            // LastUserLicenceCheckTicks becomes non-zero once the licence step reaches the server.
            // The extra second of frames after that lets the sequence show the step's message.
            RunUntil(() => server.State.LastUserLicenceCheckTicks != 0, 30);
            RunUntil(() => false, 1);
            var sequence = RvolutionController.Instance.AuthSequence;

            Assert.Equal(443, Saved().Port);
            Assert.Equal(new[] { "User" }, RvolutionBusiness.Instance.RoleNames);
            // The sequence's text equals the token step's message, built from the same
            // configuration, which shows the sequence stopped on that step.
            Assert.Equal(new CheckTokenAuthStep().GetMessage(new AuthSequenceContext { Configuration = RvolutionBusiness.Instance.Configuration }),
                sequence.GetComponentInChildren<Text>().text);
            Assert.Same(sequence, AuthSequence.Instance);
            // The crossbar cannot be opened while the sign-in is stopped.
            Assert.False(CrossBarComponent.Instance.IsOpenable());
        }

        [Fact]
        public void Job3_AutomaticSignIn_InReadOnlyMode_OffersOnlyRetryAfterTheRefusedLicence()
        {
            using var server = Start();
            // The session's mode, as parental control sets it; the configuration keeps its own.
            RvolutionBusiness.Instance.CurrentBehaviour = RvolutionBehaviourModeEnum.ReadOnly;
            // Makes the question popup available, so that its answer buttons can be read.
            HostViews.QuestionPopup();
            // The null-conditional returns null until the controller exists, which keeps the Until
            // condition false instead of throwing.
            string[] Answers() => RvolutionController.Instance?.PopupSection.GetComponentsInChildren<SimpleFlexibleQuestionButtonComponent>().Select(k => k.Model.AnswerValue).ToArray();

            Boot(signIn: true);
            StandIn.Until(() => Answers()?.Length > 0);

            Assert.Equal(new[] { "Button.Retry" }, Answers());
        }

        [Fact]
        public void Job4_StartUpChecks_AttributeTheCloudServerAndFindItAlive()
        {
            using var server = Start();
            var configuration = RvolutionBusiness.Instance.Configuration;
            // A cloud configuration with a server URL under .invalid. CheckConfigurationAuthStep
            // is expected to replace it with the attributed server, StandIn.Host.
            configuration.ServerRuntimeType = ServerRuntimeType.Cloud;
            RvolutionBusiness.Instance.SetServerUrl("cloud.invalid");
            // The context holds the live configuration object, so the changes made to it in this
            // test reach every step.
            var context = Context();

            Assert.Equal(ConnectErrorEnum.None, Step(new CheckDeviceCompatibilityAuthStep(), context));
            Assert.Equal(ConnectErrorEnum.None, Step(new CheckConfigurationAuthStep(), context));
            Assert.Equal(StandIn.Host, RvolutionBusiness.CloudServerUrl);
            Assert.Equal(ConnectErrorEnum.None, Step(new CheckAliveServerAuthStep(), context));
            Assert.Equal(server.State.ServerVersion, context.IsAliveInformation.ServerVersion);
            Assert.Equal(ConnectErrorEnum.None, Step(new UpdateVersionAuthStep(), context));
            // With Email empty, the same configuration step now returns Failed.
            configuration.Email = "";
            Assert.Equal(ConnectErrorEnum.Failed, Step(new CheckConfigurationAuthStep(), context));
        }

        [Fact]
        public void Job5_ServerUpdate_DownloadsTheNewerVersionUnlessTheServerAutostarts()
        {
            using var server = Start();
            // An older server version than the 1.11.44 the asserts expect after the update.
            server.State.ServerVersion = "1.11.40";
            var context = Context();
            context.Configuration.ServerRuntimeType = ServerRuntimeType.Autostart;
            // Run first, so that the context carries the alive information with the server's
            // version.
            Step(new CheckAliveServerAuthStep(), context);

            // Same context, two runtime types. Autostart leaves the server at 1.11.40 and reports
            // UpdateServerNeeded; Cloud updates it to 1.11.44 and reports GoToAutoConnect.
            var autostart = Step(new UpdateVersionAuthStep(), context);
            var versionKept = server.State.ServerVersion;
            context.Configuration.ServerRuntimeType = ServerRuntimeType.Cloud;
            var cloud = Step(new UpdateVersionAuthStep(), context);

            Assert.Equal((ConnectErrorEnum.UpdateServerNeeded, "1.11.40"), (autostart, versionKept));
            Assert.Equal((ConnectErrorEnum.GoToAutoConnect, "1.11.44"), (cloud, server.State.ServerVersion));
        }

        [Fact]
        public void Job5_ServerUpdate_OfferedOnlyAsAutostart_IsDownloadedOnceTheUserAgrees()
        {
            using var server = Start();
            Boot();
            HostViews.QuestionPopup();
            server.State.ServerVersion = "1.11.40";
            // Only Autostart may upgrade, while the client runs as Cloud, so the step asks the
            // user before downloading.
            server.State.UpgradeRuntimeTypes = new List<ServerRuntimeType> { ServerRuntimeType.Autostart };
            var context = Context();
            context.Configuration.ServerRuntimeType = ServerRuntimeType.Cloud;
            Step(new CheckAliveServerAuthStep(), context);

            // Preset to Failed, as Step does. The step is started on the controller rather than
            // through Step because it waits for the popup's answer, which Answer then gives as
            // Yes.
            context.CurrentConnectError = ConnectErrorEnum.Failed;
            RvolutionController.Instance.StartCoroutine(new UpdateVersionAuthStep().DoWork(context));
            HostViews.Answer("Button.Yes");

            // Until waits for GoToAutoConnect, which marks the download as done.
            StandIn.Until(() => context.CurrentConnectError == ConnectErrorEnum.GoToAutoConnect, 10);
            Assert.Equal("1.11.44", server.State.ServerVersion);
        }

        [Fact]
        public void Job6_LicenceRefused_AsksForASubscriptionAndGoesNoFurther()
        {
            using var server = Start();
            Boot();
            var context = Context();

            var result = ConnectErrorEnum.None;
            var asked = ViewsAsked(() => result = Step(new CheckTokenAuthStep(), context));

            Assert.Equal(ConnectErrorEnum.Failed, result);
            Assert.Contains("ContextualViews/PopupWindows/OutlinedSubscriptionControllerPopup", asked);
            Assert.Equal(new[] { "User" }, RvolutionBusiness.Instance.RoleNames);
            // A non-zero check time shows that the licence request reached the server before it
            // was refused.
            Assert.NotEqual(0, server.State.LastUserLicenceCheckTicks);
            Assert.False(RvolutionBusiness.Instance.IsCurrentUserInTrialMode);
        }

        [Fact]
        public void Job6_SubscriptionCheck_GoesOnOnlyOncePaid()
        {
            using var server = Start();
            var popup = new GameObject("SubscriptionPopup").AddComponent<SubscriptionControllerComponent>();
            // The popup's private fields are filled by reflection with objects made here, since
            // the popup reads them once it runs.
            Fields.Set(popup, "_mainCanvasGroup", popup.gameObject.AddComponent<CanvasGroup>());
            var check = Fields.Child<CustomButton>(popup.gameObject, "Check");
            Fields.Set(popup, "_checkSubscriptionButton", check);
            Fields.Set(popup, "_closeButton", Fields.Child<CustomButton>(popup.gameObject, "Close"));
            var texts = new Dictionary<string, Text>();
            foreach (var name in new[] { "_errorDisclaimer", "_waitDisclaimer", "_contactDisclaimer" })
            {
                texts[name] = Fields.Child<Text>(popup.gameObject, name);
                texts[name].gameObject.AddComponent<LocalizationComponent>();
                Fields.Set(popup, name, texts[name]);
            }
            Fields.Set(popup, "_contactContainer", new GameObject("Contact"));
            Fields.Set(popup, "_qrCodeImage", Fields.Child<Image>(popup.gameObject, "QrCode"));
            // A fraction of a second of frames lets the popup start before the first click.
            RunUntil(() => false, 0.2);

            check.Click();
            // The error text changing from empty shows that the unpaid check has answered.
            RunUntil(() => texts["_errorDisclaimer"].text != "", 10);
            var unpaid = texts["_errorDisclaimer"].text;
            // Once the server reports payment, the second click's check closes the popup, and
            // WaitForClose reports true for a paid close.
            server.State.SubscriptionPaid = true;
            check.Click();
            var paid = false;
            StandIn.Run(popup.WaitForClose(k => paid = k));

            Assert.Equal(LocalizationComponent.TranslateText("SubscriptionPopup.ErrorDisclaimerNo_Valid_Subscription"), unpaid);
            Assert.True(paid);
        }

        [Fact]
        public void Job7_CollectionDatabase_InitialisesThePickedCollectionAndChecksIt()
        {
            using var server = Start();
            var connect = SignInView().ConnectComponent;
            // The connect view's choice of a collection the server has not made yet.
            connect.SelectedCollection = new Collection { Id = "collection-2", Alias = "Cinema", Type = CollectionInitType.ToInit };
            // LastCollectionUsed names the same id as the connect view's choice, so the init step
            // uses that collection.
            RvolutionBusiness.Instance.Configuration.LastCollectionUsed = "collection-2";
            var context = Context();

            Assert.Equal(ConnectErrorEnum.None, Step(new InitDatabaseAuthStep(), context));
            // The owner equals the account's AuthKey, so the collection was made for the signed-in
            // account.
            Assert.Contains(server.State.Collections, c => c.Id == "collection-2" && c.Alias == "Cinema" && c.Owner == server.State.Account.AuthKey);
            Assert.Equal(CollectionInitType.Initialized, context.SelectedManualCollection.Type);
            // The database check runs on the collection the init step has just marked Initialized.
            Assert.Equal(ConnectErrorEnum.None, Step(new CheckAndMigrateDatabaseAuthStep(), context));
            Assert.Equal(ErrorCode.Success, context.CheckDatabaseResult.ErrorCode);
        }

        [Fact]
        public void Job8_SettingsNasFoldersSoundtracksAndClientMigration_AreAppliedAfterTheDatabaseCheck()
        {
            using var server = Start();
            Boot();
            SignInView();
            var configuration = RvolutionBusiness.Instance.Configuration;
            // fr-FR is set locally; after the settings step the culture is en-US, as the assert
            // below expects.
            configuration.LastCultureUsed = "fr-FR";
            // A credential with an empty user and password, which the client migration is expected
            // to clear to a null User.
            configuration.AddCredentials(@"\\NAS\Movies", new Credential { User = "", CryptedPassword = "" });
            var dropped = Path.Combine(BusinessPath.Instance.SoundtrackPath, "soundtrack-dropped");
            var kept = Path.Combine(BusinessPath.Instance.SoundtrackPath, "soundtrack-101");
            File.WriteAllText(dropped, "");
            File.WriteAllText(kept, "");
            // The server lists soundtrack-dropped as dropped. After the soundtrack step that
            // cached file is gone, and soundtrack-101 is kept.
            server.State.DroppedSoundtracks.Add("soundtrack-dropped");
            // Makes the NAS share, holding its token, visible to the NAS folders check.
            NasShare("NAS-TOKEN-0001");
            var context = Context();
            // A collection the connect view has just made, which asks for the NAS check.
            context.SelectedManualCollection = new Collection { Id = "collection-1", NeedToCheckPotentialNasFolders = true };

            Assert.Equal(ConnectErrorEnum.None, Step(new CheckAndMigrateDatabaseAuthStep(), context));
            Assert.Equal(ConnectErrorEnum.None, Step(new GetSettingsAuthStep(), context));
            Assert.Equal(ConnectErrorEnum.None, Step(new CheckForPotentialNasFoldersAuthStep(), context));
            Assert.Equal(ConnectErrorEnum.None, Step(new PrepareSoundtracksAuthStep(), context));
            Assert.Equal(ConnectErrorEnum.None, Step(new ClientMigrationAuthStep(), context));
            // The folders may reach the server after the step returns, so frames run until every
            // folder names the RVOLUTIONNAS host.
            RunUntil(() => server.State.Settings.Folders.All(k => k.Host == "RVOLUTIONNAS"), 10);

            Assert.Equal(new[] { (@"\\RVOLUTIONNAS\Videos\Movies", FolderType.Movies), (@"\\RVOLUTIONNAS\Videos\TvShows", FolderType.TvShows) },
                server.State.Settings.Folders.Select(k => (k.Path, k.Type)));
            Assert.False(context.SelectedManualCollection.NeedToCheckPotentialNasFolders);
            Assert.Equal("en-US", configuration.LastCultureUsed);
            Assert.False(File.Exists(dropped));
            Assert.True(File.Exists(kept));
            var saved = Saved();
            // Migration version 3 is saved for the current collection once the client migration
            // has run.
            Assert.Equal(3, saved.GetCollectionDate(RvolutionBusiness.Instance.Collection).MigrationVersion);
            Assert.Null(saved.GetCredential(@"\\NAS\Movies").User);
        }

        [Fact]
        public void Job8_ClientMigration_AFailedMigrationStopsTheSignIn()
        {
            using var server = Start();
            Boot();
            var configuration = RvolutionBusiness.Instance.Configuration;
            // Past the cache migrations, with a share kept with no credential, which the
            // credentials migration cannot read; as it fails, nothing is saved.
            configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection).MigrationVersion = 2;
            // A null credential for a share, which the credentials migration cannot read.
            configuration.AddCredentials(@"\\NAS\Other", null);

            Assert.Equal(ConnectErrorEnum.DatabaseUpgradeFailed, Step(new ClientMigrationAuthStep(), Context()));
        }

        [Fact]
        public void Job9_ParentalPin_IsAskedWhenSetAndAWrongPinIsRefused()
        {
            using var server = Start();
            Boot();
            // The PIN is set on the server and fetched by the settings step, so the parental step
            // has a PIN to ask for.
            server.State.Settings.ParentalControlCode = "2468";
            var context = Context();
            Step(new GetSettingsAuthStep(), context);

            var result = ConnectErrorEnum.None;
            var asked = ViewsAsked(() => result = Step(new CheckParentalControlAuthStep(), context));

            Assert.Contains("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup", asked);
            Assert.Equal(ConnectErrorEnum.Failed, result);
            // Only the server's PIN passes CheckParentalCode; any other code is refused.
            Assert.False(RvolutionBusiness.Instance.CheckParentalCode("1357"));
            Assert.True(RvolutionBusiness.Instance.CheckParentalCode("2468"));
        }

        [Fact]
        public void Job10_FirstRunHelpers_ShowTheFoldersManagerTasksNasTokenAndTrialTip()
        {
            using var server = Start();
            Boot();
            // No folders on the server, so the folders manager step has something to ask for.
            server.State.Settings.Folders = new Folder[0];
            // One pending task, which the tasks step shows.
            server.State.Tasks.Add(new TaskInfo { Id = "Scan", Info = "Scan", ValueMax = 3 });
            NasShare("NAS-TOKEN-0001");
            var context = Context();
            Step(new GetSettingsAuthStep(), context);
            // Behind the licence step, as its trial verdict leaves a new user.
            RvolutionBusiness.Instance.IsCurrentUserInTrialMode = true;

            var results = new List<ConnectErrorEnum>();
            var asked = ViewsAsked(() =>
            {
                results.Add(Step(new ShowFoldersManagerAuthStep(), context));
                results.Add(Step(new ShowTasksAuthStep(), context));
                results.Add(Step(new TrialModeTipsAuthStep(), context));
                // The folder the user then chose in the folders manager: on the NAS.
                RvolutionBusiness.Instance.Settings.Folders = new[] { new Folder { Path = @"\\RVOLUTIONNAS\Videos\Movies", Host = "RVOLUTIONNAS", Type = FolderType.Movies } };
                // Runs after the folders were set on the NAS host, so the token step finds a
                // folder on the NAS.
                results.Add(Step(new AutoAssignRvolutionNASTokenAuthStep(), context));
                // Four more seconds of frames let the token step's requests reach the server and
                // be logged.
                RunUntil(() => false, 4);
            }, out var log);

            Assert.All(results, r => Assert.Equal(ConnectErrorEnum.None, r));
            Assert.Contains("ContextualViews/FoldersManager/FoldersManager", asked);
            Assert.Contains("ContextualViews/TaskView/OutlinedTasksPopup", asked);
            Assert.Contains("ContextualViews/PopupWindows/OutlinedTrialLimitPopup", asked);
            // The stand-in knows the NAS's token, and refuses it (a token is a licence): no activation.
            Assert.Contains("CheckToken : {\"ErrorCode\":\"AccessDenied\"}", log);
            Assert.DoesNotContain("ActivateToken", log);
        }

        /// <summary>
        /// The stand-in with the client signed in to it, and the language chosen before (none for
        /// a first launch).
        /// </summary>
        private static StandIn Start(string culture = "en-US")
        {
            // The culture is saved to the configuration file, so a scene loaded afterwards finds
            // it there.
            var server = StandIn.Start();
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = culture;
            RvolutionBusiness.Instance.SaveConfiguration();
            return server;
        }

        /// <summary>
        /// The start's scene, run until its controller is enabled (or the seconds have passed).
        /// The controller's internet warner stays disabled, as the stand-in's: it never checks the
        /// public sites, and says online.
        /// </summary>
        private static RootController Boot(double seconds = 20, bool signIn = false)
        {
            // signIn is passed through to LoadScene. Job3 and the read-only test set it so the
            // controller opens the sign-in view.
            var root = StandIn.LoadScene(signIn);
            // The null-conditional keeps the condition false until the controller exists, and
            // RunUntil returns without an error when the seconds run out.
            RunUntil(() => root.GetComponentInChildren<RvolutionController>()?.enabled == true, seconds);
            return root;
        }

        /// <summary>
        /// The start's sign-in view and its connect view, made from their prefabs as the
        /// controller makes them but under a closed object, so that the sequence does not start:
        /// only the Instance the later steps reach.
        /// </summary>
        private static AuthSequence SignInView()
        {
            // CreateSignInViews prepares the start scene's sign-in views before the prefabs are
            // instantiated.
            global::Start.Scene.CreateSignInViews();
            var closed = new GameObject("closed");
            closed.SetActive(false);
            // Instantiated under the inactive parent, so none of the prefab's components start.
            var sequence = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ContextualViews/Auth/AuthView"), closed.transform).GetComponent<AuthSequence>();
            sequence.ConnectComponent = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ContextualViews/Auth/ConnectView"), closed.transform).GetComponent<ConnectComponent>();
            // Registers the sequence as AuthSequence.Instance without activating it, so later
            // steps that go through Instance reach this one.
            Fields.SetInstance(sequence);
            return sequence;
        }

        /// <summary>
        /// The NAS's Videos share as the osascript stand-in finds it under NAS_SHARES, holding the
        /// token file; Dispose removes it and its /Volumes link.
        /// </summary>
        private static void NasShare(string token)
        {
            // A fresh temporary folder on each call. The token file sits at RVOLUTIONNAS, then the
            // Videos folder name, then .RvolutionToken/RvolutionNasToken.txt.
            var shares = Directory.CreateTempSubdirectory("nas-shares-").FullName;
            var tokenFolder = Directory.CreateDirectory(Path.Combine(shares, "RVOLUTIONNAS", NasHelper.DefaultVideoFolderName, ".RvolutionToken")).FullName;
            File.WriteAllText(Path.Combine(tokenFolder, "RvolutionNasToken.txt"), token);
            Environment.SetEnvironmentVariable("NAS_SHARES", shares);
        }

        /// <summary>The configuration as saved.</summary>
        private static Configuration Saved()
        {
            // Reads the configuration file back from its folder, so asserts see what was written
            // to disk, not the live object.
            return RvolutionBusiness.GetConfigurationAtPath(Path.GetDirectoryName(BusinessPath.Instance.ConfigurationPath));
        }

        private static AuthSequenceContext Context()
        {
            // Shares the live Configuration and ResumingAuthStepData, so what a step changes in
            // them carries over to the next step and to RvolutionBusiness.
            return new AuthSequenceContext { Configuration = RvolutionBusiness.Instance.Configuration, ResumingAuthStepData = RvolutionBusiness.Instance.ResumingAuthStepData };
        }

        /// <summary>Runs a step as the sequence does: it starts as Failed and reports its error.</summary>
        private static ConnectErrorEnum Step(IAuthStep step, AuthSequenceContext context)
        {
            // Every step starts as Failed, so a step that ends without setting its error reports
            // Failed.
            context.CurrentConnectError = ConnectErrorEnum.Failed;
            StandIn.Run(step.DoWork(context));
            return context.CurrentConnectError;
        }

        private static void RunUntil(Func<bool> done, double seconds)
        {
            // Runs a frame every 10 ms until done is true or the deadline passes. It returns
            // quietly on a timeout, so callers assert afterwards; a condition of false simply runs
            // frames for the given seconds.
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < deadline)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the action with the program's log on and gives the views it asked for: none is
        /// written, so each is logged as not found.
        /// </summary>
        private static List<string> ViewsAsked(Action run)
        {
            // Same capture as the overload below, with the log text discarded.
            return ViewsAsked(run, out _);
        }

        /// <summary>The views the action asked for, and the whole log it wrote (Debug.Log included).</summary>
        private static List<string> ViewsAsked(Action run, out string log)
        {
            // The original writers are kept and restored in finally, even if the action throws.
            var (output, error) = (Console.Out, Console.Error);
            var text = new StringWriter();
            // Synchronized, so that writes from more than one thread do not interleave inside the
            // StringWriter.
            var writer = TextWriter.Synchronized(text);
            // The environment variable and Debug.IsDebugBuild both turn the program's log on, and
            // both are cleared in finally.
            Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
            global::Debug.IsDebugBuild = true;
            Console.SetOut(writer);
            Console.SetError(writer);
            try
            {
                run();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
                Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
                global::Debug.IsDebugBuild = false;
            }
            log = text.ToString();
            // Each "View not found: <path>" line gives its path, in log order, with duplicates
            // kept.
            return Regex.Matches(log, "View not found: (\\S+)").Select(m => m.Groups[1].Value).ToList();
        }
    }
}

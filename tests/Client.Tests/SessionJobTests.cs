/*
 * Runs the signed-in session against the server from StandIn.Start: each test loads the start
 * scene or signs in, then acts through a menu bar option, an auth step or cancel input, and waits
 * for a visible effect. In three tests that effect is a new RvolutionController replacing the one
 * captured before the action. The saved configuration is deleted around each test, and LoadScene
 * writes a fresh one with en-US, which the translated-text comparisons rely on.
 */
using System;
using System.IO;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The signed-in session on the start's scene, against the server stand-in: disconnecting,
    /// the server state polling and leaving with Back twice.
    /// </summary>
    public class SessionJobTests : IDisposable
    {
        public SessionJobTests()
        {
            // xUnit builds a new instance for each test, so this clears a configuration left by an
            // earlier run.
            Dispose();
        }

        /// <summary>The saved configuration goes: each test starts from none and leaves none.</summary>
        public void Dispose()
        {
            // File.Delete does not fail when the file is absent, so both calls work whether or not
            // a test saved one.
            File.Delete(BusinessPath.Instance.ConfigurationPath);
        }

        [Fact]
        public void Job19_Disconnect_AsksForTheServerAtTheNextSignInAndRebuildsTheController()
        {
            using var server = StandIn.Start();
            var controller = LoadScene();

            // The option is clicked directly; a new controller instance shows the session was
            // rebuilt.
            new DisconnectOption().GetMenuBarItem(MenuBarContextsEnum.MenuView, MenuBarItemsEnum.Disconnect).OnClick();
            StandIn.Until(() => RvolutionController.Instance != controller);

            Assert.True(RvolutionBusiness.Instance.Configuration.ForceSelectServer);
            Assert.False(RvolutionBusiness.Instance.Configuration.IsOffline);
        }

        [Fact]
        public void Job20_SwitchCollection_FromTheBar_RebuildsTheControllerOnTheChosenOne()
        {
            using var server = EditJobTests.SignedIn();
            var controller = RvolutionController.Instance;
            // A tester, with a second collection.
            server.State.Account.RoleNames = RvolutionBusiness.Instance.RoleNames = new[] { "User", "Test" };
            // The Test role is set on both the server account and the client, and the second
            // collection belongs to the account's AuthKey.
            server.State.Collections.Add(new Rvolution.Server.Collection { Id = "collection-2", Alias = "Cinema", Owner = server.State.Account.AuthKey });
            HostViews.LoadingOverlay();
            HostViews.ChoicesPopup();

            EditJobTests.Choose(MenuBarContextsEnum.MenuView, null, "CrossBar.SwapCollection");
            HostViews.Choose("Cinema");
            StandIn.Until(() => RvolutionController.Instance != controller);

            Assert.Equal("collection-2", RvolutionBusiness.Instance.Collection);
            // The choice is checked both in memory and in the configuration read back from disk,
            // so it was saved.
            Assert.Equal("collection-2", RvolutionBusiness.GetConfigurationAtPath(Path.GetDirectoryName(BusinessPath.Instance.ConfigurationPath)).LastCollectionUsed);
        }

        [Fact]
        public void Job21_StatePolling_ShowsTheServersNotificationSyncsTrialModeAndCountsErrors()
        {
            using var server = StandIn.Start();
            // Before the watcher runs, the server holds a SCAS notification, a licence check timed
            // now and trial mode on; the wait ends when trial mode is off and the client's SCAS
            // error count equals the server's list.
            server.State.Notifications.Add(new Notification { Vid = "SCAS", Color = "red" });
            server.State.LastUserLicenceCheckTicks = DateTime.UtcNow.Ticks;
            server.State.Collections[0].TrialMode = true;
            var controller = LoadScene();
            var message = NotificatorComponent.Instance.transform.Find("Container").Find("Message").GetComponent<Text>();

            StandIn.Run(new LaunchApplicationStateWatcherAuthStep().DoWork(new AuthSequenceContext()));
            StandIn.Until(() => !server.State.Collections[0].TrialMode && controller.MediaScasErrorManagerComponent.MediaScasErrorCount == server.State.ScasErrors.Count);

            Assert.Equal(LocalizationComponent.TranslateText("Notifications.SCAS"), message.text);
            // The notification is consumed, and the controller is unchanged, as the licence check
            // is recent.
            Assert.Empty(server.State.Notifications);
            Assert.Same(controller, RvolutionController.Instance);
        }

        [Fact]
        public void Job21_StatePolling_SendsToLoginWhenTheLicenceRecheckIsRefused()
        {
            using var server = StandIn.Start();
            // Zero ticks is the smallest DateTime, so the last check is as old as possible; unlike
            // the test above, the controller is then rebuilt and a server must be chosen again.
            server.State.LastUserLicenceCheckTicks = 0;
            var controller = LoadScene();

            StandIn.Run(new LaunchApplicationStateWatcherAuthStep().DoWork(new AuthSequenceContext()));
            StandIn.Until(() => RvolutionController.Instance != controller);

            Assert.True(RvolutionBusiness.Instance.Configuration.ForceSelectServer);
        }

        [Fact]
        public void Job22_BackTwiceOnTheHomeMenu_Quits()
        {
            using var server = StandIn.Start();
            LoadScene();
            // The home menu, as the menu manager opens it (inactive: no load of its own).
            var menu = new GameObject("home");
            menu.SetActive(false);
            menu.AddComponent<ScrollMenuComponent>();
            var view = menu.AddComponent<ViewComponent>();
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            view.Target = menu;
            view.FocusIn();
            var message = NotificatorComponent.Instance.transform.Find("Container").Find("Message").GetComponent<Text>();

            CrossBarTests.Raise("OnCancel");
            StandIn.Until(() => message.text == LocalizationComponent.TranslateText("Messages.ExitAppli"));
            // EngineLoop.Run(0) is false after the first Back, which only shows ExitAppli, and
            // true after the second plus 0.1 seconds of frames.
            var quitAtFirst = EngineLoop.Run(0);
            CrossBarTests.Raise("OnCancel");
            CrossBarTests.RunFrames(0.1);

            Assert.False(quitAtFirst);
            Assert.True(EngineLoop.Run(0));
        }

        /// <summary>The start's scene, run until its controller is enabled.</summary>
        private static RvolutionController LoadScene()
        {
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            var root = StandIn.LoadScene();
            RvolutionController controller = null;
            // The assignment inside the condition keeps the found controller; one more frame runs
            // before it is returned.
            StandIn.Until(() => (controller = root.GetComponentInChildren<RvolutionController>()) != null && controller.enabled);
            EngineLoop.RunFrame();
            return controller;
        }

    }
}

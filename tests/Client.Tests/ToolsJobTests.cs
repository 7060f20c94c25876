/*
 * Drives each tool component outside its prefab. View builds it on an inactive object, fills its
 * private serialized fields through Fields and activates it; frames then run until the view shows
 * what the test waits for. All but the cache test use SettingsJobTests.SignedIn and compare the
 * view with the server's State, read after the frames. The cache test works only on the soundtrack
 * folder on disk. The remote test prepares the remote's prefab view before the top bar can open
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.NasStats;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Components.TopBar;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using Rvolution.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The tools of the menu bar's collection panel, each component on a plain object with the
    /// fields its view fills, in the start's scene signed in to the server stand-in: cache
    /// manager, poster button appearance, collection and NAS statistics, subscription status; the
    /// virtual remote of the top bar, and the screen saver.
    /// </summary>
    public class ToolsJobTests
    {
        [Fact]
        public void Job68_CacheManager_ShowsACacheSizeAndClearsIt()
        {
            EngineLoop.Reset();
            RvolutionBusiness.Reset();
            // The cache holds only this test's file, whatever the tests before it cached.
            Directory.Delete(BusinessPath.Instance.SoundtrackPath, true);
            Directory.CreateDirectory(BusinessPath.Instance.SoundtrackPath);
            var file = Path.Combine(BusinessPath.Instance.SoundtrackPath, "tool-test.mp3");
            // 2048 zero bytes, which the line must show as 2 KB before the clear.
            File.WriteAllBytes(file, new byte[2048]);
            var manager = View<CacheManagerComponent>(k =>
            {
                // Each line gets a button, a value text, and canvas groups for its deleted and
                // background states; the field name is also the child's name, which is how the
                // soundtrack line is found below.
                foreach (var line in new[] { "_imagesLine", "_animatedBackgroundsLine", "_soundtracksLine", "_otherLine" })
                {
                    var lineComponent = Fields.Child<LineComponent>(k.gameObject, line);
                    Fields.Set(lineComponent, "_button", lineComponent.gameObject.AddComponent<CustomButton>());
                    Fields.Set(lineComponent, "_valueText", Fields.Child<Text>(lineComponent.gameObject, "value"));
                    Fields.Set(lineComponent, "_deletedItemGroup", Fields.Child<CanvasGroup>(lineComponent.gameObject, "deleted"));
                    Fields.Set(lineComponent, "_backgroundCanvasGroup", Fields.Child<CanvasGroup>(lineComponent.gameObject, "background"));
                    Fields.Set(k, line, lineComponent);
                }
            });
            var soundtracks = manager.transform.Find("_soundtracksLine").GetComponent<LineComponent>();
            // With a condition that is never true, frames run for the whole 0.1 s, giving the view
            // time to fill its lines.
            SettingsJobTests.Frames(() => false, 0.1);
            // Read before clearing; the value text is the only Text the test adds under the line.
            var shown = soundtracks.GetComponentInChildren<Text>().text;

            manager.ClearCache(soundtracks);
            SettingsJobTests.Frames(() => false, 0.1);

            Assert.Equal("2 KB", shown);
            Assert.False(File.Exists(file));
            Assert.Equal("0 B", soundtracks.GetComponentInChildren<Text>().text);
            EngineLoop.Reset();
        }

        [Fact]
        public void Job69_ButtonAppearance_AToggledBadgeIsSavedOnTheServer()
        {
            using var server = SettingsJobTests.SignedIn();
            // The server's flag before the change; the test only needs it to flip, whichever way
            // it starts.
            var before = server.State.Settings.ShowSeenState;
            var appearance = View<ButtonAppearanceManagerComponent>(k =>
            {
                // Four toggles, each with its button, check image and background; the seen-state
                // toggle is found later by this name.
                foreach (var name in new[] { "_topBannerToggleComponent", "_allowedToChildrenToggleComponent", "_groupToggleComponent", "_seenStateToggleComponent" })
                {
                    var toggle = Fields.Child<OutlinedButtonToggleComponent>(k.gameObject, name);
                    Fields.Set(toggle, "_customButton", toggle.gameObject.AddComponent<CustomButton>());
                    Fields.Set(toggle, "_checkBoxImage", Fields.Child<Image>(toggle.gameObject, "check"));
                    Fields.Set(toggle, "_background", Fields.Child<Image>(toggle.gameObject, "background"));
                    Fields.Set(k, name, toggle);
                }
                foreach (var name in new[] { "_topBannerImage", "_topBannerReflectionImage", "_allowedToChildrenImage", "_groupImage", "_seenStateImage" })
                {
                    Fields.Set(k, name, Fields.Child<Image>(k.gameObject, name));
                }
            });
            SettingsJobTests.Frames(() => false, 0.1);

            // What the view's seen-state toggle and its close button call.
            appearance.transform.Find("_seenStateToggleComponent").GetComponent<OutlinedButtonToggleComponent>().Toggle();
            // The preview is refreshed and read before Cancel, so it shows the toggled state.
            appearance.RefreshPosterImages();
            var preview = appearance.transform.Find("_seenStateImage").gameObject.activeSelf;
            // The wait below ends once the server's flag differs from its first value.
            appearance.Cancel();
            SettingsJobTests.Frames(() => server.State.Settings.ShowSeenState != before);

            // Both the preview and the saved flag must show the opposite of the first value.
            Assert.Equal(!before, preview);
            Assert.Equal(!before, server.State.Settings.ShowSeenState);
        }

        [Fact]
        public void Job70_CollectionStats_ShowsTheServersCounts()
        {
            using var server = SettingsJobTests.SignedIn();
            // Each name is both the field and the child, so Text can read the view by field name.
            var texts = new[] { "_moviesCount", "_tvShowsCount", "_seasonsCount", "_episodesCount", "_sagasCount", "_moviesInCategories4kCount", "_moviesInCategories3dCount", "_userInformationsText" };

            var stats = View<CollectionStatsComponent>(k =>
            {
                foreach (var name in texts)
                {
                    Fields.Set(k, name, Fields.Child<Text>(k.gameObject, name));
                }
            });
            // The wait ends once the user information text is filled; the counts are read after
            // that.
            SettingsJobTests.Frames(() => !string.IsNullOrEmpty(Text(stats, "_userInformationsText")));

            Assert.Equal(server.State.Items.Count(k => k.Kind == ItemKind.Movie).ToString(), Text(stats, "_moviesCount"));
            Assert.Equal(server.State.Items.Count(k => k.Kind == ItemKind.Episode).ToString(), Text(stats, "_episodesCount"));
            Assert.Equal("1", Text(stats, "_sagasCount"));
            Assert.Contains(server.State.Account.Email, Text(stats, "_userInformationsText"));
        }

        [Fact]
        public void Job71_NasStats_ShowsTheAccountsNasAndItsDisks()
        {
            using var server = SettingsJobTests.SignedIn();
            // Single throws unless the account holds exactly one token of that type; its hostname,
            // token and disk healths are what the view should show.
            var token = server.State.Tokens.Single(k => k.TokenType == "valvatronas");

            var nas = View<NasStatsComponent>(k =>
            {
                Fields.Set(k, "_storageInfoSlider", Fields.Child<Slider>(k.gameObject, "storage"));
                Fields.Set(k, "_storageInfoText", Fields.Child<Text>(k.gameObject, "storageText"));
                Fields.Set(k, "_nasTitleText", Fields.Child<Text>(k.gameObject, "title"));
                // No rip-progress rows are given, only eight disk slots named disk1 to disk8.
                Fields.Set(k, "_ripsProgress", new NasStatsDiscRipProgress[0]);
                Fields.Set(k, "_disksStatus", Enumerable.Range(1, 8).Select(i =>
                {
                    var disk = Fields.Child<NasStatsDiskStatus>(k.gameObject, "disk" + i);
                    Fields.Set(disk, "_statusImage", disk.gameObject.AddComponent<Image>());
                    Fields.Set(disk, "_progress", Fields.Child<Text>(disk.gameObject, "progress"));
                    Fields.Set(disk, "_name", Fields.Child<Text>(disk.gameObject, "name"));
                    return disk;
                }).ToArray());
                foreach (var name in new[] { "_noNasOwnedObj", "_statsObj", "_noStatsObj", "_arrowsObj" })
                {
                    Fields.Set(k, name, Fields.Child<Transform>(k.gameObject, name).gameObject);
                }
            });
            SettingsJobTests.Frames(() => !string.IsNullOrEmpty(Text(nas, "title")));

            // Hostname with the token in brackets, e.g. nas (T1) for hostname nas and token T1.
            Assert.Equal(token.StatNasLog.Hostname + " (" + token.Token + ")", Text(nas, "title"));
            Assert.True(nas.transform.Find("_statsObj").gameObject.activeSelf);
            Assert.False(nas.transform.Find("_noNasOwnedObj").gameObject.activeSelf);
            // Slot names count from 1 and disk infos from 0, so index 1, the second disk, fills
            // disk2 with its health and a percent sign, e.g. 97%.
            Assert.Equal(token.StatNasLog.DiskInfos[1].Health + "%", nas.transform.Find("disk2/progress").GetComponent<Text>().text);
            Assert.False(nas.transform.Find("disk3").gameObject.activeSelf);
        }

        [Fact]
        public void Job72_Subscription_UnpaidIsShownAndTheClosedPopupReportsIt()
        {
            using var server = SettingsJobTests.SignedIn();
            var popup = View<SubscriptionControllerComponent>(k =>
            {
                Fields.Set(k, "_mainCanvasGroup", k.gameObject.AddComponent<CanvasGroup>());
                // The check and close buttons are clicked later through these child names.
                Fields.Set(k, "_checkSubscriptionButton", Fields.Child<CustomButton>(k.gameObject, "check"));
                Fields.Set(k, "_closeButton", Fields.Child<CustomButton>(k.gameObject, "close"));
                foreach (var name in new[] { "_errorDisclaimer", "_waitDisclaimer", "_contactDisclaimer" })
                {
                    var text = Fields.Child<Text>(k.gameObject, name);
                    // Each disclaimer has a localization component, so its text is the translation
                    // of a key.
                    text.gameObject.AddComponent<LocalizationComponent>();
                    Fields.Set(k, name, text);
                }
                Fields.Set(k, "_contactContainer", Fields.Child<Transform>(k.gameObject, "contact").gameObject);
                Fields.Set(k, "_qrCodeImage", Fields.Child<Image>(k.gameObject, "qr"));
            });
            SettingsJobTests.Frames(() => false, 0.1);

            popup.transform.Find("check").GetComponent<CustomButton>().Click();
            SettingsJobTests.Frames(() => !string.IsNullOrEmpty(Text(popup, "_errorDisclaimer")));
            var shown = Text(popup, "_errorDisclaimer");
            // Nullable, so a callback that never runs leaves null and fails Assert.False instead
            // of passing as false.
            bool? paid = null;
            popup.transform.Find("close").GetComponent<CustomButton>().Click();
            // Runs the close coroutine in the frame loop until it ends, by which time the callback
            // has reported the result.
            StandIn.Run(popup.WaitForClose(k => paid = k));

            Assert.Equal(LocalizationComponent.TranslateText("SubscriptionPopup.ErrorDisclaimerNo_Valid_Subscription"), shown);
            // A text equal to the key would mean it went untranslated; with the assert above, this
            // shows the translated disclaimer was shown.
            Assert.NotEqual("SubscriptionPopup.ErrorDisclaimerNo_Valid_Subscription", shown);
            Assert.False(paid);
        }

        [Fact]
        public void Job76_VirtualRemote_FromTheTopBar_SendsThePressedKeysToTheChosenPlayer()
        {
            // The stand-in's HTTP port, 8080 as the remote names it, stands for the player.
            using var server = SettingsJobTests.SignedIn(8080);
            // The remote's prefab view is prepared before the top bar exists, so pressing the
            // bar's remote button can open it.
            VirtualRemoteView();
            var bar = View<TouchTopBarComponent>(k =>
            {
                k.gameObject.AddComponent<Animator>();
                k.gameObject.AddComponent<Image>().material = new Material((Shader)null);
                k.PreviousButton = Fields.Child<TouchReceiverButton>(k.gameObject, "previous");
                k.MiscButton = Fields.Child<TouchReceiverButton>(k.gameObject, "misc");
                k.RemoteButton = Fields.Child<TouchReceiverButton>(k.gameObject, "remote");
                k.BackToSource = Fields.Child<TouchReceiverButton>(k.gameObject, "source");
            });
            // The wait ends once the remote button has its short-press action.
            SettingsJobTests.Frames(() => bar.RemoteButton.OnShortPressAction != null);

            bar.RemoteButton.OnShortPressAction();
            // The player search (a LAN broadcast and a UPnP search) is taken as running before
            // the remote starts; what it would have found, a player at this test's address, is
            // handed in and chosen in the players list.
            VirtualRemoteComponent remote = null;
            // The assignment inside the condition keeps the component once it appears under the
            // popup section.
            SettingsJobTests.Frames(() => (remote = RvolutionController.Instance.PopupSection.GetComponentInChildren<VirtualRemoteComponent>()) != null);
            Fields.Set(remote, "_searchRunning", true);
            SettingsJobTests.Frames(() => remote.IsVisible);
            var player = new Player4KInfoResult { Ip = BitConverter.ToUInt32(IPAddress.Parse(StandIn.Host).GetAddressBytes()), Name = "Renvetec" };
            Fields.Set(remote, "_rvolutionDevices", new List<Player4KInfoResult> { player });
            // The list is built from the handed-in devices; the wait below ends when the chosen
            // player's text is set.
            remote.ShowPlayersList();
            SettingsJobTests.Frames(() => remote.SelectedPlayer.text != string.Empty);
            var keys = remote.RemoteKeyboard;
            foreach (var key in new[] { keys.Play, keys.Up, keys.Ok })
            {
                // The server's command count before each key; waiting for it to grow sends one key
                // at a time, so the recorded order matches the presses.
                var sent = EditJobTests.Read(server, k => k.RemoteCommands.Count);
                key.TouchButton.OnShortPressAction();
                SettingsJobTests.Frames(() => EditJobTests.Read(server, k => k.RemoteCommands.Count) > sent);
            }

            Assert.Equal("1# Renvetec", remote.SelectedPlayer.text);
            Assert.Equal(new[] { "PLAY", "UP", "OK" }, EditJobTests.Read(server, k => k.RemoteCommands.ToArray()));
        }

        [Fact]
        public void Job79_ScreenSaver_ShowsAfterTenIdleMinutesOverTheApplication()
        {
            using var server = SettingsJobTests.SignedIn();
            // The application's canvas group, whose alpha the saver must bring to 0.
            var application = RvolutionController.Instance.BackgroundCanvas.gameObject.AddComponent<CanvasGroup>();
            var saver = ScreenSaverComponent.Instance;

            SettingsJobTests.Frames(() => false, 0.1);
            // Read before the last action is moved back, so the saver must still be awake here.
            var awake = saver.IsSleeping;
            // 10 min 1 s in the past puts the last action just over ten idle minutes.
            Fields.Set(saver, "_lastActionDate", DateTime.Now.AddMinutes(-10).AddSeconds(-1));
            SettingsJobTests.Frames(() => saver.IsSleeping);

            Assert.False(awake);
            Assert.True(saver.IsSleeping);
            Assert.Equal(0, application.alpha);
        }

        /// <summary>
        /// The virtual remote's view, given as its prefab: the sliding panel, the chosen player's
        /// text, the switch button, and each key of the keyboard with its touch button and animator.
        /// </summary>
        private static void VirtualRemoteView()
        {
            var remote = Fields.Prefab<VirtualRemoteComponent>("ContextualViews/PopupWindows/VirtualRemote");
            HostViews.View(remote.gameObject);
            var panel = Fields.Child<RectTransform>(remote.gameObject, "container");
            panel.sizeDelta = new Vector2(400, 900);
            remote.Container = panel.gameObject;
            remote.SelectedPlayer = Fields.Child<Text>(remote.gameObject, "player");
            remote.SwitchButton = Fields.Child<UnityEngine.UI.Button>(remote.gameObject, "switch");
            remote.RemoteKeyboard = Fields.Child<VirtualRemoteKeyboardComponent>(remote.gameObject, "keyboard");
            // Every public field of the keyboard type gets a key child with the field's name;
            // SetValue throws for a field that cannot hold a key component.
            foreach (var field in typeof(VirtualRemoteKeyboardComponent).GetFields())
            {
                var key = Fields.Child<VirtualRemoteKeyComponent>(remote.RemoteKeyboard.gameObject, field.Name);
                key.TouchButton = key.gameObject.AddComponent<TouchReceiverButton>();
                key.Animator = key.gameObject.AddComponent<Animator>();
                field.SetValue(remote.RemoteKeyboard, key);
            }
        }

        /// <summary>
        /// A view's component on a plain object: its serialized fields filled before it wakes.
        /// </summary>
        private static T View<T>(Action<T> fill) where T : Component
        {
            // Inactive while filled, so the component's Awake and OnEnable already see the filled
            // fields when the holder is activated.
            var holder = new GameObject(typeof(T).Name);
            holder.SetActive(false);
            var component = holder.AddComponent<T>();
            fill(component);
            holder.SetActive(true);
            return component;
        }

        private static string Text(Component view, string child)
        {
            // Find returns null for a missing child, and the GetComponent call then throws.
            return view.transform.Find(child).GetComponent<Text>().text;
        }
    }
}

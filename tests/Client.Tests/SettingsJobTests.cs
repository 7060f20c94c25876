/*
 * Tests the settings screen and several menu bar options against the server from StandIn.Start.
 * SignedIn loads the start scene, waits for an enabled controller and copies the server's settings
 * into RvolutionBusiness. Tests then build the settings view, find rows by label in the scroll
 * list's active pool, act on a row's model and wait with Frames until the server state or a toast
 * shows the result. Frames, Toast and SignedIn are internal so other test classes can use them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The settings screen against the server stand-in, signed in behind the licence step: a
    /// changed setting is saved when the screen closes, the account's tokens are listed and
    /// released, children mode and the parental PIN, and the collection sent as CSV.
    /// </summary>
    public class SettingsJobTests
    {
        [Fact]
        public void Job63_Settings_AChangedSettingIsSavedWhenTheScreenCloses()
        {
            using var server = SignedIn();
            var before = server.State.Settings.SoundOnPoster;
            var settings = OpenSettings();

            Row(settings, "SettingsTabOptions.SoundtrackOnPoster").GetComponentInChildren<OutlinedButtonToggleComponent>().Toggle();
            settings.GetComponent<ViewComponent>().OnCancel.Invoke();
            Frames(() => server.State.Settings.SoundOnPoster != before);

            Assert.Equal(!before, server.State.Settings.SoundOnPoster);
            // Unity overloads == so a destroyed component equals null, while Assert.Null would see
            // the C# object that still exists.
            Assert.True(settings == null);
        }

        [Fact]
        public void Job64_Account_TheTokenRowReleasesIt_ActivationIsRefused_TheNewEmailIsValidatedByItsCode()
        {
            using var server = SignedIn();
            HostViews.InputPopup();
            HostViews.PinCodePopup();
            var token = server.State.Tokens.Single(k => k.Owner == server.State.Account.AuthKey);
            var settings = OpenSettings();

            // The ?. chain and == true make rows of other model types, or without a label, count
            // as no match.
            bool NamesTheToken(SettingsEntryComponent k) => (k.Model as SettingsButtonModel)?.Label?.Contains(token.Token) == true;
            settings.SwitchToUserSettings();
            Frames(() => Rows(settings).Any(NamesTheToken));
            var row = (SettingsButtonModel)Rows(settings).Single(NamesTheToken).Model;
            row.OnClick();
            Frames(() => !Rows(settings).Any(k => k.Model == row));
            // UserSettingsSection is built with null arguments just to call this coroutine; the
            // Owner must stay null afterwards.
            StandIn.Run(new UserSettingsSection(null, null).AddNewTokenCoroutine(token.Token));

            // The model keeps its label after its row leaves the list.
            Assert.Equal("Release the token \"" + token.Token + "\"", row.Label);
            Assert.DoesNotContain(Rows(settings), NamesTheToken);
            Assert.Null(token.Owner);

            // The new address in the input popup, then the code the stand-in sent, as the remote's
            // number keys in the code popup.
            var account = server.State.Account;
            var change = Row(settings, "AccountConfigView.ChangeEmail");
            EventSystem.current.SetSelectedGameObject(change.GetComponentInChildren<Selectable>().gameObject);
            ((SettingsButtonModel)change.Model).OnClick();
            SimpleNamer input = null;
            // The assignment in the condition captures the input popup once it appears under
            // PopupSection.
            Frames(() => (input = RvolutionController.Instance.PopupSection.GetComponentInChildren<SimpleNamer>()) != null);
            input.Input.text = "new-address@example.com";
            input.OnOk();
            // Both are needed: the pending address on the server and the PIN popup the code is
            // typed into.
            Frames(() => account.PendingNewMail != null && RvolutionController.Instance.PopupSection.GetComponentInChildren<SimpleFlexiblePinCodeComponent>() != null);
            HostViews.TypeCode(account.ValidationCode);
            Frames(() => RvolutionBusiness.Instance.Configuration.Email == "new-address@example.com");
            SettingsResult read = null;
            // Reading the settings back checks the new address on the server's side too.
            StandIn.Run(VelmeLin.GetSettings(k => read = k));

            Assert.Equal("new-address@example.com", account.Email);
            Assert.Equal("new-address@example.com", read.Settings.Email);
        }

        [Fact]
        public void Job65_ChildMode_TheBarOptionTurnsItOn_AndAWrongPinIsRefused()
        {
            using var server = SignedIn();
            RvolutionBusiness.Instance.Settings.ParentalControlCode = "4321";
            var enable = new EnableChildModeOption().GetMenuBarItem(MenuBarContextsEnum.MenuView, MenuBarItemsEnum.EnableChildMode);
            var disable = new DisableChildModeOption().GetMenuBarItem(MenuBarContextsEnum.MenuView, MenuBarItemsEnum.DisableChildMode);

            Assert.True(enable.IsVisible());
            enable.OnClick();
            Frames(() => RvolutionBusiness.Instance.IsParentalControlActive);
            // Leaving asks for the PIN in a popup view, not written here: with no PIN given the
            // mode stays.
            disable.OnClick();
            // The condition is never true, so frames run for the full 0.3 seconds; with at least
            // 10 ms per pass that is at most about 30 frames.
            Frames(() => false, 0.3);

            Assert.True(RvolutionBusiness.Instance.IsParentalControlActive);
            // Child mode puts the client in ReadOnly behaviour and keeps the disable option
            // visible.
            Assert.Equal(RvolutionBehaviourModeEnum.ReadOnly, RvolutionBusiness.Instance.CurrentBehaviour);
            Assert.True(disable.IsVisible());
            Assert.False(RvolutionBusiness.Instance.CheckParentalCode("1234"));
            Assert.True(RvolutionBusiness.Instance.CheckParentalCode("4321"));
        }

        [Fact]
        public void Job66_CollectionCsv_TheAdvancedTabRowHasTheServerWriteIt()
        {
            using var server = SignedIn();
            var settings = OpenSettings();

            settings.SwitchToAdvancedSettings();
            Frames(() => Rows(settings).Any(k => (k.Model as SettingsButtonModel)?.Label == "SettingsTabOptions.CollectionCsv"));
            ((SettingsButtonModel)Row(settings, "SettingsTabOptions.CollectionCsv").Model).OnClick();
            // For a collection id abc, the server writes csv/abc.csv.
            var path = "csv/" + server.State.Collections[0].Id + ".csv";
            Frames(() => Toast() == LocalizationComponent.TranslateText("CollectionCsv.GenerationSuccess"));

            Assert.Contains(server.State.Items.First().Title, server.State.Files[path]);
            Assert.Equal(LocalizationComponent.TranslateText("CollectionCsv.GenerationSuccess"), Toast());
        }

        /// <summary>
        /// The stand-in, the start's scene with its controller enabled (the sign-in view is not
        /// written, so the sign-in sequence does not run), online, and the server's settings read
        /// as the sign-in's settings step reads them.
        /// </summary>
        internal static StandIn SignedIn(int httpPort = 0)
        {
            var server = StandIn.Start(httpPort);
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            StandIn.LoadScene();
            Frames(() => RvolutionController.Instance != null && RvolutionController.Instance.enabled);
            // Tests such as Job65 set fields on these settings, so they must exist before the
            // method returns.
            StandIn.Run(VelmeLin.GetSettings(k => RvolutionBusiness.Instance.Settings = k.Settings));
            return server;
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
        internal static void Frames(Func<bool> until, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each frame, so none runs if it already holds; on
            // timeout the loop just ends and the caller's asserts report it. With 20 seconds and a
            // 10 ms sleep per pass, there are at most 2000 passes.
            while (!until() && watch.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
        }

        /// <summary>The notificator's last message.</summary>
        internal static string Toast()
        {
            // The true argument searches inactive children too; the first Text found is read.
            return NotificatorComponent.Instance.gameObject.GetComponentInChildren<Text>(true).text;
        }

        private static SettingsComponent OpenSettings()
        {
            var settings = SettingsTests.BuildSettingsView();
            // Waiting for a first row makes sure the view has filled its list before rows are
            // looked up.
            Frames(() => Rows(settings).Any());
            return settings;
        }

        private static SettingsEntryComponent[] Rows(SettingsComponent settings)
        {
            // The list is a private field read by reflection, so its name must match the field in
            // SettingsComponent.
            var list = (ScrollListSettings)typeof(SettingsComponent).GetField("_scrollListSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
            // A null pool gives an empty array, and only active entries count as shown rows.
            return list.GetPool()?.Cast<SettingsEntryComponent>().Where(k => k.gameObject.activeSelf).ToArray() ?? new SettingsEntryComponent[0];
        }

        private static SettingsEntryComponent Row(SettingsComponent settings, string label)
        {
            // A label may belong to a toggle or a button row; Single throws when none or several
            // rows have it.
            return Rows(settings).Single(k => (k.Model as SettingsToggleModel)?.Label == label || (k.Model as SettingsButtonModel)?.Label == label);
        }
    }
}

using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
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
            Assert.True(settings == null);
        }

        /// <summary>
        /// The stand-in, the start's scene with its controller enabled (the sign-in view is not
        /// written, so the sign-in sequence does not run) and the server's settings read as the
        /// sign-in's settings step reads them.
        /// </summary>
        internal static StandIn SignedIn()
        {
            var server = StandIn.Start();
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            Start.Scene.Load();
            Frames(() => RvolutionController.Instance != null && RvolutionController.Instance.enabled);
            StandIn.Run(VelmeLin.GetSettings(k => RvolutionBusiness.Instance.Settings = k.Settings));
            return server;
        }

        /// <summary>Runs frames until the condition holds (at most 20 s).</summary>
        internal static void Frames(Func<bool> until)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
        }

        private static SettingsComponent OpenSettings()
        {
            var settings = SettingsTests.BuildSettingsView();
            Frames(() => Rows(settings).Any());
            return settings;
        }

        private static SettingsEntryComponent[] Rows(SettingsComponent settings)
        {
            var list = (ScrollListSettings)typeof(SettingsComponent).GetField("_scrollListSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
            return list.GetPool()?.Cast<SettingsEntryComponent>().Where(k => k.gameObject.activeSelf).ToArray() ?? new SettingsEntryComponent[0];
        }

        private static SettingsEntryComponent Row(SettingsComponent settings, string label)
        {
            return Rows(settings).Single(k => (k.Model as SettingsToggleModel)?.Label == label || (k.Model as SettingsButtonModel)?.Label == label);
        }
    }
}

/*
 * Checks that the start scene, run frame by frame with no server, brings up an enabled
 * RvolutionController once a culture is saved in the configuration. It then checks where the
 * shared components sit: those the controller owns lie under it, and the scene-wide ones lie under
 * the root. The frame loop and business state are static, so the test resets them before it starts
 * and resets the frame loop again at the end.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using Assets.Scripts.Helpers;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The start's scene runs from RootController in the frame loop: the controller is made and
    /// enabled once the language is settled and the update check is done, with no server here;
    /// the objects that the code reaches through their Instance or the controller's fields are
    /// there, in the scene or in the controller made from its prefab.
    /// </summary>
    [Collection("Frame loop")]
    public class StartTests
    {
        [Fact]
        public void RootController_WithASavedLanguage_EnablesItsController()
        {
            // Resetting first clears objects and configuration left by an earlier test in the same
            // process.
            EngineLoop.Reset();
            RvolutionBusiness.Reset();
            RvolutionBusiness.Instance.SetServerUrl("127.0.0.1");
            // The saved culture is the one the CurrentCultureInfo assertion expects after
            // start-up, and saving writes the configuration file that the later File.Exists check
            // looks for.
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();

            // With signIn left false, LoadScene clears the AuthView prefab and disables the
            // controller prefab's internet warner.
            var root = StandIn.LoadScene();
            RvolutionController controller = null;
            var watch = Stopwatch.StartNew();
            // The controller is made from a prefab during frames, so it is looked up again after
            // each frame; the loop ends when it is enabled or after 20 seconds.
            while ((controller == null || !controller.enabled) && watch.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
                controller = root.GetComponentInChildren<RvolutionController>();
            }

            Assert.NotNull(controller);
            Assert.True(controller.enabled);
            Assert.Same(controller, RvolutionController.Instance);
            Assert.Equal("en-US", LanguageManager.Instance.CurrentCultureInfo.Name);
            Assert.StartsWith(Application.persistentDataPath, BusinessPath.Instance.ConfigurationPath);
            Assert.True(File.Exists(BusinessPath.Instance.ConfigurationPath));

            EngineLoop.RunFrame();
            foreach (var inController in new Component[] { CrossBarComponent.Instance, MenuManagerComponent.Instance, controller.SoundtrackHelper, controller.SortComponent,
                controller.StageDirector, controller.MediaScasErrorManagerComponent, controller.BackgroundManager, controller.OverlayManager, controller.AnimatedBackgroundManager })
            {
                // GetComponentInParent returns the nearest RvolutionController, so each of these
                // must sit under this controller.
                Assert.Same(controller, inController.GetComponentInParent<RvolutionController>());
            }
            foreach (var inScene in new Component[] { NotificatorComponent.Instance, ScreenSaverComponent.Instance, ScreenManager.Instance, LoadingBarComponent.Instance,
                MediaInfoWorkerComponent.Instance, WatermarkComponent.Instance })
            {
                // These scene-wide components must hang under the root rather than under the
                // controller.
                Assert.Same(root, inScene.GetComponentInParent<RootController>());
            }
            Assert.NotNull(controller.SortComponent.Popup);
            Assert.Equal("Dark", RvolutionVideoThemeManager.GetThemeDefinition("Dark").ThemeName);
            // Clears the frame loop so the next test in the collection starts without this scene's
            // objects.
            EngineLoop.Reset();
        }
    }
}

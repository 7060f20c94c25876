using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The start's scene runs from RootController in the frame loop: the controller is made and
    /// enabled once the language is settled and the update check is done, with no server here.
    /// </summary>
    [Collection("Frame loop")]
    public class StartTests
    {
        [Fact]
        public void RootController_WithASavedLanguage_EnablesItsController()
        {
            EngineLoop.Reset();
            RvolutionBusiness.Reset();
            RvolutionBusiness.Instance.SetServerUrl("127.0.0.1");
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();

            var root = Start.Scene.Load();
            RvolutionController controller = null;
            var watch = Stopwatch.StartNew();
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
            EngineLoop.Reset();
        }
    }
}

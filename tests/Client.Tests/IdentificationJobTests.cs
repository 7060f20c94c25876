using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using Rvolution.Server;
using UnityEngine;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// The collection's identification jobs (folders, scan, tasks, identification errors,
    /// rescrap, MediaInfo, poster preload), run from their entries on the start's scene, signed
    /// in behind the licence step against the server stand-in: the stand-in's state or the
    /// component shows the result.
    /// </summary>
    [Collection("Frame loop")]
    public class IdentificationJobTests
    {
        private static readonly Guid Movie = new Guid("00000000-0000-4000-8000-000000000101");

        [Fact]
        public void Job62_FirstMenuStep_PreloadsMoviePostersIntoTheSpriteBuffer()
        {
            using var server = SignedIn();
            var poster = Item(server, Movie).Poster;
            var theme = ThemeSettingsComponent.Instance.BuildThemeSettings(RvolutionBusiness.Instance.GetDefaultThemeVariation());
            var size = theme.MenuSettings.Single(k => k.MenuCode == MenuCode.Poster).TextureSizeInPixel;
            // A poster shown once is in the picture cache, which the preload reads.
            StandIn.Run(VelmeLin.GetPicture(poster, PictureTypeEnum.Poster, size.x, size.y));

            StandIn.Run(new InitFirstMenuAuthStep().DoWork(new AuthSequenceContext()));

            Until(() => RvolutionController.Instance.GetSpriteFromBuffer(poster, size.x, size.y) != null);
        }

        /// <summary>
        /// The stand-in, and the start's scene with its controller made, signed in as the steps
        /// before and after the licence leave it: the collection's settings read.
        /// </summary>
        private static StandIn SignedIn()
        {
            var server = StandIn.Start();
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            Start.Scene.Load();
            Until(() => RvolutionController.Instance != null && RvolutionController.Instance.enabled && CrossBarComponent.Instance != null);
            StandIn.Run(VelmeLin.GetSettings(result => RvolutionBusiness.Instance.Settings = result.Settings));
            return server;
        }

        /// <summary>Opens the menu bar on the item in this context and runs the entry with this label.</summary>
        private static void Choose(MenuBarContextsEnum context, object source, string label)
        {
            var holder = new GameObject("selected").AddComponent<MenuBarContextHolder>();
            holder.ContextType = context;
            holder.Source = source;
            var bar = CrossBarComponent.Instance;
            bar.Toogle(holder);
            var item = bar.Context.Panels.SelectMany(k => k.Items).Single(k => k.Label == label);
            Assert.True(item.IsVisible == null || item.IsVisible());
            item.OnClick();
        }

        /// <summary>Runs frames until the condition holds (30 s at most).</summary>
        private static void Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < 30)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        private static Item Item(StandIn server, Guid id)
        {
            lock (server.State)
            {
                return server.State.Items.Single(k => k.Id == id);
            }
        }
    }
}

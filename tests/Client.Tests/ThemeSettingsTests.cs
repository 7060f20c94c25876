/*
 * Checks the theme settings built for Dark_3x7: they take the Dark assets package and hold one
 * menu entry for each menu code found in the Resources/Layout file names. The Movies entry must
 * carry that layout's sizes and margins. A layout file named by no menu code is written first and
 * must be skipped; it is deleted in the finally block.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Scriptable;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The menus' layouts come from Resources/Layout: each file names its menu codes, joined by '-'.
    /// </summary>
    [Collection("Frame loop")]
    public class ThemeSettingsTests
    {
        [Fact]
        public void BuildThemeSettings_GivesEachMenuCodeOfTheLayoutFilesItsSettings()
        {
            EngineLoop.Reset();
            var layoutFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Layout");
            // A file named A-B.json yields the codes A and B; this list is taken before the extra
            // file is written, so that file adds nothing.
            var expectedCodes = Directory.GetFiles(layoutFolder).SelectMany(k => Path.GetFileNameWithoutExtension(k).Split('-')).ToArray();
            // A file named by no menu code, beside the build only: it is skipped and the others load.
            var badFile = Path.Combine(layoutFolder, "NoSuchMenu.json");
            // The Search layout's content, so only the file name is wrong.
            File.WriteAllText(badFile, File.ReadAllText(Path.Combine(layoutFolder, "Search.json")));
            try
            {
                // The theme manager takes its instance in Start; the controller, as in its prefab,
                // wakes disabled so it never starts.
                var dark = ScriptableObject.CreateInstance<ThemeDefinition>();
                dark.ThemeName = "Dark";
                new GameObject("Themes").AddComponent<RvolutionVideoThemeManager>().SetThemes(new[] { dark });
                var holder = new GameObject("RvolutionController");
                holder.SetActive(false);
                var controller = holder.AddComponent<RvolutionController>();
                controller.enabled = false;
                controller.ResourceLibrary = ScriptableObject.CreateInstance<ResourceLibrary>();
                holder.SetActive(true);
                var component = new GameObject("ThemeSettings").AddComponent<ThemeSettingsComponent>();
                // One frame, so that the theme manager's Start has run before the settings are
                // built.
                EngineLoop.RunFrame();

                var settings = component.BuildThemeSettings("Dark_3x7");

                Assert.Equal("Dark", settings.AssetsPackageName);
                // Both sides are sorted, so order does not matter, but each code must appear as
                // often as it does in the file names.
                Assert.Equal(expectedCodes.OrderBy(k => k), settings.MenuSettings.Select(k => k.MenuCode.ToString()).OrderBy(k => k));
                Assert.All(settings.MenuSettings, k => Assert.True(k.ButtonSizeInPixel.x > 0 && k.ButtonSizeInPixel.y > 0));
                var movies = settings.MenuSettings.Single(k => k.MenuCode == MenuCode.Movies);
                Assert.Equal("Scroll", movies.MenuLayoutType);
                Assert.Equal(new Vector2Int(200, 315), movies.ButtonSizeInPixel);
                Assert.Equal(80, movies.LeftMarginInPixel);
                Assert.Equal(new Vector2Int(48, 44), movies.ScrollMenuSettings.ScrollContentGridSizeInCell);
                Assert.Equal("Showcase", settings.MenuSettings.Single(k => k.MenuCode == MenuCode.MainMenu).MenuLayoutType);
            }
            finally
            {
                // Deleted even when an assert fails, so later tests and runs see only the build's
                // layout files.
                File.Delete(badFile);
                EngineLoop.Reset();
            }
        }
    }
}

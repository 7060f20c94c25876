/*
 * Prepares the interface for the first menu. It resets the client task controller, loads theme
 * settings, and then bakes the sprite buffer and preloads posters. Theme loading tries four
 * attempts in order: the configured variation; the same variation suffix under the current theme
 * when the loaded one belongs to another theme; the default variation; and finally the default
 * variation with the theme forced to "Dark". The third and fourth attempts run only if
 * ThemeSettings is still null. The variation finally chosen is saved and unused assets are
 * unloaded. Resume and normal runs do identical work.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class InitFirstMenuAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            yield return InitFirstMenu();
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            yield return InitFirstMenu();
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LoadingThemeSettings");
        }

        private IEnumerator InitFirstMenu()
        {
            ClientTasksController.ResetTaskController();

            // The sprite bake and poster preload run only after theme loading has finished.
            yield return LoadThemeSettings();

            RvolutionController.Instance.BakeCleverSpriteBuffer();

            RvolutionController.Instance.PreloadPostersInCacheAndScan();
        }

        private IEnumerator LoadThemeSettings()
        {
            RvolutionVideoThemeManager.Initialize();

            // The callback assigns whatever it receives, so a null result leaves ThemeSettings
            // null and triggers the fallbacks below.
            yield return RvolutionBusiness.Instance.LoadThemeSettingsResources(RvolutionBusiness.Instance.Configuration.ThemeVariation, (settings) =>
            {
                RvolutionBusiness.Instance.ThemeSettings = settings;
            });

            // If this variation currently loaded doesn't match the theme, you probably downloaded a modified theme
            if (RvolutionBusiness.Instance.ThemeSettings != null && RvolutionBusiness.Instance.ThemeSettings.AssetsPackageName != RvolutionBusiness.Instance.Settings.Theme)
            {
                UnityEngine.Debug.LogError("The current variation isn't the one for the current theme");

                // First retry by loading the equal variation on the theme set
                var themeVariationParts = RvolutionBusiness.Instance.Configuration.ThemeVariation.Split('_');
                // Only the second '_' part is kept. For example, variation "Light_Blue_2" with
                // theme "Dark" becomes "Dark_Blue".
                var themeVariationForCurrentTheme = string.Format("{0}_{1}", RvolutionBusiness.Instance.Settings.Theme, themeVariationParts[1]);

                UnityEngine.Debug.LogError(
                    string.Format("Load {0} for {1} theme, instead.", themeVariationForCurrentTheme, RvolutionBusiness.Instance.Settings.Theme));

                yield return RvolutionBusiness.Instance.LoadThemeSettingsResources(themeVariationForCurrentTheme, (settings) =>
                {
                    RvolutionBusiness.Instance.ThemeSettings = settings;
                });
                // The variation is recorded even if this load returned null; the next check then
                // falls back to the default.
                RvolutionBusiness.Instance.Configuration.ThemeVariation = themeVariationForCurrentTheme;
            }

            // Load default theme as last hope
            if (RvolutionBusiness.Instance.ThemeSettings == null)
            {
                UnityEngine.Debug.LogError("The current variation isn't found");

                // The default variation is supplied by RvolutionBusiness.
                var themeVariationForCurrentTheme = RvolutionBusiness.Instance.GetDefaultThemeVariation();

                UnityEngine.Debug.LogError(
                    string.Format("Load {0} for {1} theme, instead.", themeVariationForCurrentTheme, RvolutionBusiness.Instance.Settings.Theme));

                yield return RvolutionBusiness.Instance.LoadThemeSettingsResources(themeVariationForCurrentTheme, (settings) =>
                {
                    RvolutionBusiness.Instance.ThemeSettings = settings;
                });
                RvolutionBusiness.Instance.Configuration.ThemeVariation = themeVariationForCurrentTheme;
            }

            // Load default theme as heavy fall back
            if (RvolutionBusiness.Instance.ThemeSettings == null)
            {
                UnityEngine.Debug.LogError("Heavy fall back to default theme");

                // This is the only path that changes Settings.Theme.
                RvolutionBusiness.Instance.Settings.Theme = "Dark";
                yield return RvolutionBusiness.Instance.LoadThemeSettingsResources(RvolutionBusiness.Instance.GetDefaultThemeVariation(), (settings) =>
                {
                    RvolutionBusiness.Instance.ThemeSettings = settings;
                });
                // Recorded even when this last load fails, so ThemeSettings may still be null
                // after this method.
                RvolutionBusiness.Instance.Configuration.ThemeVariation = RvolutionBusiness.Instance.GetDefaultThemeVariation();
            }

            // Persists whichever variation the attempts above left in the configuration.
            RvolutionBusiness.Instance.SaveConfiguration();

            RootController.Instance.UnloadUnusedAssets();
        }
    }
}

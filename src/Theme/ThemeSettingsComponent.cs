/*
 * Turns a theme-and-variation string such as "Dark_3x7" into a ThemeSettings object holding one
 * MenuSettings per menu code. The string is first validated against the available themes and their
 * variations; if it is invalid, Dark_3x7 is written into the configuration and used instead. Every
 * JSON layout file under Resources/Layout is then read, and the best layout for the variation and
 * aspect ratio is chosen. Its name/value pairs are converted into typed settings, with built-in
 * defaults for missing entries. A failure in one file, menu code or property is logged and
 * skipped, so the rest still load.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using JsonFx.Json;
using Rvolution.Api.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Theme
{
    public class ThemeSettingsComponent : MonoBehaviour
    {
        public static ThemeSettingsComponent Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public ThemeSettings BuildThemeSettings(string themeAndVariant)
        {
            // After this call the string is either one that ValidateThemeAndVariant accepted or
            // Dark_3x7.
            themeAndVariant = ValidateThemeAndVariant(themeAndVariant);

            var parts = themeAndVariant.Split('_');

            var theme = parts.First();

            string variant = string.Empty;

            bool is235Ratio = false;

            // The ratio marker is a trailing "2-35" part, compared case-insensitively. For
            // "Dark_3x7_2-35" the variant is parts[1], "3x7". For "Dark_3x7" it is the last part,
            // also "3x7".
            is235Ratio = parts.Last().ToLowerInvariant() == "2-35";

            if (is235Ratio)
            {
                variant = parts[1];
            }
            else
            {
                variant = parts.Last();
            }

            ThemeSettings themeSettings = new ThemeSettings();
            themeSettings.AssetsPackageName = theme;
            List<MenuSettings> allMenuSettings = new List<MenuSettings>();

            // Files are processed in the order Resources.LoadAll returns them. When two files name
            // the same menu code, the first one read wins and the later one is logged as a
            // duplicate.
            foreach (var file in Resources.LoadAll<TextAsset>("Layout/"))
            {
                // on charge le layout file spécifique
                var layoutFile = JsonReader.Deserialize<LayoutFile>(file.text);
                // on va essayer de trouver un layout identique pour charger ses paramètres
                // sinon, on prend le Any
                var bestLayout = GetBestLayout(variant, is235Ratio, layoutFile);

                // si on a affaire à un fichier layout correspondant a plusieurs MenuCode séparés par un -
                foreach (var singleMenuCode in file.name.Split('-'))
                {
                    try
                    {
                        // Enum.Parse is case-sensitive here, so a file-name part that is not
                        // exactly a MenuCode name throws. The error is logged and the loop moves
                        // on.
                        var menuCode = (MenuCode)Enum.Parse(typeof(MenuCode), singleMenuCode);

                        var menuSettings = GenerateMenuSettingFromLayoutFile(menuCode, bestLayout);
                        if (allMenuSettings.Any(k => k.MenuCode == menuSettings.MenuCode))
                        {
                            throw new Exception("Un menusettings avec ce menu code existe déjà.");
                        }
                        allMenuSettings.Add(menuSettings);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError($"Une erreur est survenue pour le traitement de {singleMenuCode} (depuis {file.name}) => {ex.Message}");
                    }
                }
            }

            themeSettings.MenuSettings = allMenuSettings.ToArray();

            // Synopsis sizes are fixed and depend on neither the theme nor the layout files.
            themeSettings.MovieSynopsisSettings = new SynopsisSettings()
            {
                BackgroundWidth = 1920,
                BackgroundHeight = 1080,
                PosterWidth = 480,
                PosterHeight = 720
            };

            themeSettings.TVEpisodeSynopsisSettings = new SynopsisSettings()
            {
                BackgroundWidth = 1920,
                BackgroundHeight = 1080,
                PosterWidth = 410,
                PosterHeight = 235
            };

            return themeSettings;
        }

        private string ValidateThemeAndVariant(string themeAndVariantToCheck)
        {
            // GetAvailableThemes holds only the definition named Dark, so any other theme name
            // falls back.
            var availableThemesNames = RvolutionVideoThemeManager.GetAvailableThemes().Select(k => k.ThemeName).ToArray();

            // This is a case-sensitive substring test: "Dark_3x7" contains "Dark" and passes,
            // while "dark_3x7" does not and falls back.
            var currentTheme = availableThemesNames.Where(k => themeAndVariantToCheck.Contains(k)).FirstOrDefault();

            // ici le theme n'est pas valide ou n'est pas trouvé
            if (string.IsNullOrWhiteSpace(currentTheme))
            {
                return FallbackThemeAndVariant();
            }

            // Each variation from the business layer is used as a format string with the theme
            // name as {0}, so a template "{0}_3x7" becomes "Dark_3x7". The input must equal one of
            // these results exactly.
            var allAvailableThemeVariations = RvolutionBusiness.Instance.GetAllThemeVariations().Select(k => String.Format(k, currentTheme)).ToArray();

            // ici on vérifie que la variation est effectivement disponible pour le thème sélectionné
            if (allAvailableThemeVariations.Contains(themeAndVariantToCheck))
            {
                return themeAndVariantToCheck;
            }

            return FallbackThemeAndVariant();
        }

        /// <summary>
        /// Applique sur la borne la variation de thème des thèmes embarqués à la borne
        /// </summary>
        /// <returns>Retourne la valeur du THEME_VARIATION</returns>
        private string FallbackThemeAndVariant()
        {
            // on applique le dark et son 3x7
            RvolutionBusiness.Instance.Settings.Theme = "Dark";
            // The theme manager's Initialize reads Settings.Theme, so updating both values keeps
            // the manager's theme and the layout variation in agreement.
            RvolutionBusiness.Instance.Configuration.ThemeVariation = "Dark_3x7";

            RvolutionBusiness.Instance.SaveConfiguration();

            return "Dark_3x7";
        }

        /// <summary>
        /// With 2:35 requested, the search order is the exact variant in 2:35, then Any in 2:35,
        /// then the first Any of any type. Otherwise it is the exact variant of any non-2:35 type,
        /// then the first Any. For example, a file listing Any 2:35 before another Any can hand a
        /// non-2:35 screen the 2:35 Any. The result is null when no Any exists, and SingleOrDefault
        /// throws on two entries with the same name and type.
        /// </summary>
        private LayoutDefinition GetBestLayout(string variant, bool is235, LayoutFile layoutFile)
        {
            LayoutDefinition bestLayout;
            // si on est en 2:35
            if (is235)
            {
                // et qu'on trouve ce qu'il nous faut directement
                bestLayout = layoutFile.Layout.Where(k => k.Name == variant && k.Type == "2:35").SingleOrDefault();
                // alors qu'on ne l'a pas trouvé en 2:35
                // alors on prend le 2:35 de Any
                if (bestLayout == null)
                {
                    bestLayout = layoutFile.Layout.Where(k => k.Name == "Any" && k.Type == "2:35").SingleOrDefault();
                }
            }
            // ici on est en 4:3/16:9(+formats internes), on trouve la variation
            else
            {
                bestLayout = layoutFile.Layout.Where(k => k.Name == variant && k.Type != "2:35").SingleOrDefault();
            }
            if (bestLayout == null) // sinon on essaie d'utiliser a la volée (si il existe) un Any et son type spécifié dans le json
            {
                bestLayout = layoutFile.Layout.Where(k => k.Name == "Any").FirstOrDefault();
            }
            return bestLayout;
        }

        /// <summary>
        /// Builds the settings in two steps: fixed fields come from the layout type and the
        /// resource library, then a list of properties is read from the layout and parsed one by
        /// one. Scroll layout types add three properties and create ScrollMenuSettings before the
        /// loop, because the scroll content handlers write into it.
        /// </summary>
        private MenuSettings GenerateMenuSettingFromLayoutFile(MenuCode menuCode, LayoutDefinition layout)
        {
            var menuSettings = new MenuSettings()
            {
                MenuCode = menuCode,
            };

            // A null layout throws here; BuildThemeSettings catches the exception and logs that
            // menu code.
            menuSettings.MenuLayoutType = layout.Type;

            menuSettings.ButtonPrefabName = RvolutionController.Instance.ResourceLibrary.GetButtonPrefab(menuCode);

            menuSettings.SelectionBorderPrefab = RvolutionController.Instance.ResourceLibrary.GetSelectorPrefab(menuCode);

            List<MenuSettingsPropertyEnum> propertiesToExtractFromDefinition = new List<MenuSettingsPropertyEnum>()
            {
               MenuSettingsPropertyEnum.ScreenGridCellSubDivision,
               MenuSettingsPropertyEnum.ButtonSizeInCell,
               MenuSettingsPropertyEnum.ButtonSpacingInCell,
               MenuSettingsPropertyEnum.MarginTRBLInCell,
               MenuSettingsPropertyEnum.TextureSizeInPixel,
               MenuSettingsPropertyEnum.ZoomRange,
               MenuSettingsPropertyEnum.SelectionBorderPosition,
               MenuSettingsPropertyEnum.ForceTitleVisible,
               MenuSettingsPropertyEnum.SelectionBorderMarginTRBL,
            };

            switch (menuSettings.MenuLayoutType)
            {
                case "Scroll":
                case "MoviesWithFavouritesScenes":
                    propertiesToExtractFromDefinition.AddRange(new[]
                    {
                        MenuSettingsPropertyEnum.ScrollContentGridPositionInCell,
                        MenuSettingsPropertyEnum.ScrollContentGridSizeInCell,
                        MenuSettingsPropertyEnum.VerticalAlignment,
                    });
                    menuSettings.ScrollMenuSettings = new ScrollMenuSettings();
                    break;
            }

            // Each property has its own try, so a malformed value is logged and leaves only that
            // field at its default while the other properties still parse. The catch calls
            // GetPropertyValueFromLayout again only to show the raw value in the log.
            for (int i = 0; i < propertiesToExtractFromDefinition.Count; i++)
            {
                try
                {
                    var propertyValue = GetPropertyValueFromLayout(layout, propertiesToExtractFromDefinition[i]);

                    switch (propertiesToExtractFromDefinition[i])
                    {
                        case MenuSettingsPropertyEnum.ScreenGridCellSubDivision:
                            menuSettings.ScreenGridCellSubDivision = ExtractVector2IntValues(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ButtonSizeInCell:
                            menuSettings.ButtonSizeInCell = ExtractVector2IntValues(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ScrollContentGridSizeInCell:
                            menuSettings.ScrollMenuSettings.ScrollContentGridSizeInCell = ExtractVector2IntValues(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ScrollContentGridPositionInCell:
                            menuSettings.ScrollMenuSettings.ScrollContentGridPositionInCell = ExtractVector2IntValues(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.TextureSizeInPixel:
                            menuSettings.TextureSizeInPixel = ExtractVector2IntValues(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ButtonSpacingInCell:
                            menuSettings.ButtonSpacingInCell = ExtractVector2Values(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.MarginTRBLInCell:
                            ProcessMarginTRBLSetting(menuSettings, propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ZoomRange:
                            ProcessZoomRangeSetting(menuSettings, propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.SelectionBorderPosition:
                            ProcessSelectionBorderPositionSetting(menuSettings, propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.ForceTitleVisible:
                            // bool.Parse accepts "True" or "False" in any casing; any other value
                            // throws into the catch below.
                            menuSettings.ForceTitleVisible = bool.Parse(propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.SelectionBorderMarginTRBL:
                            ProcessSelectionBorderMarginSetting(menuSettings, propertyValue);
                            break;
                        case MenuSettingsPropertyEnum.VerticalAlignment:
                            ProcessVerticalAlignmentSetting(menuSettings, propertyValue);
                            break;

                    }
                }
                catch
                {
                    UnityEngine.Debug.LogError($"Une erreur est survenue pendant le parsage de la propriété {propertiesToExtractFromDefinition[i]}. MenuCode : {menuCode}, Layout : {layout.Name}. Valeur brute récupérée : {GetPropertyValueFromLayout(layout, propertiesToExtractFromDefinition[i])}");
                }
            }

            return menuSettings;
        }

        /// <summary>
        /// Returns the Data entry whose Name equals the enum's name. A missing entry makes
        /// SingleOrDefault return null and .Value throw, a duplicate entry throws too, and the
        /// catch turns both into the default. A value that is present but malformed is returned
        /// unchanged and fails later in the caller's parser.
        /// </summary>
        private string GetPropertyValueFromLayout(LayoutDefinition layout, MenuSettingsPropertyEnum propertyName)
        {
            try
            {
                return layout.Data.Where(k => k.Name == propertyName.ToString()).SingleOrDefault().Value;
            }
            catch
            {
                return GetDefaultValueForProperty(propertyName);
            }
        }

        /// <summary>
        /// Defaults use the same underscore-separated format as layout values, so they go through
        /// the same parsers; ScreenGridCellSubDivision, for example, defaults to a 48 by 48 grid.
        /// Properties not listed here return null.
        /// </summary>
        private string GetDefaultValueForProperty(MenuSettingsPropertyEnum propertyName)
        {
            switch (propertyName)
            {
                case MenuSettingsPropertyEnum.ScreenGridCellSubDivision:
                    return "48_48";

                case MenuSettingsPropertyEnum.ScrollContentGridPositionInCell:
                    return "0_0";

                case MenuSettingsPropertyEnum.ScrollContentGridSizeInCell:
                    return "48_48";

                case MenuSettingsPropertyEnum.ButtonSizeInCell:
                    return "100_100";

                case MenuSettingsPropertyEnum.MarginTRBLInCell:
                    return "0_0_0_0";

                case MenuSettingsPropertyEnum.ButtonSpacingInCell:
                    return "0_0";

                case MenuSettingsPropertyEnum.TextureSizeInPixel:
                    return "100_100";

                case MenuSettingsPropertyEnum.ZoomRange:
                    return "1_1";

                case MenuSettingsPropertyEnum.SelectionBorderPosition:
                    return "Front";

                case MenuSettingsPropertyEnum.ForceTitleVisible:
                    return "False";

                case MenuSettingsPropertyEnum.SelectionBorderMarginTRBL:
                    return "0_0_0_0";

                case MenuSettingsPropertyEnum.VerticalAlignment:
                    return "Center";

                default:
                    return null;
            }
        }

        /// <summary>
        /// The format is "x_y", so "48_48" gives (48, 48). Parts after the second are ignored, and
        /// a value with fewer than two parts throws IndexOutOfRangeException, which the caller's
        /// catch logs.
        /// </summary>
        private Vector2Int ExtractVector2IntValues(string value)
        {
            return new Vector2Int(Int32.Parse(value.Split('_')[0]), Int32.Parse(value.Split('_')[1]));
        }

        private Vector2 ExtractVector2Values(string value)
        {
            return new Vector2(ParseFloat.Compute(value.Split('_')[0]), ParseFloat.Compute(value.Split('_')[1]));
        }

        /// <summary>
        /// The first part is the zoom when unselected and the second the zoom when selected; the
        /// default "1_1" gives both states the same zoom.
        /// </summary>
        private void ProcessZoomRangeSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.ZoomUnselected = ParseFloat.Compute(value.Split('_')[0]);
            menuSettings.ZoomSelected = ParseFloat.Compute(value.Split('_')[1]);
        }

        private void ProcessSelectionBorderPositionSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.SelectionBorderPosition = value;
        }

        /// <summary>
        /// Parts map in top, right, bottom, left order, so the second part sets Right and the
        /// fourth sets Left. Fewer than four parts throw, and the caller logs the error.
        /// </summary>
        private void ProcessSelectionBorderMarginSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.SelectionBorderMargin = new Thickness()
            {
                Top = ParseFloat.Compute(value.Split('_')[0]),
                Right = ParseFloat.Compute(value.Split('_')[1]),
                Bottom = ParseFloat.Compute(value.Split('_')[2]),
                Left = ParseFloat.Compute(value.Split('_')[3]),
            };
        }

        /// <summary>
        /// Uses the same top, right, bottom, left order, stored in the Vector4 as x, y, z and w.
        /// </summary>
        private void ProcessMarginTRBLSetting(MenuSettings menuSettings, string value)
        {
            var splittedParts = value.Split('_');

            menuSettings.MarginTRBLInCell = new Vector4(ParseFloat.Compute(splittedParts[0]), ParseFloat.Compute(splittedParts[1]), ParseFloat.Compute(splittedParts[2]), ParseFloat.Compute(splittedParts[3]));
        }

        /// <summary>
        /// Only scroll layout types have ScrollMenuSettings, and only they request
        /// VerticalAlignment; the guard makes the value a no-op for any other menu.
        /// </summary>
        private void ProcessVerticalAlignmentSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.ScrollMenuSettings == null)
            {
                return;
            }

            menuSettings.ScrollMenuSettings.VerticalAlignment = value;
        }
    }
}

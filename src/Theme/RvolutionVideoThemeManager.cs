/*
 * Serves theme-specific sprites and prefabs through static methods that all read one registered
 * scene instance. The component registers itself in Start and holds the theme list, set in the
 * Inspector or through SetThemes. Initialize must then pick the current theme from the configured
 * theme name. Every guarded getter reads that current theme. Sprite getters build a Resources path
 * from a fixed folder, the theme's pack name and the requested name. Backgrounds, selector sprites
 * and prefabs come straight from the theme asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rvolution.Api.Common;
using Assets.Scripts.Scriptable;
using Assets.Scripts.Business;
using Assets.Scripts.Theme;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Theme
{
    public class RvolutionVideoThemeManager : MonoBehaviour
    {
        #region Private fields
        /// <summary>
        /// Set by the Start of the last instance to start. Every static member dereferences it
        /// without a check except GetThemesNames, so those calls throw NullReferenceException
        /// before any Start has run.
        /// </summary>
        private static RvolutionVideoThemeManager _instance;

        [SerializeField]
        private ThemeDefinition[] _themes;

        private ThemeDefinition _currentTheme;

        private void Start()
        {
            _instance = this;
        }
        #endregion

        /// <summary>
        /// Replaces the list but not the current theme, so Initialize must run again before getters
        /// reflect the new list.
        /// </summary>
        public void SetThemes(ThemeDefinition[] themes)
        {
            _themes = themes;
        }

        public static ThemeDefinition[] GetAllThemes()
        {
            return _instance._themes;
        }

        /// <summary>
        /// The match is exact and case-sensitive. Returns null when no theme matches, and throws
        /// InvalidOperationException when two themes share the name.
        /// </summary>
        public static ThemeDefinition GetThemeDefinition(string themeName)
        {
            return _instance._themes.Where(k => k.ThemeName == themeName).SingleOrDefault();
        }

        public static string[] GetThemesNames()
        {
            if (_instance == null)
            {
                return null;
            }
            else
            {
                return _instance._themes.Select(k => k.ThemeName).ToArray();
            }
        }

        /// <summary>
        /// Names are compared case-insensitively, so a setting of "DARK" selects a theme named
        /// "Dark". If nothing matches, the theme named dark in any casing is used. If that is
        /// missing too, the current theme stays null and the guarded getters return null.
        /// </summary>
        public static void Initialize()
        {
            _instance._currentTheme = _instance._themes.Where(k => k.ThemeName.ToLowerInvariant() == Assets.Scripts.Business.RvolutionBusiness.Instance.Settings.Theme.ToLowerInvariant()).SingleOrDefault();

            if (_instance._currentTheme == null)
            {
                _instance._currentTheme = _instance._themes.Where(k => k.ThemeName.ToLowerInvariant() == "dark").SingleOrDefault();
            }
        }
        /// <summary>
        /// Loads Sprites/Categories/{pack}/{name} from Resources. Resources.Load returns null when
        /// no sprite exists at that path.
        /// </summary>
        public static Sprite GetCategorySprite(string name)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return Resources.Load<Sprite>("Sprites/Categories/" + _instance._currentTheme.CategoriesIconsPack + "/" + name);
        }

        public static Sprite GetHeaderSprite(string name)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return Resources.Load<Sprite>("Sprites/Headers/" + _instance._currentTheme.HeadersIconsPack + "/" + name);
        }

        public static Sprite GetModuleSprite(string name)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return Resources.Load<Sprite>("Sprites/Modules/" + _instance._currentTheme.ModulesIconsPack + "/" + name);
        }

        /// <summary>
        /// The group is matched case-insensitively against seven folders, and each folder has its
        /// own pack field on the theme. For example, group "HDR" with name "x" loads
        /// Sprites/TechnicalInfo/HDR/{HDR pack}/x. An unknown group returns null.
        /// </summary>
        public static Sprite GetTechnicalInfoSprite(string group, string name)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            switch (group.ToLowerInvariant())
            {
                case "audiochannels":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/AudioChannels/" + _instance._currentTheme.TechnicalInfoAudioChannelsLogosPack + "/" + name);
                case "audiocodec":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/AudioCodec/" + _instance._currentTheme.TechnicalInfoAudioCodecLogosPack + "/" + name);
                case "container":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/Container/" + _instance._currentTheme.TechnicalInfoContainerLogosPack + "/" + name);
                case "framerate":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/Framerate/" + _instance._currentTheme.TechnicalInfoFramerateLogosPack + "/" + name);
                case "hdr":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/HDR/" + _instance._currentTheme.TechnicalInfoHDRLogosPack + "/" + name);
                case "resolution":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/Resolution/" + _instance._currentTheme.TechnicalInfoResolutionLogosPack + "/" + name);
                case "videocodec":
                    return Resources.Load<Sprite>("Sprites/TechnicalInfo/VideoCodec/" + _instance._currentTheme.TechnicalInfoVideoCodecLogosPack + "/" + name);
                default:
                    return null;
            }
        }

        public static Sprite[] GetAllCategoriesSprites()
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return Resources.LoadAll<Sprite>("Sprites/Categories/" + _instance._currentTheme.CategoriesIconsPack);
        }


        /// <summary>
        /// Passes the recursion guard, so a theme without an "Any" background yields null instead
        /// of looping back through GetBackground.
        /// </summary>
        public static Sprite GetDefaultBackground()
        {
            return GetBackground("Any", true);
        }

        /// <summary>
        /// Matches the theme's Backgrounds by exact Name. A code with no entry, such as "Search",
        /// falls back to GetDefaultBackground, which calls back here with "Any" and the guard set.
        /// If "Any" is also missing, that second call returns null. Blank codes go straight to the
        /// default.
        /// </summary>
        public static Sprite GetBackground(string menuCode, bool preventStackOverflow = false)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }

            if (String.IsNullOrWhiteSpace(menuCode))
            {
                return GetDefaultBackground();
            }

            var background = _instance._currentTheme.Backgrounds.Where(k => k.Name == menuCode).SingleOrDefault();

            if (background == null)
            {
                if (preventStackOverflow)
                {
                    return null;
                }
                else
                {
                    return GetDefaultBackground();
                }
            }

            return background.Sprite;
        }


        public static Sprite GetModuleEmptySelectorSprite()
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return _instance._currentTheme.ModuleEmptySelector;
        }

        public static Sprite GetModuleIconBackgroundSprite()
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return _instance._currentTheme.ModuleFullSelector;
        }

        public static GameObject GetMovieSynopsis()
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return _instance._currentTheme.MovieSynopsis;
        }

        /// <summary>
        /// The path is lowercased before matching, so "Component/Themes/Logos/HDR/foo" becomes
        /// "hdr/foo" and reaches GetTechnicalInfoSprite as group "hdr" and name "foo". The sprite
        /// name is passed on in lowercase. Paths under mainmenu, under bonus or under no listed
        /// folder return null.
        /// </summary>
        public static Sprite GetThemedSprite(string path)
        {
            foreach (var themeSource in new[] { "categories", "modules", "mainmenu", "logos", "bonus", "headers" })
                if (path.ToLowerInvariant().StartsWith(String.Format("component/themes/{0}/", themeSource)))
                {
                    path = path.ToLowerInvariant().Replace(String.Format("component/themes/{0}/", themeSource), "");

                    switch (themeSource)
                    {
                        case "headers":
                            return GetHeaderSprite(path);
                        case "categories":
                            return GetCategorySprite(path);
                        case "modules":
                            return GetModuleSprite(path);
                        case "logos":
                            // A logo path needs a group and a name segment. A single segment
                            // throws IndexOutOfRangeException, and any segments after the second
                            // are ignored.
                            return GetTechnicalInfoSprite(path.Split('/')[0], path.Split('/')[1]);
                        default:
                            return null;
                    }
                }
            return null;
        }

        public static GameObject GetActorButton()
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            return _instance._currentTheme.ActorButton;
        }

        /// <summary>
        /// The controller's resource library supplies the prefab name for the menu code, and the
        /// theme's Buttons entry with that exact Name supplies the prefab. The result is null when
        /// no entry matches; duplicate names throw.
        /// </summary>
        public static GameObject GetModelButton(MenuCode menuCode)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            var prefabName = RvolutionController.Instance.ResourceLibrary.GetButtonPrefab(menuCode);
            return _instance._currentTheme.Buttons.Where(k => k.Name == prefabName).SingleOrDefault()?.Prefab;
        }

        /// <summary>
        /// Same lookup as GetModelButton, but against the theme's Selectors and the library's
        /// selector prefab name.
        /// </summary>
        public static GameObject GetSelector(MenuCode menuCode)
        {
            if (_instance._currentTheme == null)
            {
                return null;
            }
            var selectorPrefabName = RvolutionController.Instance.ResourceLibrary.GetSelectorPrefab(menuCode);
            return _instance._currentTheme.Selectors.Where(k => k.Name == selectorPrefabName).SingleOrDefault()?.Prefab;
        }

        /// <summary>
        /// Returns one element: the definition named exactly "Dark", or null if there is none.
        /// ThemeSettingsComponent validates requested themes against this list.
        /// </summary>
        public static ThemeDefinition[] GetAvailableThemes()
        {
            var list = new List<ThemeDefinition>();

            list.Add(GetThemeDefinition("Dark"));

            return list.ToArray();
        }

        /// <summary>
        /// There is no null check here, so Initialize must have found a theme before this method or
        /// GetEmptyLandscapePicture is called.
        /// </summary>
        public static Sprite GetEmptyPortraitPicture()
        {
            return _instance._currentTheme.EmptyPortraitPicture;
        }

        public static Sprite GetEmptyLandscapePicture()
        {
            return _instance._currentTheme.EmptyLandscapePicture;
        }
    }
}

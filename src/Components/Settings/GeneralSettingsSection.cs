/*
 * Builds the rows of the general section of the settings popup and handles what happens when the
 * user picks a value for one of them. GetItems lists title, button, toggle and space models in
 * screen order, reading current values from the shared business Settings and Configuration
 * objects. Each button shows the label that its stored key maps to in a key-to-label dictionary.
 * Each Choose method rebuilds that dictionary, shows its labels through ShowOptionChoicesCoroutine
 * on the controller, maps the picked label back to its key, stores the key and invokes
 * OnRefreshChoiceElement with the label. Theme variation changes also set static flags on
 * SettingsComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings.Models;
using UnityEngine.Events;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Settings
{
    /// <summary>
    /// General settings section in settings popup
    /// </summary>
    public class GeneralSettingsSection : BaseSettingsSection
    {
        #region Constructors

        /// <summary>
        /// GeneralSettingsSection Constructor
        /// </summary>
        /// <param name="onRefreshChoiceElement">On refresh element action</param>
        /// <param name="onRefreshSection">On refresh section action</param>
        public GeneralSettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection)
            : base(onRefreshChoiceElement, onRefreshSection)
        {
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Return items for option list
        /// </summary>
        /// <returns>List items for option list</returns>
        public override IEnumerator GetItems(Action<List<SettingsModel>> onListResult)
        {
            // The list reaches the caller only through this callback, so with a null callback the
            // coroutine ends at once without building anything.
            Action<List<SettingsModel>> listResultAction = onListResult;
            if (listResultAction == null)
            {
                yield break;
            }

            // Toggle rows write their setting directly in their lambda each time they are flipped,
            // while button rows open a choice list. Building the theme row calls
            // GetAvailableThemeVariation, which can itself change the stored variation after a
            // theme change. The update channel key is taken with ToString so that it matches the
            // enum-name keys of GetAvailableUpdateChannels.
            List<SettingsModel> settings = new List<SettingsModel>
            {
                // Interface language choice
                new SettingsTitleModel("SettingsTabInterface.InterfaceLanguage"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Settings.InterfaceLanguage, this.GetAvailableLanguages()),
                    this.ChooseInterfaceLanguage),
                new SettingsSpaceModel(),

                // Theme variation
                new SettingsTitleModel("SettingsPopup.Variation"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Configuration.ThemeVariation, this.GetAvailableThemeVariation()),
                    this.ChooseThemeVariation),
                new SettingsSpaceModel(),

                // Scroll manual sensivity
                new SettingsTitleModel("SettingsTabOptions.ScrollInPosterMenusSensivity"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Settings.ScrollSensivity, this.GetAvailableScrollSensivityChoices()),
                    ChooseScrollManualSensivity),
                new SettingsSpaceModel(),

                // Save menu filters and order
                new SettingsTitleModel("SettingsTabOption.SaveMenusFiltersAndOrder"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters, this.GetAvailableSaveMenusSortAndFiltersChoices()),
                    ChooseSaveMenusSortAndFilters),
                new SettingsSpaceModel(),

                // Animated backgrounds
                new SettingsTitleModel("SettingsTabOptions.AnimatedBackgrounds"),
                new SettingsToggleModel("SettingsTabOptions.AnimatedBackgroundsCaption", RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault, isOn => RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault = isOn),
                new SettingsSpaceModel(),

                // Trailers
                new SettingsTitleModel("SettingsPopup.DemoTrailers"),
                new SettingsToggleModel("SettingsTabOptions.ActivateDemoTrailer", RvolutionBusiness.Instance.Settings.IsDemoTrailerActivated, isOn => RvolutionBusiness.Instance.Settings.IsDemoTrailerActivated = isOn),
                new SettingsSpaceModel(),

                // Soundtrack
                new SettingsTitleModel("SettingsTabOptions.SoundtrackOption"),
                new SettingsToggleModel("SettingsTabOptions.SoundtrackOnPoster", RvolutionBusiness.Instance.Settings.SoundOnPoster, isOn => RvolutionBusiness.Instance.Settings.SoundOnPoster = isOn),
                new SettingsToggleModel("SettingsTabOptions.SoundtrackOnSynopsis", RvolutionBusiness.Instance.Settings.SoundOnSynopsis, isOn => RvolutionBusiness.Instance.Settings.SoundOnSynopsis = isOn),

                // Soundtrack volume
                new SettingsTitleModel("SettingsTabOptions.SoundtrackVolume"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Settings.SoundVolume, this.GetAvailableSoundtrackVolume()),
                    this.ChooseSoundtrackVolume),
                new SettingsSpaceModel(),

                // Update previous episodes
                new SettingsTitleModel("SettingsTabOptions.UpdatePreviousEpisodeSection"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(this.GetUpdatePreviousEpisode(), GetAvailableUpdatePreviousEpisodeChoices()),
                    this.ChooseUpdatePreviousEpisodeMode),
                new SettingsSpaceModel(),

                // Update channel
                new SettingsTitleModel("SettingsTabOptions.UpdateSource"),
                new SettingsButtonModel(
                    this.GetLabelFromKey(RvolutionBusiness.Instance.Configuration.VersionChannel.ToString(), this.GetAvailableUpdateChannels()),
                    this.ChooseUpdateChannel)
            };

            // The whole list is delivered in one call after every model has been built.
            listResultAction(settings);
        }

        #endregion Overrides

        #region Choice of options

        /// <summary>
        /// Show a list of available languages and set the selected language
        /// </summary>
        private void ChooseInterfaceLanguage()
        {
            // The same dictionary instance is captured by the selection lambda, so the label
            // picked is always looked up in the set that was shown.
            var languages = this.GetAvailableLanguages();

            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "SettingsTabInterface.InterfaceLanguage",
                    languages.Values.ToList(),
                    k =>
                    {
                        // Reverse lookup from label to key. The labels come from this dictionary,
                        // so a match exists. If two languages shared a label, the first one
                        // enumerated would win.
                        var languageKey = languages.Where(v => v.Value == k).First().Key;
                        // The interface language is applied first. The separate Language setting
                        // is handled only through the confirmation popup below.
                        this.SelectedLanguageChanged(languageKey);

                        // Settings.Language is compared here, not InterfaceLanguage. The popup
                        // therefore appears only when the picked key differs from the stored scrap
                        // language.
                        if (RvolutionBusiness.Instance.Settings.Language != languageKey)
                        {
                            RvolutionController.Instance.StartCoroutine(this.ShowChangeScrapLanguageConfirmPopup(languageKey));
                        }
                    }));
        }

        /// <summary>
        /// Show confirmation popup for change scrap language
        /// </summary>
        /// <param name="newkey">New language key</param>
        /// <returns>IEnumerator for coroutine</returns>
        private IEnumerator ShowChangeScrapLanguageConfirmPopup(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;

            // Waits until the popup has been instantiated; the component arrives through the
            // callback, not as a return value.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>(
                "ContextualViews/PopupWindows/OutlinedSimpleConfirmBox",
                result =>
                {
                    confirmPop = result;
                });

            // If no popup component was produced, the scrap language stays unchanged and nothing
            // else happens.
            if (confirmPop == null)
            {
                yield break;
            }

            // Only the yes answer writes the new key. No other handler is set here, so any other
            // answer leaves Settings.Language as it was. The handler is attached before Init shows
            // the texts.
            confirmPop.OnYes = new UnityAction(() =>
            {
                RvolutionBusiness.Instance.Settings.Language = newkey;
            });
            confirmPop.Init("SettingsTabOptions.ChangeScrapLanguageTitle", "SettingsTabOptions.ChangeScrapLanguageDisclaimer");
        }

        /// <summary>
        /// Show a list of theme Variation
        /// </summary>
        private void ChooseThemeVariation()
        {
            var themeVariations = this.GetAvailableThemeVariation();

            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "SettingsTabInterface.ThemeVariation",
                    themeVariations.Values.ToList(),
                    k =>
                    {
                        // The variation is stored before the refresh, so the refreshed row
                        // reflects the new choice.
                        this.VariationChanged(themeVariations.Where(v => v.Value == k).First().Key);
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get themes variations from theme name ex: 'Selene_33' or 'Selene_custom_blue'
        /// </summary>
        /// <returns>the list of theme variations</returns>
        private Dictionary<string, string> GetAvailableThemeVariation()
        {
            // Keys are raw variation names and values are their display labels. The reverse
            // lookups in ChooseThemeVariation rely on these labels being distinct.
            var themeVariations = new Dictionary<string, string>();
            try
            {
                var variations = RvolutionBusiness.Instance.GetAvailableThemeVariations();
                foreach (string variation in variations)
                {
                    // Only variations whose name contains the current theme name
                    // (case-insensitive) are kept. A name already added is skipped, so the Add
                    // below cannot fail on a duplicate key.
                    if (variation.ToLowerInvariant().Contains(RvolutionBusiness.Instance.Settings.Theme.ToLowerInvariant()) &&
                        !themeVariations.ContainsKey(variation))
                    {
                        string displayElement;
                        // For a three-part name everything after the first underscore is used, so
                        // "Name_custom_blue" gives the key "Theme.Default_custom_blue". Any other
                        // name uses only its last segment, so "Name_33" gives "Theme.Default_33".
                        if (variation.Split('_').Length == 3)
                        {
                            displayElement = LocalizationComponent.TranslateText($"Theme.Default_{variation.Substring(variation.IndexOf('_') + 1)}");
                        }
                        else
                        {
                            displayElement = LocalizationComponent.TranslateText($"Theme.Default_{variation.Split('_').Last()}");
                        }

                        // A result that still contains "Theme." is treated as having no
                        // translation. Custom variations then get the generic "Theme.Custom"
                        // label, followed by their variation name when an earlier one has that
                        // label, and the others show their raw variation name.
                        if (displayElement.Contains("Theme."))
                        {
                            // The "_custom" check runs on the label text itself. It matches when
                            // the returned text still holds the custom part of the key, as with
                            // "Theme.Default_custom_blue".
                            if (displayElement.Contains("_custom"))
                            {
                                displayElement = LocalizationComponent.TranslateText("Theme.Custom");
                                // The first custom variation gets the plain generic label. Each
                                // later one gets its own name in parentheses, so labels stay
                                // distinct for the label-to-key lookup.
                                if (themeVariations.ContainsValue(displayElement))
                                {
                                    displayElement = $"{displayElement} ({variation})";
                                }
                            }
                            else
                            {
                                displayElement = variation;
                            }
                        }

                        themeVariations.Add(variation, displayElement);
                    }
                }

                // After a theme change, if the stored variation is not among the new theme's
                // variations, the first collected entry is stored instead. Because this check runs
                // every time the list is built, both GetItems and ChooseThemeVariation can trigger
                // it.
                if (SettingsComponent.ThemeChanged && themeVariations.Count > 0 && !themeVariations.ContainsKey(RvolutionBusiness.Instance.Configuration.ThemeVariation))
                {
                    this.VariationChanged(themeVariations.First().Key);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged by message only. Whatever was collected before the
                // failure is still returned, possibly an empty dictionary.
                Debug.LogError(e.Message);
            }

            return themeVariations;
        }

        /// <summary>
        /// Change theme variation
        /// </summary>
        /// <param name="key">The theme variation key</param>
        public void VariationChanged(string key)
        {
            // ThemeChanged is only ever set to true here, never cleared. It is set only when the
            // key really differs from the stored one.
            if (!key.Equals(RvolutionBusiness.Instance.Configuration.ThemeVariation))
            {
                SettingsComponent.ThemeChanged = true;
            }

            // This test reads the old stored variation. Leaving a "2-35" variation for one without
            // "2-35" flags an overscan reset, which is why it must run before the assignment
            // below.
            if (RvolutionBusiness.Instance.Configuration.ThemeVariation.Contains("2-35") && !key.Contains("2-35"))
            {
                SettingsComponent.NeedToResetOverscan = true;
            }

            // The new key is stored last so that both comparisons above see the previous value.
            RvolutionBusiness.Instance.Configuration.ThemeVariation = key;
        }

        /// <summary>
        /// Show a list of available soundtrack volume
        /// </summary>
        public void ChooseSoundtrackVolume()
        {
            // The dictionary is built once and captured by the lambda below.
            var soundtrackVolumes = this.GetAvailableSoundtrackVolume();

            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "SettingsTabOptions.SoundtrackVolume",
                    soundtrackVolumes.Values.ToList(),
                    k =>
                    {
                        // The enum-name key, not the translated label, is what SoundVolume stores.
                        RvolutionBusiness.Instance.Settings.SoundVolume = soundtrackVolumes.Where(v => v.Value == k).First().Key;
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get the available soundtrack volume values
        /// </summary>
        /// <returns>List of soundtrack volume values and labels</returns>
        public Dictionary<string, string> GetAvailableSoundtrackVolume()
        {
            // Keys are enum names, matching what SoundVolume holds. The insertion order, from
            // Minimum to Maximum, is the order the labels are offered in.
            Dictionary<string, string> volumes = new Dictionary<string, string>();
            volumes.Add(SoundtrackVolumeEnum.Minimum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Min"));
            volumes.Add(SoundtrackVolumeEnum.Low.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Low"));
            volumes.Add(SoundtrackVolumeEnum.Medium.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Medium"));
            volumes.Add(SoundtrackVolumeEnum.High.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.High"));
            volumes.Add(SoundtrackVolumeEnum.Maximum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Max"));

            return volumes;
        }

        /// <summary>
        /// Get all available scroll sensivity choices
        /// </summary>
        /// <returns>Dictionnary with key and value</returns>
        private Dictionary<string, string> GetAvailableScrollSensivityChoices()
        {
            Dictionary<string, string> scrollSensivityValues = new Dictionary<string, string>();
            // Entries are added from High to Low, and that is the order offered in the choice
            // list.
            scrollSensivityValues.Add(ScrollSensivityEnum.High.ToString(), LocalizationComponent.TranslateText("ScrollSensivityEnum.High"));
            scrollSensivityValues.Add(ScrollSensivityEnum.Medium.ToString(), LocalizationComponent.TranslateText("ScrollSensivityEnum.Medium"));
            scrollSensivityValues.Add(ScrollSensivityEnum.Low.ToString(), LocalizationComponent.TranslateText("ScrollSensivityEnum.Low"));

            return scrollSensivityValues;
        }

        /// <summary>
        /// Choose scroll manual sensivity in resolution
        /// </summary>
        private void ChooseScrollManualSensivity()
        {
            // The dictionary is built once per click and captured for the label-to-key lookup.
            var availableScrollSensivityValues = this.GetAvailableScrollSensivityChoices();

            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "SettingsTabOptions.ScrollInPosterMenusSensivity",
                    availableScrollSensivityValues.Values.ToList(),
                    k =>
                    {
                        // The stored value is the enum name, which GetItems maps back to its label
                        // through the same dictionary.
                        RvolutionBusiness.Instance.Settings.ScrollSensivity = availableScrollSensivityValues.Where(v => v.Value == k).First().Key;
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get all available save menus sort and filters choices
        /// </summary>
        /// <returns>Dictionnary with key and value</returns>
        private Dictionary<string, string> GetAvailableSaveMenusSortAndFiltersChoices()
        {
            Dictionary<string, string> savingModeValues = new Dictionary<string, string>();
            // Keys are enum names and are compared as strings in ChooseSaveMenusSortAndFilters.
            savingModeValues.Add(SaveMenusSortAndFiltersEnum.Never.ToString(), LocalizationComponent.TranslateText("SaveMenuFiltersAndOrderEnum.Never"));
            savingModeValues.Add(SaveMenusSortAndFiltersEnum.UntilClosingApp.ToString(), LocalizationComponent.TranslateText("SaveMenuFiltersAndOrderEnum.UntilClosingApp"));
            savingModeValues.Add(SaveMenusSortAndFiltersEnum.Always.ToString(), LocalizationComponent.TranslateText("SaveMenuFiltersAndOrderEnum.Always"));

            return savingModeValues;
        }

        /// <summary>
        /// Choose saving mode
        /// </summary>
        private void ChooseSaveMenusSortAndFilters()
        {
            // The dictionary instance is shared with the selection lambda for the reverse lookup.
            var availableSaveMenusSortAndFiltersValues = this.GetAvailableSaveMenusSortAndFiltersChoices();

            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "PopupTitle.SaveMenusFiltersAndOrder",
                    availableSaveMenusSortAndFiltersValues.Values.ToList(),
                    k =>
                    {
                        // The key is stored first, because the two checks below read it back from
                        // Settings.
                        RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters = availableSaveMenusSortAndFiltersValues.Where(v => v.Value == k).First().Key;
                        if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters == SaveMenusSortAndFiltersEnum.Always.ToString())
                        {
                            // Choosing Always starts VelmeLin.ResetMenusSortAndFilters as a
                            // separate coroutine with a null argument. This code does not wait for
                            // it to finish.
                            RvolutionController.Instance.StartCoroutine(VelmeLin.ResetMenusSortAndFilters(null));
                        }

                        // For Never and Always, every entry is replaced with a fresh
                        // MenuSortAndFilters while the menu names stay as keys. Only
                        // UntilClosingApp keeps the in-memory sort and filter state.
                        if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.UntilClosingApp.ToString())
                        {
                            // ToDictionary builds a new dictionary that replaces the old one,
                            // rather than editing the existing entries.
                            FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ToDictionary(kv => kv.Key, kv => new MenuSortAndFilters());
                        }

                        // The row is refreshed after the save mode and the in-memory state have
                        // both been updated.
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get update previous mode name
        /// </summary>
        /// <returns>The update previous episode name</returns>
        public string GetUpdatePreviousEpisode()
        {
            // The raw stored value may be null or empty when no mode has been saved yet.
            string value = RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes;
            if (string.IsNullOrEmpty(value))
            {
                // A null or empty value reads as Ask, so GetItems always has a key that exists in
                // the choices dictionary.
                return UpdatePreviousEpisodeEnum.Ask.ToString();
            }

            return value;
        }

        /// <summary>
        /// Choose how to update previous episode
        /// </summary>
        public void ChooseUpdatePreviousEpisodeMode()
        {
            // The choices come from a static method, so this list does not depend on instance
            // state.
            var updatePreviousModes = GetAvailableUpdatePreviousEpisodeChoices();
            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "SettingsTabOptions.UpdatePreviousEpisode",
                    updatePreviousModes.Values.ToList(),
                    k =>
                    {
                        // Storing the key makes an explicit choice replace the Ask fallback that
                        // GetUpdatePreviousEpisode gives for an empty value.
                        RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes = updatePreviousModes.Where(v => v.Value == k).First().Key;
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get all available update previous episode choices
        /// </summary>
        /// <returns>Dictionnary with key and value</returns>
        public static Dictionary<string, string> GetAvailableUpdatePreviousEpisodeChoices()
        {
            Dictionary<string, string> popupTypes = new Dictionary<string, string>();
            // Keys are enum names, in the order Ask, Always, Never.
            popupTypes.Add(UpdatePreviousEpisodeEnum.Ask.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Ask"));
            popupTypes.Add(UpdatePreviousEpisodeEnum.Always.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Always"));
            popupTypes.Add(UpdatePreviousEpisodeEnum.Never.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Never"));

            return popupTypes;
        }

        /// <summary>
        /// Show a list of update channel available
        /// </summary>
        public void ChooseUpdateChannel()
        {
            var channelsAvailable = this.GetAvailableUpdateChannels();
            RvolutionController.Instance.StartCoroutine(
                this.ShowOptionChoicesCoroutine(
                    "Update.UpdateChannel",
                    channelsAvailable.Values.ToList(),
                    k =>
                    {
                        // The picked label is turned back into an enum name before the channel is
                        // changed.
                        this.UpdateChannelChanged(channelsAvailable.Where(v => v.Value == k).First().Key);
                        this.OnRefreshChoiceElement.Invoke(k);
                    }));
        }

        /// <summary>
        /// Get all available update channel for current user
        /// </summary>
        /// <returns>Dictionnary with key and value</returns>
        public Dictionary<string, string> GetAvailableUpdateChannels()
        {
            Dictionary<string, string> channelsAvailable = new Dictionary<string, string>();
            // Keys are enum names, and the label keys are built from them: Stable gives
            // "Update.StableChannel".
            channelsAvailable.Add(VersionChannel.Stable.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Stable}Channel"));
            channelsAvailable.Add(VersionChannel.Beta.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Beta}Channel"));
            // The Alpha entry is offered only when the current user is an alpha tester. Stable and
            // Beta are always offered.
            if (RvolutionBusiness.Instance.IsCurrentUserAlphaTester)
            {
                channelsAvailable.Add(VersionChannel.Alpha.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Alpha}Channel"));
            }

            return channelsAvailable;
        }

        /// <summary>
        /// Change update channel
        /// </summary>
        /// <param name="key">The update channel key</param>
        public void UpdateChannelChanged(string key)
        {
            try
            {
                // Enum.Parse throws on a name that is not a VersionChannel member. That exception
                // is caught below and logged, and the channel is left unchanged. Keys from
                // GetAvailableUpdateChannels come from ToString, so they parse.
                VersionChannel channel = (VersionChannel)Enum.Parse(typeof(VersionChannel), key);
                UpdateHelper.Instance.SetVersionChannel(channel);
            }
            catch (Exception e)
            {
                // The full exception is logged, not just its message as in
                // GetAvailableThemeVariation.
                Debug.LogError(e);
            }
        }
        #endregion
    }
}

/*
 * Builds the ordered list of UI elements that describes the options screen, as data rather than as
 * widgets. GetOptionViewContent passes one list to a series of section builders, and each builder
 * appends a header followed by its toggles, dropdowns or buttons. Current values are read from
 * NeoOptionsView and RvolutionBusiness.Instance once, while the list is built. Each change goes
 * back to NeoOptionsView through a lambda or method group that runs only when the consumer fires
 * it. Some entries get their visibility as a delegate, so whether they show is decided when the
 * consumer evaluates it, not here.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.Elements;

namespace Assets.Scripts.Business.Settings
{
    /// <summary>
    /// This class contains data for settings
    /// </summary>
    public static class OptionViewContent
    {
        /// <summary>
        /// Returns a new list on every call, so the values read during building match the settings
        /// at that moment. The order of the section calls below is the order of entries in the
        /// list, running from the interface section to the advanced tasks.
        /// </summary>
        public static List<UiElement> GetOptionViewContent()
        {
            var uiElements = new List<UiElement>();

            AddInterfaceSettings(uiElements);
            AddParentalControlSettings(uiElements);
            AddVideoSettings(uiElements);
            AddSoundtrackSettings(uiElements);
            AddIdentificationSettings(uiElements);
            AddFileOptionSettings(uiElements);
            AddUpdateSettings(uiElements);
            AddCacheSettings(uiElements);
            AddAdvancedTasksSettings(uiElements);

            return uiElements;
        }

        /// <summary>
        /// Appends two headers with five controls between them. Under the language header go a
        /// dropdown and a translate button; under the theme header go a theme button, a layout
        /// dropdown and a variation dropdown.
        /// </summary>
        private static void AddInterfaceSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabInterface.InterfaceLanguage" });
            // This is the only element in the list that gets an ID;
            // IdUiElement.Language.ToString() gives the text Language. Its initial key is the
            // saved InterfaceLanguage, and a new pick goes to SelectedLanguageChanged.
            uiElements.Add(
                new DropdownUiElement
                {
                    ID = IdUiElement.Language.ToString(),
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableLanguages(),
                    DefaultSelectedKey = RvolutionBusiness.Instance.Settings.InterfaceLanguage,
					PopupTitle = "SettingsTabInterface.InterfaceLanguage",
					OnValueChangedAction = key => NeoOptionsView.SelectedLanguageChanged(key),
				});
			uiElements.Add(
				new UiElement
				{
					Type = UiElementTypes.Button,
					Caption = "SettingsTabOptions.ShowTranslate",
					OnClickAction = () => NeoOptionsView.ShowTranslateChoices(),
			});
			uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabInterface.Theme" });
            // Its Type is Button, so it carries a caption and a click action instead of choices.
            // The caption is the theme name read now, so it shows a newly chosen theme only after
            // the list is rebuilt.
            uiElements.Add(
                new DropdownUiElement
                {
                    Type = UiElementTypes.Button, 
                    Caption = RvolutionBusiness.Instance.Settings.Theme,
                    OnClickAction = NeoOptionsView.ShowThemeSelector,
                });
            // The layout and variation dropdowns have no header of their own and sit under the
            // theme header. The layout key comes from NeoOptionsView.LayoutType, while the
            // variation key comes from the configuration rather than the settings.
            uiElements.Add(
                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown, 
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableLayoutType(),
                    DefaultSelectedKey = NeoOptionsView.LayoutType,
					PopupTitle = "SettingsTabInterface.LayoutType",
					OnValueChangedAction = key => NeoOptionsView.LayoutTypeChanged(key),
                });
            uiElements.Add(
                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown, 
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableVariations(),
                    DefaultSelectedKey = RvolutionBusiness.Instance.Configuration.ThemeVariation,
					PopupTitle = "SettingsTabInterface.ThemeVariation",
                    OnValueChangedAction = key => NeoOptionsView.VariationChanged(key),
                });
        }

        /// <summary>
        /// Holds one header and one button whose click goes straight to
        /// NeoOptionsView.OnClearCache; nothing is read while the list is built.
        /// </summary>
        private static void AddCacheSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.Cache" });
            uiElements.Add(
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.ClearCache",
                    OnClickAction = NeoOptionsView.OnClearCache,
                });
        }

        /// <summary>
        /// Appends three toggles under one header. Each is seeded from a NeoOptionsView getter and
        /// writes the toggle's new value back through the matching setter.
        /// </summary>
        private static void AddIdentificationSettings(List<UiElement> uiElements)
        {
            // Identification system settings
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.IdentificationOptions" });
            uiElements.Add(
				new ToggleUiElement
				{
					Type = UiElementTypes.Toggle,
					Value = NeoOptionsView.GetScrapOnStartValue(),
					Caption = "SettingsTabFolders.ScrapOnStarWindows",
					OnValueChanged = value => NeoOptionsView.SetScrapOnStartValue(value),
				});
            uiElements.Add(
                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetAutoGroupSagaElementsValue(),
                    Caption = "SettingsTabOptions.AutoGroupSagaElements",
                    OnValueChanged = value => NeoOptionsView.SetAutoGroupSagaElementsValue(value),
                });
            uiElements.Add(
                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetAutoTagAllowedForChildrenInGroupsValue(),
                    Caption = "SettingsTabOptions.AutoTagAllowedForChildrenInGroups",
                    OnValueChanged = value => NeoOptionsView.SetAutoTagAllowedForChildrenInGroupsValue(value),
                });
        }

        /// <summary>
        /// Holds a single dropdown under its own header; its choices and its initial key both come
        /// from NeoOptionsView, and a change goes to UpdatePreviousEpisodeChanged.
        /// </summary>
        private static void AddFileOptionSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.UpdatePreviousEpisodeSection" });
            uiElements.Add(
                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableUpdatePreviousEpisodeChoices(),
                    DefaultSelectedKey = NeoOptionsView.GetUpdatePreviousEpisode(),
                    PopupTitle = "SettingsTabOptions.UpdatePreviousEpisode",
                    OnValueChangedAction = key => NeoOptionsView.UpdatePreviousEpisodeChanged(key),
                });
        }

        private static void AddUpdateSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.UpdateSource" });
            // DefaultSelectedKey is the configuration's VersionChannel turned into text, because
            // the dropdown holds string keys. A new choice is passed to UpdateChannelChanged.
            uiElements.Add(
                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableUpdateChannels(),
                    DefaultSelectedKey = RvolutionBusiness.Instance.Configuration.VersionChannel.ToString(),
                    PopupTitle = "Update.UpdateChannel",
                    OnValueChangedAction = key => NeoOptionsView.UpdateChannelChanged(key),
                });
        }

        /// <summary>
        /// Appends two toggles and a dropdown for episode playback under one header. It then adds a
        /// second header and a toggle for animated backgrounds, and both of those get their
        /// visibility from IsPlayerAnimatedBackgroundsAvailable.
        /// </summary>
        private static void AddVideoSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.VideoOption" });
            uiElements.Add(
				new ToggleUiElement
				{
					Type = UiElementTypes.Toggle,
					Value = NeoOptionsView.GetAutoSeenState(),
					Caption = "SettingsTabOptions.AutoSeenState",
					OnValueChanged = value => NeoOptionsView.AutoSeenState(value),
				});

            uiElements.Add(
				new ToggleUiElement
				{
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetNextEpisodeFeatureActiveStatus(),
                    Caption = "SettingsTabOptions.NextEpisodeActive",
                    OnValueChanged = value => NeoOptionsView.SetNextEpisodeFeatureActiveStatus(value),
                });

            // This is the only element in the list with IsLabelBeforeButtonEnabled set.
            // GetTimeBetweenEpisodes is turned into text because DefaultSelectedKey holds a string
            // key, and the chosen key is handed to SetTimeBetweenEpisodes unchanged.
            uiElements.Add(
				new DropdownUiElement
				{
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetTimeBetweenEpisodesVariations(),
                    DefaultSelectedKey = NeoOptionsView.GetTimeBetweenEpisodes().ToString(),
                    PopupTitle = "SettingsTabOptions.NextEpisodeTime",
                    OnValueChangedAction = key=> NeoOptionsView.SetTimeBetweenEpisodes(key),
                    IsLabelBeforeButtonEnabled = true,
                });

            // Animated Background activation
            uiElements.Add(
                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.AnimatedBackgrounds",
                    IsVisible = IsPlayerAnimatedBackgroundsAvailable
                });

            // It shares the header's visibility delegate, so the pair is shown or hidden together.
            // The check runs when the consumer evaluates IsVisible, not while this list is built.
            uiElements.Add(
                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetIsAnimatedBackgroundEnabledByDefault(),
                    Caption = "SettingsTabOptions.AnimatedBackgroundsCaption",
                    OnValueChanged = value => NeoOptionsView.SetIsAnimatedBackgroundEnabledByDefault(value),
                    IsVisible = IsPlayerAnimatedBackgroundsAvailable
                });
        }

        /// <summary>
        /// Appends toggles for starting the soundtrack on the poster and on the synopsis, then a
        /// volume dropdown. The dropdown's initial key is read directly from Settings.SoundVolume
        /// rather than through a NeoOptionsView getter.
        /// </summary>
        private static void AddSoundtrackSettings(List<UiElement> uiElements)
        {
            // Soundtrack settings
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.SoundtrackOption" });
            uiElements.Add(
                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetLaunchSoundtrackOnPosterStatus(),
                    Caption = "SettingsTabOptions.SoundtrackOnPoster",
                    OnValueChanged = value => NeoOptionsView.SetLaunchSoundtrackOnPosterStatus(value),
                });

            uiElements.Add(
                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetLaunchSoundtrackOnSynopsisStatus(),
                    Caption = "SettingsTabOptions.SoundtrackOnSynopsis",
                    OnValueChanged = value => NeoOptionsView.SetLaunchSoundtrackOnSynopsisStatus(value),
                });

            uiElements.Add(new DropdownUiElement
            {
                Type = UiElementTypes.Dropdown,
                DropdownValuesDictionary = NeoOptionsView.GetPossibleSoundtrackVolume(),
                DefaultSelectedKey = RvolutionBusiness.Instance.Settings.SoundVolume,
                PopupTitle = "SettingsTabOptions.SoundtrackVolume",
                OnValueChangedAction = key => NeoOptionsView.SetSoundtrackVolume(key),
            });
        }

        /// <summary>
        /// A single toggle under the parental control header, seeded from GetParentalControlValue
        /// and written back through SetParentalControlValue.
        /// </summary>
        private static void AddParentalControlSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabInterface.ParentalControl" });
            uiElements.Add(
				new ToggleUiElement
				{
					Type = UiElementTypes.Toggle,
					Value = NeoOptionsView.GetParentalControlValue(),
					Caption = "SettingsTabOptions.ActiveParentalControl",
					OnValueChanged = value => NeoOptionsView.SetParentalControlValue(value),
				});
        }

        /// <summary>
        /// Appends three buttons under one header. The middle button reuses the header's caption
        /// key and is the only one here whose IsVisible is set, using
        /// NeoOptionsView.AdvancedTaskAvailable.
        /// </summary>
        private static void AddAdvancedTasksSettings(List<UiElement> uiElements)
        {
            uiElements.Add(new UiElement { Type = UiElementTypes.Header, Caption = "SettingsTabOptions.AdvancedTasks" });
            uiElements.Add(
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.ArticleFilterButton",
                    OnClickAction = NeoOptionsView.EditExcludedArticleInMovieTitle
                });
            uiElements.Add(
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.AdvancedTasks",
                    IsVisible = NeoOptionsView.AdvancedTaskAvailable,
                    OnClickAction = NeoOptionsView.ShowAdvancedTasks
                });

            uiElements.Add(
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.CollectionCsv",
                    OnClickAction = NeoOptionsView.SendCollectionCsv
                });
        }

        private static bool IsPlayerBlurayMenuAvailable()
        {
            return false;
        }

        /// <summary>
        /// Reads through RvolutionController.Instance on every call, so the controller and its
        /// background manager must exist when visibility is checked.
        /// </summary>
        private static bool IsPlayerAnimatedBackgroundsAvailable()
        {
            return RvolutionController.Instance.AnimatedBackgroundManager.IsAnimatedBackgroundsAvailable();
        }

        private static bool IsPlayerDemoTrailerAvailable()
        {
            return true;
        }

        /// <summary>
        /// Language is the only member, and the language dropdown is the only element in this list
        /// that takes an ID from it.
        /// </summary>
        public enum IdUiElement
        {
            Language,
        }
    }
}

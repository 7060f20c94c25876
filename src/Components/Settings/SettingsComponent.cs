/*
 * Drives the settings screen. Start wires the scroll list and its exit triggers, hooks cancel to
 * Escape, builds the four sections with this component's two refresh callbacks, and shows the
 * general tab. Each SwitchTo method starts a coroutine that collects a section's models through
 * GetItems and then hands them to SwitchTab. SwitchTab clears the list, highlights one tab button,
 * sets and translates the title, and adds the models. Sections call back into RefreshChoiceElement
 * or OnRefreshSection, and the latter rebuilds whichever tab _selectedTab records. Escape saves,
 * adjusts overscan after a theme change, and destroys the screen.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Assets.Scripts.Components.Settings
{
    public class SettingsComponent : MonoBehaviour
    {
        [SerializeField]
        private OutlinedTabLogoComponent _generalSettingsButton;

        [SerializeField]
        private OutlinedTabLogoComponent _userSettingsButton;

        [SerializeField]
        private OutlinedTabLogoComponent _identificationSettingsButton;

        [SerializeField]
        private OutlinedTabLogoComponent _advancedSettingsButton;

        [SerializeField]
        private ScrollListSettings _scrollListSettings;

        [SerializeField]
        private Text _sectionTitleText;

        [Tooltip("Prefab d'une option")]
        [SerializeField]
        private SettingsEntryComponent _settingsEntryPrefab;

        [SerializeField]
        private TriggerSelectableComponent ExitTriggerUp, ExitTriggerDown;

        [SerializeField]
        private LanguageSelectAsset _subtitlesLanguageAsset;

        private ViewComponent _view;
        private bool _settingSaved;
        /// <summary>
        /// Public and static, so it is reachable without an instance. Start clears it each time the
        /// screen opens, and SaveSettings reads it.
        /// </summary>
        public static bool ThemeChanged = false;
        /// <summary>
        /// Unlike ThemeChanged, Start does not reset it. It is only read when ThemeChanged is set
        /// and the theme variation lacks "2-35".
        /// </summary>
        public static bool NeedToResetOverscan = false;

        private GeneralSettingsSection _generalSettingsSection;
        private UserSettingsSection _userSettingsSection;
        private IdentificationSettingsSection _identificationSettingsSection;
        private AdvancedSettingsSection _advancedSettingsSection;

        /// <summary>
        /// Set by SwitchTab to the tab last shown. OnRefreshSection and OnRevokeToken read it.
        /// </summary>
        private SettingsTab _selectedTab;

        private IEnumerator Start()
        {
            _view = GetComponent<ViewComponent>();
            _view.OnCancel.AddListener(Escape);
            ThemeChanged = false;
            _scrollListSettings.Init(_settingsEntryPrefab.gameObject, this);
            // Selecting the upper exit trigger moves into the list's first element, and navigating
            // up out of the list leads back to that trigger. The lower trigger does the same with
            // the last element.
            ExitTriggerUp.OnSelected += _scrollListSettings.SelectFirstElement;
            _scrollListSettings.ChangeEntranceTriggerNavigation(NavDirection.UP, ExitTriggerUp.Selectable);
            ExitTriggerDown.OnSelected += _scrollListSettings.SelectLastElement;
            _scrollListSettings.ChangeEntranceTriggerNavigation(NavDirection.DOWN, ExitTriggerDown.Selectable);
            _generalSettingsSection        = new GeneralSettingsSection       (RefreshChoiceElement, OnRefreshSection);
            _userSettingsSection           = new UserSettingsSection          (RefreshChoiceElement, OnRefreshSection);
            _identificationSettingsSection = new IdentificationSettingsSection(RefreshChoiceElement, OnRefreshSection);
            _advancedSettingsSection       = new AdvancedSettingsSection      (RefreshChoiceElement, OnRefreshSection);

            // The advanced section gets its subtitle language asset before any tab is built.
            _advancedSettingsSection.LanguageSelectAsset = _subtitlesLanguageAsset;

            // Called only after all four sections exist, since the switch coroutine calls into
            // _generalSettingsSection.
            SwitchToGeneralSettings();
            yield break;
        }

        /// <summary>
        /// The selected row's model must be a SettingsButtonModel, or the cast throws. Refresh
        /// redraws the row with the new label.
        /// </summary>
        public void RefreshChoiceElement(string chosenValue)
        {
            ((SettingsButtonModel)_scrollListSettings.SelectedItem.Model).Label = chosenValue;
            _scrollListSettings.SelectedItem.Refresh();
        }

        /// <summary>
        /// Rebuilds the current tab from freshly created models, so values changed elsewhere show
        /// up.
        /// </summary>
        public void OnRefreshSection()
        {
            switch (_selectedTab)
            {
                case SettingsTab.General:
                    SwitchToGeneralSettings();
                    break;

                case SettingsTab.User:
                    SwitchToUserSettings();
                    break;

                case SettingsTab.Identification:
                    SwitchToIdentificationSettings();
                    break;

                case SettingsTab.Advanced:
                    SwitchToAdvancedSettings();
                    break;
            }
        }

        public void Escape()
        {

            SaveSettings();
        }

        private void SwitchTab(SettingsTab tabType, System.Collections.Generic.List<SettingsModel> tabSettingsModelList)
        {
            _selectedTab = tabType;
            // The list is emptied before the new models are added, so rows from the previous tab
            // never remain.
            _scrollListSettings.Clear(true);
            // All four buttons are unhighlighted first, so only the button matched in the switch
            // below ends up highlighted.
            _generalSettingsButton.ChangeBackgroundStatus(false);
            _userSettingsButton.ChangeBackgroundStatus(false);
            _identificationSettingsButton.ChangeBackgroundStatus(false);
            _advancedSettingsButton.ChangeBackgroundStatus(false);
            switch (tabType)
            {
                case SettingsTab.General:
                    _sectionTitleText.text = "SettingsPopup.GeneralSettingsTitle";
                    _generalSettingsButton.ChangeBackgroundStatus(true);
                    break;
                case SettingsTab.User:
                    _sectionTitleText.text = "SettingsPopup.UserSettingsTitle";
                    _userSettingsButton.ChangeBackgroundStatus(true);
                    break;
                case SettingsTab.Identification:
                    _sectionTitleText.text = "SettingsPopup.IdentificationSettingsTitle";
                    _identificationSettingsButton.ChangeBackgroundStatus(true);
                    break;
                case SettingsTab.Advanced:
                    _sectionTitleText.text = "SettingsPopup.AdvancedSettingsTitle";
                    _advancedSettingsButton.ChangeBackgroundStatus(true);
                    break;
            }
            // The title is set to a localization key, and Translate replaces it with the localized
            // text.
            _sectionTitleText.GetComponent<LocalizationComponent>().Translate();
            _scrollListSettings.Add(tabSettingsModelList.ToArray());
        }

        public void SwitchToGeneralSettings()
        {
            StartCoroutine(SwitchToSpecificSettingsSectionCoroutine(SettingsTab.General, _generalSettingsSection));
        }

        public void SwitchToUserSettings()
        {
            StartCoroutine(SwitchToSpecificSettingsSectionCoroutine(SettingsTab.User, _userSettingsSection));
        }

        public void SwitchToIdentificationSettings()
        {
            StartCoroutine(SwitchToSpecificSettingsSectionCoroutine(SettingsTab.Identification, _identificationSettingsSection));
        }

        public void SwitchToAdvancedSettings()
        {
            StartCoroutine(SwitchToSpecificSettingsSectionCoroutine(SettingsTab.Advanced, _advancedSettingsSection));
        }

        private IEnumerator SwitchToSpecificSettingsSectionCoroutine(SettingsTab identifier, BaseSettingsSection baseSettingsSection)
        {
            System.Collections.Generic.List<SettingsModel> listItems = new System.Collections.Generic.List<SettingsModel>();
            // The list comes back through a callback; it stays empty if the section yields nothing.
            yield return baseSettingsSection.GetItems(k => listItems = k);

            // SwitchTab runs only after GetItems has finished. When switches overlap, the one
            // whose items arrive last decides what is shown.
            SwitchTab(identifier, listItems);
        }

        public void OnRevokeToken(SettingsButtonModel tokenModel)
        {
            // The token row exists only in the user tab's list, so a removal is ignored while
            // another tab is shown.
            if (_selectedTab != SettingsTab.User)
                return;

            _scrollListSettings.Remove(tokenModel);
        }

        public void SaveSettings()
        {
            // The business configuration is saved before the controller settings, which receive
            // the theme flag.
            RvolutionBusiness.Instance.SaveConfiguration();
            RvolutionController.Instance.SaveSettings(ThemeChanged);
            if (ThemeChanged)
            {
                // A theme variation whose name contains "2-35" gets a 2.35 overscan ratio. Any
                // other variation only resets the ratio when NeedToResetOverscan is set.
                if (RvolutionBusiness.Instance.Configuration.ThemeVariation.Contains("2-35"))
                {
                    RvolutionController.Instance.ApplyOverscanRatio(2.35f);
                }
                else if (NeedToResetOverscan)
                {
                    RvolutionController.Instance.ResetOverscanRatio();
                }
            }
            // Destroying the object closes the screen, so Escape both saves and exits.
            Destroy(gameObject);
        }
    }
}

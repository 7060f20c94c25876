/*
 * Edits three scraping settings on mobile: the scraping language, a list of excluded words and the
 * exclude-at-first-find toggle. Init copies the current values from
 * RvolutionBusiness.Instance.Settings into the controls, and Save writes them back, so edits stay
 * local until Save is called. Excluded words are edited in a popup, and its input text is copied
 * into ExcludedText when that popup is destroyed. Changing the language selection can open a
 * confirmation popup that reselects the language and retranslates the interface. InitNavigation
 * links the save button with the first and last controls so controller navigation wraps around.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class IdentificationViewMobileComponent : SettingsAutoUiView
    {
        public Popup ScrapLanguage;
        /// <summary>
        /// Working copy of the excluded words, filled by Init and by the edit popup; it reaches the
        /// settings only through Save.
        /// </summary>
        public string ExcludedText;
        public Toggle ExcludeAFT;
        public Button ExcludedWordsButton;
        public GameObject ExcludedTextEditPrefab;

        private SettingsComponent _parent;

        public Button SaveButton;

        private void Start()
        {
        }

        public override void Init(SettingsComponent parent)
        {
            _parent = parent;
            InitPopupsValues();
            ExcludedText = RvolutionBusiness.Instance.Settings.ExcludedWords;
            ExcludeAFT.isOn = RvolutionBusiness.Instance.Settings.IsExcludeAtFirstFind;
        }

        private void InitPopupsValues()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (CultureInfo curCulture in LanguageDictionary.GetLanguages())
            {
                // The key is the culture name (for example "fr-FR") and the value its native name;
                // Dictionary.Add throws if two cultures share a Name.
                values.Add(curCulture.Name, curCulture.NativeName);
            }
            ScrapLanguage.Fill(values, "SettingsTabInterface.Language");
            ScrapLanguage.SetSelectedKey(RvolutionBusiness.Instance.Settings.Language, true);
            // Clearing before subscribing keeps repeated Init calls from attaching the handler
            // more than once.
            ScrapLanguage.ClearSelectedValueChangedEvent();
            ScrapLanguage.SelectedValueChanged += (newkey) => ScrapLanguageChange(newkey);
        }

        public override void Save()
        {
            RvolutionBusiness.Instance.Settings.Language = ScrapLanguage.SelectedKey;
            RvolutionBusiness.Instance.Settings.ExcludedWords = ExcludedText;
            RvolutionBusiness.Instance.Settings.IsExcludeAtFirstFind = ExcludeAFT.isOn;
        }

        public override void InitNavigation()
        {
            if (SaveButton != null)
            {
                // Up from the save button wraps to the last control (the toggle) and down wraps to
                // the first (the language popup); left and right keep their current targets.
                SaveButton.navigation = new Navigation{
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = GetLastElement(),
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight,
                };

                var equation = ScrapLanguage.GetComponent<Selectable>();
                // Up from the language popup goes to the save button only while it is active;
                // otherwise it has no up target.
                equation.navigation = new Navigation{
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = SaveButton.IsActive() ? SaveButton : null,
                    selectOnDown = equation.navigation.selectOnDown,
                    selectOnLeft = equation.navigation.selectOnLeft,
                    selectOnRight = equation.navigation.selectOnRight,
                };
            }
        }

        public override Selectable GetFirstElement()
        {
            return ScrapLanguage.GetComponent<Button>();
        }

        public override Selectable GetLastElement()
        {
            return ExcludeAFT;
        }

        public void EditExcludedText()
        {
            StartCoroutine(ShowEditExcludedTextCoroutine());
        }

        private IEnumerator ShowEditExcludedTextCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            // The popup is created asynchronously and handed back through the callback; a null
            // result ends the coroutine with nothing shown.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", result => popup = result);
            if (popup == null)
                yield break;
            popup.title.text = "SettingsTabScrapers.ExcludedWords";
            var edit = GUIHelper.Instanciate(ExcludedTextEditPrefab, popup.Content).GetComponentInChildren<InputField>();
            // The first Button among the popup's children closes it, and closing raises onDestroy,
            // which is the only path that copies the edited text back.
            popup.GetComponentInChildren<Button>().onClick.AddListener(popup.Destroy);
            popup.onDestroy.AddListener(() => setExcludeText(edit.text));
            // The validator is installed before the text is set, so typed newlines are rejected
            // from then on.
            edit.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            edit.text = ExcludedText;

        }

        public void setExcludeText(string value)
        {
            // Only trailing newlines are removed, so "the\na\n\n" becomes "the\na".
            ExcludedText = value.TrimEnd('\n');
        }

        private void ScrapLanguageChange(string newkey)
        {
            var Components = GetLanguageComponent();
            // Nothing happens when no language component is found or its selection already matches
            // this popup's key.
            if (Components == null || Components.popup.SelectedKey == ScrapLanguage.SelectedKey)
                return; // nothing to do
            RvolutionController.Instance.StartCoroutine(ChangeInterfaceLanguageConfirm(newkey));
        }

        private IEnumerator ChangeInterfaceLanguageConfirm(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);
            if (confirmPop == null)
                yield break;
            // On confirmation the new key is applied and every localized element under the root is
            // retranslated.
            confirmPop.OnYes = () =>
            {
                GetLanguageComponent().popup.SetSelectedKey(newkey, true);
                LocalizationComponent.TranslateAll(RootController.Instance.transform);
            };
            confirmPop.Init("SettingsTabOptions.ChangeInterfaceLanguageTitle", "SettingsTabOptions.ChangeInterfaceLanguageDisclaimer");
        }

        private DropdownElementComponent GetLanguageComponent()
        {
            return null;
        }
    }
}

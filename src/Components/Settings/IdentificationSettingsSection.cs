/*
 * Builds the rows of the identification settings tab and runs the popups that its buttons open.
 * GetItems fills a list of title, button, spacer and toggle models that read
 * RvolutionBusiness.Instance.Settings, and passes it to the caller's callback. Each toggle writes
 * its new value straight back to Settings through its setter lambda. The language button shows a
 * choice popup. A pick stores the key, relabels the selected row through OnRefreshChoiceElement
 * and, when the key differs from the interface language, asks for confirmation before calling
 * SelectedLanguageChanged. The excluded-words button opens a text-field popup and waits for it to
 * close.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers.Applications;

#pragma warning disable 649

namespace Assets.Scripts.Components.Settings
{
    public class IdentificationSettingsSection : BaseSettingsSection
    {
        public IdentificationSettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection) : base(onRefreshChoiceElement, onRefreshSection)
        {
        }

        /// <summary>
        /// The coroutine never yields before invoking the callback, so the list is delivered in the
        /// coroutine's first step.
        /// </summary>
        public override IEnumerator GetItems(Action<System.Collections.Generic.List<SettingsModel>> onListResult)
        {
            // With no callback there is nowhere to deliver the list, so nothing is built.
            if (onListResult == null)
                yield break;

            var settingsSectionModels = new System.Collections.Generic.List<SettingsModel>
            {
                new SettingsTitleModel("SettingsTabInterface.Language"),
                new SettingsButtonModel(GetLabelFromKey(RvolutionBusiness.Instance.Settings.Language, GetAvailableLanguages()), ChooseScrapLanguage),
                new SettingsSpaceModel(),
                new SettingsTitleModel("SettingsPopup.Options"),
                new SettingsToggleModel("SettingsTabFolders.ScrapOnStarWindows", RvolutionBusiness.Instance.Settings.ScanAtLauch,                 k => RvolutionBusiness.Instance.Settings.ScanAtLauch = k),
                new SettingsToggleModel("SettingsTabOptions.AutoGroupSagaElements", RvolutionBusiness.Instance.Settings.AddToSagaOnScrap,           k => RvolutionBusiness.Instance.Settings.AddToSagaOnScrap = k),
                new SettingsToggleModel("SettingsTabOptions.AutoTagAllowedForChildrenInGroups", RvolutionBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups, k => RvolutionBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups = k),
                new SettingsToggleModel("SettingsTabFolders.RenameOnManualScrap", RvolutionBusiness.Instance.Settings.RenameFileOnNasWhenScan,     k => RvolutionBusiness.Instance.Settings.RenameFileOnNasWhenScan = k),

                new SettingsSpaceModel(),
                new SettingsTitleModel("SettingsTabScrapers.Exclusions"),
                new SettingsButtonModel("SettingsTabScrapers.ExcludedWordsButton", () =>  RvolutionController.Instance.StartCoroutine(ShowEditExcludedWordsCoroutine())),
                new SettingsToggleModel("SettingsTabScrapers.SuppressAllAfterFirstExcludedWordFromTitle", RvolutionBusiness.Instance.Settings.IsExcludeAtFirstFind, k => RvolutionBusiness.Instance.Settings.IsExcludeAtFirstFind = k)

            };

            onListResult.Invoke(settingsSectionModels);
        }

        private void ChooseScrapLanguage()
        {
            var languages = GetAvailableLanguages();
            // The popup is given the display labels (the map's values), so its callback receives a
            // label and not a key.
            RvolutionController.Instance.StartCoroutine(ShowOptionChoicesCoroutine("SettingsTabInterface.InterfaceLanguage", languages.Values.ToList(), k =>
            {
                // Reverse lookup from label to key. For a map { "k1": "L1", "k2": "L2" }, picking
                // "L2" gives "k2". If two keys share a label, the first match wins. A label with
                // no match makes First throw.
                var newkey = languages.Where(v => v.Value == k).First().Key;
                RvolutionBusiness.Instance.Settings.Language = newkey;
                // The chosen label is written into whichever row is selected in the settings list,
                // which is expected to still be the language button.
                OnRefreshChoiceElement(k);

                // The stored Language is already updated at this point. The confirm popup only
                // decides whether the interface language follows it.
                if (RvolutionBusiness.Instance.Settings.InterfaceLanguage != newkey)
                    RvolutionController.Instance.StartCoroutine(ShowChangeInterfaceLanguageConfirmPopup(newkey));
            }));
        }

        private IEnumerator ShowChangeInterfaceLanguageConfirmPopup(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            // Creation reports its result through the callback. A null result means no popup, so
            // the coroutine stops.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);
            if (confirmPop == null)
                yield break;

            // OnYes is assigned before Init so the handler is in place when the popup becomes
            // usable. Answering no leaves the interface language unchanged.
            confirmPop.OnYes = delegate
            {
                SelectedLanguageChanged(newkey);
            };

            confirmPop.Init("SettingsTabOptions.ChangeInterfaceLanguageTitle", "SettingsTabOptions.ChangeInterfaceLanguageDisclaimer");
        }

        private IEnumerator ShowEditExcludedWordsCoroutine()
        {
            TextFieldPopupComponent textFieldPopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<TextFieldPopupComponent>("ContextualViews/PopupWindows/OutlinedTextFieldPopup", result => textFieldPopupComponent = result);
            if (textFieldPopupComponent == null)
                yield break;

            // Trailing newlines are stripped before storing, so "a\nb\n\n" is saved as "a\nb".
            textFieldPopupComponent.Init("SettingsTabScrapers.ExcludedWords", string.Empty, RvolutionBusiness.Instance.Settings.ExcludedWords, k => RvolutionBusiness.Instance.Settings.ExcludedWords = k.TrimEnd('\n'));

            // Keeps this coroutine alive until the popup is closed.
            yield return textFieldPopupComponent.WaitForClose();
        }

    }
}

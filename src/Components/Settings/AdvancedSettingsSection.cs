/*
 * Builds the advanced section of the settings screen as a flat list of setting rows, and carries
 * out the actions those rows trigger. GetItems reads current values from
 * RvolutionBusiness.Instance.Settings to set each toggle's starting state. Each toggle or button
 * callback then writes back to those same settings or starts a coroutine on
 * RvolutionController.Instance. Popups are instantiated through Prefabs.Instance, configured once
 * the instantiation coroutine hands them back, and then awaited with WaitForClose.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.Settings
{
    public class AdvancedSettingsSection : BaseSettingsSection
    {
        /// <summary>
        /// Language asset handed to every language picker opened from the subtitle ordering popup;
        /// it is assigned from outside this class.
        /// </summary>
        public LanguageSelectAsset LanguageSelectAsset { get; set; }

        public AdvancedSettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection) : base(onRefreshChoiceElement, onRefreshSection) { }

        public override IEnumerator GetItems(Action<List<SettingsModel>> onListResult)
        {
            // Without a callback there is nowhere to deliver the list, so the coroutine ends
            // before building it.
            if (onListResult == null) { yield break; }

            // Rows show in this order, with titles and spacers grouping the filter, playback,
            // subtitle, parental control and export options. Toggle states are read at build time,
            // so a change made elsewhere shows only when the list is rebuilt.
            List<SettingsModel> items = new List<SettingsModel>()
            {
                new SettingsTitleModel("SettingsPopup.FilterOptions"),
                new SettingsToggleModel("SettingsPopup.SortBarVisibility", RvolutionBusiness.Instance.Settings.IsSortBarActivated, (k) => ToggleSortBarVisibility(k)),
                new SettingsButtonModel("SettingsTabOptions.ArticleFilterButton", () => { RvolutionController.Instance.StartCoroutine(ShowEditExcludedArticleInMovieTitleCoroutine()); }),


                new SettingsSpaceModel(),
                new SettingsTitleModel("SettingsPopup.PlaybackOptions"),
                new SettingsToggleModel("SettingsPopup.UseIntegratedPlayer",RvolutionBusiness.Instance.Settings.UseIntegratedPlayer, (k) => ToggleUseIntegratedPlayer(k)),
                new SettingsSpaceModel(),
                new SettingsTitleModel("SettingsTabOptions.SubtitleManagement"),
                new SettingsButtonModel("SettingsTabOptions.OrderSubtitlesLanguages", () => { RvolutionController.Instance.StartCoroutine(ShowSubtitlesLanguageOrderingPopup()); }),
                new SettingsToggleModel("SettingsTabOptions.AllowHearingImpairedSubtitles",RvolutionBusiness.Instance.Settings.ShowHearingImpairedSubtitles, (k) => RvolutionBusiness.Instance.Settings.ShowHearingImpairedSubtitles = k),
                new SettingsToggleModel("SettingsTabOptions.AllowAiSubtitles",RvolutionBusiness.Instance.Settings.ShowAiSubtitles, (k) => RvolutionBusiness.Instance.Settings.ShowAiSubtitles = k),

                new SettingsSpaceModel(),
                new SettingsTitleModel("SettingsTabOptions.ParentalControl"),
                new SettingsToggleModel("SettingsTabOptions.ActiveParentalControl",!string.IsNullOrEmpty(RvolutionBusiness.Instance.Settings.ParentalControlCode), (k)=>SetParentalControl(k)),

                new SettingsSpaceModel(),
                new SettingsButtonModel("SettingsTabOptions.CollectionCsv", () => { RvolutionController.Instance.SendCollectionCsv(); }),

            };

            // Null entries are filtered out, so the callback receives only real rows.
            onListResult.Invoke(items.Where(k => k != null).ToList());
        }

        /// <summary>
        /// Stores the flag, then asks each open scroll menu to rebuild its sort bar so the change
        /// shows at once; other menu types are skipped.
        /// </summary>
        private void ToggleSortBarVisibility(bool value)
        {
            RvolutionBusiness.Instance.Settings.IsSortBarActivated = value;

            foreach (var menu in MenuManagerComponent.Instance.Menus)
            {
                if (menu is ScrollMenuComponent)
                    menu.AskToRefreshSortBar();
            }
        }

        private void ToggleUseIntegratedPlayer(bool value)
        {
            RvolutionBusiness.Instance.Settings.UseIntegratedPlayer = value;
        }

        private IEnumerator ShowEditExcludedArticleInMovieTitleCoroutine()
        {
            // Set by the instantiation callback; stays null if no popup was produced.
            SimpleNamer simpleNamerPopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle",
                (result) =>
                {
                    simpleNamerPopupComponent = result;
                });

            // With no popup instance there is nothing to configure or wait for.
            if (simpleNamerPopupComponent == null) { yield break; }

            // Prefills the input with the current filter text; the confirm callback reads the
            // input field when it fires, not a value captured now.
            simpleNamerPopupComponent.Init("SettingsTabScrapers.ExcludedArticleInMovieTitle", string.Empty, RvolutionBusiness.Instance.Settings.ArticlesFilters, () =>
            {
                SetExcludedArticleInMovieTitle(simpleNamerPopupComponent.Input.text);
            });

            // Keeps the coroutine running until the popup closes.
            yield return simpleNamerPopupComponent.WaitForClose();
        }

        private void SetExcludedArticleInMovieTitle(string value)
        {
            // Trailing newlines from the input are stripped before storing, e.g. "le,la\n\n"
            // becomes "le,la".
            RvolutionBusiness.Instance.Settings.ArticlesFilters = value.TrimEnd('\n');
            // The scan task starts inside the save callback, so it only begins after the settings
            // save coroutine calls back, whatever it passes.
            RvolutionController.Instance.StartCoroutine(VelmeLin.SaveSettings((k) =>
            {
                RvolutionController.Instance.StartTask(Rvolution.Api.Common.TaskType.Scan);
            }));
        }

        public IEnumerator RegisterParentalCode()
        {
            yield return RvolutionController.Instance.RegisterParentalCodeCoroutine();
        }

        /// <summary>
        /// Switching on stores no code here; it only starts the registration coroutine. Switching
        /// off clears the code, and GetItems shows the toggle as on only while the code is
        /// non-empty.
        /// </summary>
        private void SetParentalControl(bool active)
        {
            if (active)
            {
                RvolutionController.Instance.StartCoroutine(RegisterParentalCode());
            }
            else
            {
                RvolutionBusiness.Instance.Settings.ParentalControlCode = null;
            }
        }

        public void ChooseTimeBetweenEpisodes()
        {
            string[] times = GetAvailableTimeBetweenEpisodes();

            // Offers the fixed values from GetAvailableTimeBetweenEpisodes; the picked string is
            // parsed back, e.g. "15" gives 15, then sent to the choice row as its new label.
            RvolutionController.Instance.StartCoroutine(ShowOptionChoicesCoroutine("SettingsTabOptions.NextEpisodeTime", times.ToList(), (k) =>
            {
                RvolutionBusiness.Instance.Settings.TimeBetweenEpisodes = int.Parse(k);
                OnRefreshChoiceElement.Invoke(k);
            }));
        }

        public string[] GetAvailableTimeBetweenEpisodes()
        {
            return new string[] { "5", "10", "15", "20" };
        }

        private void ChooseBehaviorsForBlurayMenu()
        {
            var availableBehaviors = GetAvailableBehaviorsForBlurayMenu();

            RvolutionController.Instance.StartCoroutine(ShowOptionChoicesCoroutine("SettingTabOptions.BluRayMenu", availableBehaviors.Values.ToList(), (k) =>
            {
                // The popup lists translated labels, so the picked label is mapped back to its key
                // by searching the dictionary values; e.g. the Ask label yields "Ask".
                RvolutionBusiness.Instance.Settings.BluRayMenuLaunchBehaviour = availableBehaviors.Where(v => v.Value == k).First().Key;
                OnRefreshChoiceElement.Invoke(k);
            }));
        }

        /// <summary>
        /// Keys are the enum member names and values their translated labels, built on each call so
        /// they follow the current interface language.
        /// </summary>
        public static Dictionary<string, string> GetAvailableBehaviorsForBlurayMenu()
        {
            return new Dictionary<string, string>
            {
                { Rvolution.Api.Common.BluRayLaunchMenuBehaviourEnum.Always.ToString(),LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Always") },
                { Rvolution.Api.Common.BluRayLaunchMenuBehaviourEnum.Ask.ToString(),LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Ask") },
                { Rvolution.Api.Common.BluRayLaunchMenuBehaviourEnum.Never.ToString(), LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Never") }
            };
        }

        private IEnumerator ShowSubtitlesLanguageOrderingPopup()
        {
            string languageOrder = RvolutionBusiness.Instance.Settings.SubtitlesLanguageOrder;
            // A blank stored order leaves nothing to edit, so no popup opens.
            if (string.IsNullOrWhiteSpace(languageOrder))
            {
                yield break;
            }

            // The order is stored comma-separated with highest priority first, e.g. "EN,FR"
            // becomes ["EN","FR"].
            string[] values = languageOrder.Split(new[] { ',' });

            EditableChoicesComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<EditableChoicesComponent>("ContextualViews/EditMedia/EditableChoicesWindow",
                (k) =>
                {
                    popup = k;
                });

            if (popup == null) { yield break; }

            popup.Prepare("SettingsTabOption.ChangeSubtitlesOrder", values, true);

            // Adding and editing both open the language picker with the current entries as
            // languages to hide, so a language already listed cannot be picked again.
            popup.SetClickNewEditableChoice(() =>
            {
                RvolutionController.Instance.StartCoroutine(ShowLanguagePicker(popup.GetChoicesAsDataEntries(), (k) =>
                {
                    popup.AddNewEditableChoice(k);
                }));
            });

            popup.SetClickEditChoice((model) =>
            {
                RvolutionController.Instance.StartCoroutine(ShowLanguagePicker(popup.GetChoicesAsDataEntries(), (k) =>
                {
                    popup.UpdateEditableChoice(model, k);
                }));
            });

            popup.OnClose += (k) =>
            {

                // An empty result falls back to the interface language, or the general language if
                // that is null, reduced to an upper-case two-letter code; e.g. "fr-FR" gives "FR".
                // Otherwise the entries are joined back with commas.
                if (k == null || k.Length == 0)
                {
                    RvolutionBusiness.Instance.Settings.SubtitlesLanguageOrder = System.Globalization.CultureInfo
                        .CreateSpecificCulture(RvolutionBusiness.Instance.Settings.InterfaceLanguage
                        ?? RvolutionBusiness.Instance.Settings.Language)
                        .TwoLetterISOLanguageName
                        .ToUpperInvariant();
                }
                else
                {
                    RvolutionBusiness.Instance.Settings.SubtitlesLanguageOrder = string.Join(",", k);
                }
            };

            yield return popup.WaitForClose();
        }

        /// <summary>
        /// Opens a language picker that hides the given codes, forwards each selected language to
        /// onResult, and waits until the picker closes.
        /// </summary>
        private IEnumerator ShowLanguagePicker(string[] languagesToHide, Action<string> onResult)
        {
            LanguageSelectComponent languageSelectComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LanguageSelectComponent>("ContextualViews/EditMedia/OutlinedLanguageSelectPopup", (result) =>
            {
                languageSelectComponent = result;
            });

            // The picker is configured only after instantiation has returned it, and before the
            // selection handler is attached.
            languageSelectComponent.SetLanguageAsset(LanguageSelectAsset);
            languageSelectComponent.SetTitle(LocalizationComponent.TranslateText("SettingsTabOption.Subtitles"));
            languageSelectComponent.Prepare(languagesToHide);
            languageSelectComponent.OnLanguageSelected += onResult;

            yield return languageSelectComponent.WaitForClose();
        }
    }
}

/*
 * Abstract base for a settings section. A subclass supplies its items through GetItems and
 * receives two host callbacks at construction: one to refresh a single choice element by key and
 * one to redraw the whole section. The shared helpers show a choices popup and wait until it
 * closes, list the installed cultures, and apply a new interface language across settings,
 * configuration and the rendered UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using Rvolution.Api.Common;



namespace Assets.Scripts.Components.Settings
{
    public abstract class ISettingsSection
    {
        public Action<string> OnRefreshChoiceElement;
        public Action OnRefreshSection;

        public abstract List<SettingsModel> GetItems();

        public ISettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection)
        {
            OnRefreshChoiceElement = onRefreshChoiceElement;
            OnRefreshSection = onRefreshSection;

        }


        protected string GetLabelFromKey(string key, Dictionary<string, string> dictionnary)
        {
            // A linear scan over the entries. A missing key yields the default pair, so the result
            // is null, and an empty dictionary behaves the same way.
            return dictionnary.Where(v => v.Key == key).FirstOrDefault().Value;
        }
        /// <summary>
        /// Waits for the popup to be instantiated, fills it with the choices and subscribes
        /// onConfirm. It then yields until the popup closes, so a caller yielding on this coroutine
        /// resumes only after the choice is made or dismissed.
        /// </summary>
        protected IEnumerator ShowOptionChoicesCoroutine(string title, List<string> choices, Action<string> onConfirm)
        {
            OutlinedChoicesPopupComponent outlinedChoicesPopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup", component => {
                outlinedChoicesPopupComponent = component;
            });

            outlinedChoicesPopupComponent.Init(title, choices, null);
            outlinedChoicesPopupComponent.OnConfirm += onConfirm; 
            yield return outlinedChoicesPopupComponent.WaitForClose();
        }

        #region Helpers

        protected Dictionary<string, string> GetAvailableLanguages()
        {
            Dictionary<string, string> availableLanguages = new Dictionary<string, string>();
            foreach (CultureInfo cultureInfo in LanguageDictionary.GetLanguages())
            {
                // Keys are culture names such as "fr-FR" mapped to native display names.
                // Dictionary.Add throws if two cultures share a name.
                availableLanguages.Add(cultureInfo.Name, cultureInfo.NativeName);
            }

            return availableLanguages;
        }

        /// <summary>
        /// newkey is a culture name of the kind used as keys by GetAvailableLanguages. It becomes
        /// the UI culture, the saved interface language, the last culture used and the subtitle
        /// language of the current collection. The UI is then retranslated and rerendered before
        /// the section refresh callback runs.
        /// </summary>
        protected void SelectedLanguageChanged(string newkey)
        {
            #region "Change language in UI App"

            LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(newkey));
            RvolutionBusiness.Instance.Settings.InterfaceLanguage = newkey;
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = newkey;

            #endregion

            #region "Refresh Subtitles tracks and download missing subtitles file"

            RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection).SubtitleLanguage = newkey;

            #endregion

            LocalizationComponent.TranslateAll(RootController.Instance.transform);
            RvolutionController.Instance.StageDirector.RerenderCurrent();

            OnRefreshSection();
        }

        #endregion
    }
}

/*
 * Shared base for settings sections. It holds two callbacks supplied by the owning screen: one
 * gives a single choice row its new label, the other rebuilds the whole section. It also offers
 * helpers for choice popups and for switching the interface language.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Assets.Scripts.Components.Settings
{
    public abstract class BaseSettingsSection
    {
        public Action<string> OnRefreshChoiceElement;
        public Action OnRefreshSection;

        /// <summary>
        /// Subclasses build their rows inside a coroutine and hand the finished list to the
        /// callback.
        /// </summary>
        public abstract IEnumerator GetItems(Action<List<SettingsModel>> onListResult);

        public BaseSettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection)
        {
            OnRefreshChoiceElement = onRefreshChoiceElement;
            OnRefreshSection = onRefreshSection;
        }

        protected string GetLabelFromKey(string key, Dictionary<string, string> dictionnary)
        {
            // Returns the label stored for key, or null when the key is absent, because
            // FirstOrDefault then yields a default pair.
            return dictionnary.Where(v => v.Key == key).FirstOrDefault().Value;
        }

        /// <summary>
        /// Instantiates the choices popup, initialises it with title and choices, subscribes
        /// onConfirm to receive the picked string, then waits until it closes.
        /// </summary>
        protected IEnumerator ShowOptionChoicesCoroutine(string title, List<string> choices, Action<string> onConfirm)
        {
            OutlinedChoicesPopupComponent outlinedChoicesPopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup",
                (component) =>
                {
                    outlinedChoicesPopupComponent = component;
                });

            outlinedChoicesPopupComponent.Init(title, choices, null);
            outlinedChoicesPopupComponent.OnConfirm += onConfirm;

            yield return outlinedChoicesPopupComponent.WaitForClose();
        }

        protected Dictionary<string, string> GetAvailableLanguages()
        {
            var dic = new Dictionary<string, string>();
            var cultures = LanguageManager.Instance.GetQuickAccessOrderLanguages();

            foreach (var c in cultures)
            {
                // Maps culture name to native name, e.g. "fr-FR" to "français (France)"; a
                // repeated name would make Add throw.
                dic.Add(c.Name, c.NativeName);
            }

            return dic;
        }

        protected void SelectedLanguageChanged(string newkey)
        {
            // The culture is applied first so the translation pass and rerender below use the new
            // language, and the section rebuild comes last.
            LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture(newkey));
            RvolutionBusiness.Instance.Settings.InterfaceLanguage = newkey;

            RvolutionBusiness.Instance.Configuration.LastCultureUsed = newkey;
            // The new key also becomes the subtitle language of the current collection's entry.
            RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection).SubtitleLanguage = newkey;
            LocalizationComponent.TranslateAll(RootController.Instance.transform);
            RvolutionController.Instance.StageDirector.RerenderCurrent();
            OnRefreshSection.Invoke();
        }
    }
}

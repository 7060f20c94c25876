/*
 * Runs a language-choice flow that repeats until the user confirms. A choices popup lists the
 * quick-access languages by native name. Picking one applies that culture at once and opens a
 * confirmation popup in English and in the chosen language. Only Yes saves the choice to the
 * configuration and ends the loop; cancelling the choices popup calls the application's Exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using Assets.Scripts.Models.Popups;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class LanguageSelectorHelper
    {
        public IEnumerator ShowLanguageSelect()
        {
            bool? confirm = null;
            var languagesAvailable = GetAvailableLanguages();
            // A No answer resets confirm and reopens the choices popup.
            while (confirm != true)
            {
                confirm = null;
                yield return ShowOptionChoicesCoroutine("Language", languagesAvailable.Values.ToList(), (k) =>
                {
                    // The chosen native name is mapped back to the first culture key with that
                    // value, and the confirmation runs as its own coroutine on RootController.
                    RootController.Instance.StartCoroutine(LanguageConfirmCoroutine(languagesAvailable.Where(v => v.Value == k).First().Key, confirmation =>
                    {
                        confirm = confirmation;
                    }));
                });

                // The choices popup closing does not mean the confirmation is answered, so this
                // polls every frame until the callback sets confirm.
                while (!confirm.HasValue)
                {
                    yield return null;
                }
            }
        }


        protected Dictionary<string, string> GetAvailableLanguages()
        {
            var langs = LanguageManager.Instance.GetQuickAccessOrderLanguages();
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (var cultureInfo in langs)
            {
                // Keys are culture names such as fr-FR; Dictionary.Add throws if two cultures
                // share a name.
                result.Add(cultureInfo.Name, cultureInfo.NativeName);
            }

            return result;
        }


        protected IEnumerator ShowOptionChoicesCoroutine(string title, List<string> choices, Action<string> onConfirm)
        {
            OutlinedChoicesPopupComponent screen = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>(@"ContextualViews/FoldersManager/OutlinedChoicesPopup", _ => { screen = _; });
            screen.Init(title, choices);
            screen.OnConfirm += onConfirm;
            // Cancelling here exits the application instead of returning to the loop.
            screen.OnCancelAction += RvolutionController.Instance.Exit;

            yield return screen.WaitForClose();
        }

        private IEnumerator LanguageConfirmCoroutine(string newKey, Action<bool> onCompleted)
        {
            // The culture is switched before the popup is created, and a No answer does not switch
            // it back.
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = newKey;
            LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Configuration.LastCultureUsed));

            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(@"ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", (result) =>
            {
                confirmPop = result;
            });

            // If the popup cannot be created, the coroutine ends without calling onCompleted.
            if (null == confirmPop)
            {
                yield break;
            }
            var title = "Confirm";
            var content = "Are you sure to choose this language ?";
            var yes = "Yes";
            var no = "No";

            // For fr-FR the title becomes "Confirm - " followed by the fr-FR text of
            // LanguageSelect.ConfirmTitle; en-US keeps the English strings alone.
            if (newKey != "en-US")
            {
                title = title + " - " + LocalizationComponent.TranslateText("LanguageSelect.ConfirmTitle", CultureInfo.CreateSpecificCulture(newKey));
                content = content + "\n" + LocalizationComponent.TranslateText("LanguageSelect.ConfirmDisclaimer", CultureInfo.CreateSpecificCulture(newKey));
                yes = yes + " - " + LocalizationComponent.TranslateText("Button.Yes", CultureInfo.CreateSpecificCulture(newKey));
                no = no + " - " + LocalizationComponent.TranslateText("Button.No", CultureInfo.CreateSpecificCulture(newKey));
            }

            var buttons = new[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = yes,
                    DefaultSelected = false,
                    OnSelected = delegate()
                    {
                        // Re-applies the key, saves the configuration and then reports true, which
                        // ends the loop in ShowLanguageSelect.
                        RvolutionBusiness.Instance.Configuration.LastCultureUsed = newKey;
                        RvolutionBusiness.Instance.SaveConfiguration();
                        LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Configuration.LastCultureUsed));
                        onCompleted?.Invoke(true);
                    },
                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = no,
                    DefaultSelected = true,
                    OnSelected = delegate()
                    {
                            // No is the default button; it reports false, so the choice is offered
                            // again.
                            onCompleted?.Invoke(false);
                    },
                }
            };

            confirmPop.Init(buttons, title, content);
            yield return confirmPop.WaitForClose();
        }
    }
}

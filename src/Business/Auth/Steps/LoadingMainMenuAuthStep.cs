/*
 * Loads the main menu after fetching the saved per-menu sort and filter choices into
 * FilteringAndSortingHelper. Unless the SaveMenusSortAndFilters setting is Always, each menu's
 * stored sort and disabled filters are cleared, while the menu entries themselves are kept. User
 * cancellation is blocked first. Resume and normal runs are identical.
 */
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class LoadingMainMenuAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            AuthSequence.Instance.PreventCancellationFromUser();

            yield return InitializeSortsAndFiltersUserChoices();

            yield return MenuManagerComponent.Instance.LoadMainMenu();

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            AuthSequence.Instance.PreventCancellationFromUser();

            yield return InitializeSortsAndFiltersUserChoices();
            yield return MenuManagerComponent.Instance.LoadMainMenu();
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        private IEnumerator InitializeSortsAndFiltersUserChoices()
        {
            yield return VelmeLin.GetMenusSortAndFilters((r) =>
            {
                // Replaces the whole map with the server's result.
                FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = r.Result;
            });

            // Compares the string setting with the enum name, so only the exact value "Always"
            // keeps the saved choices.
            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters == SaveMenusSortAndFiltersEnum.Always.ToString())
            {
                yield break;
            }

            if (FilteringAndSortingHelper.MenuSortAndFiltersByMenuName?.Keys == null)
            {
                yield break;
            }

            // Only properties of the values change, so the dictionary is not modified while its
            // keys are enumerated.
            foreach (var menuName in FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.Keys)
            {
                var menuSortAndFilters = FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[menuName];
                menuSortAndFilters.Sort = null;
                menuSortAndFilters.DisabledFilters = null;
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LoadingMainMenu");
        }
    }
}

/*
 * Drives the showcase menu used for the main menu, groups or sagas, and TV shows. The menu code
 * selects which synopsis layout, overlay, back behaviour and first-focus rule apply. Loading runs
 * through the base class's coroutine hooks. Init shows the matching layout, wires the entrance
 * navigation to the modules list, subscribes to notifications and hides the canvas. The server
 * request replaces MenuModel. Refresh rebuilds the ShowcaseComponent, and fade-in makes the canvas
 * visible and active for navigation. Single-button refreshes update the model and any visible row
 * in place.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Button = Rvolution.Api.Common.Button;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class ShowcaseMenuComponent : BaseMenuComponent
    {
        public GameObject EntranceShowcaseScroll;

        [SerializeField]
        private GameObject _menuContainer;

        public ShowcaseComponent ShowcaseComponent;

        [SerializeField]
        private GameObject _mainMenuSynopsisLayoutContainer = null;

        [SerializeField]
        private GameObject _groupSynopsisLayoutContainer = null;

        [SerializeField]
        private GameObject _tvShowSynopsisLayoutContainer = null;

        [SerializeField]
        private Sprite _overlayHomePage = null;

        [SerializeField]
        private Sprite _overlaySeasonOrGroup = null;

        /// <summary>
        /// Returns null when nothing is selected or the selected row has no model.
        /// </summary>
        public override Button GetCurrentlySelectedButton()
        {
            return ShowcaseComponent.ScrollShowcase.SelectedItem?.Model?.Button;
        }

        protected override StageComponent[] GetMenuStages()
        {
            // This menu defines no stages.
            return new StageComponent[0];
        }
        /// <summary>
        /// The main menu uses the home overlay; every other code uses the season or group overlay.
        /// </summary>
        protected override Sprite OverlayImage
        {
            get
            {
                return MenuModel.Code == MenuCode.MainMenu ? _overlayHomePage : _overlaySeasonOrGroup;
            }
        }
        /// <summary>
        /// Going back from an empty menu is allowed only for groups or sagas and TV shows.
        /// </summary>
        public override bool GoBackIfEmptyIsAllowed
        {
            get
            {
                return MenuModel.Code == MenuCode.GroupSaga || MenuModel.Code == MenuCode.TVShow;
            }
        }

        public override bool CanOrderButtons
        {
            get
            {
                return true;
            }
        }

        public override bool CanFilterButtons
        {
            get
            {
                return true;
            }
        }

        public override bool IsSortBarAllowed()
        {
            return false;
        }

        protected override Selectable GetEntranceSelectable()
        {
            return ShowcaseComponent.ScrollShowcase.EntranceListTrigger.Selectable;
        }

        /// <summary>
        /// At most one synopsis layout is activated, chosen by menu code; other codes activate
        /// none.
        /// </summary>
        protected override IEnumerator InitMenuCoroutine()
        {
            if (MenuModel.Code == MenuCode.MainMenu)
            {
                _mainMenuSynopsisLayoutContainer.SetActive(true);
            }
            else if (MenuModel.Code == MenuCode.GroupSaga)
            {
                _groupSynopsisLayoutContainer.SetActive(true);
            }
            else if (MenuModel.Code == MenuCode.TVShow)
            {
                _tvShowSynopsisLayoutContainer.SetActive(true);
            }

            // Left, up and down from the showcase entrance all lead to the modules list's entrance
            // selectable.
            ShowcaseComponent.SetSpecificEntranceTriggerNavigation(NavDirection.LEFT, ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>());
            ShowcaseComponent.SetSpecificEntranceTriggerNavigation(NavDirection.UP, ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>());
            ShowcaseComponent.SetSpecificEntranceTriggerNavigation(NavDirection.DOWN, ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>());
            
            RvolutionController.Instance.OnNotificationReceived += ManageNotificationReceived;
            // The canvas starts transparent and stays hidden until OnFadeInCoroutine sets alpha to
            // 1.
            GetComponent<CanvasGroup>().alpha = 0f;
            yield break;
        }

        protected override IEnumerator OnMenuRequestFromServer()
        {
            MenuResult menuResult = null;
            // A MainMenuComponent on the same object marks this as the main menu, which is fetched
            // through the menu manager; any other menu is fetched by id with the parental control
            // flag.
            if (GetComponent<MainMenuComponent>() != null)
            {
                yield return MenuManagerComponent.Instance.GetMainMenuFromServer((result, type) =>
                {
                    menuResult = result;
                });
            }
            else
            {
                yield return VelmeLin.GetMenu(MenuModel.Id, MenuType, RvolutionBusiness.Instance.IsParentalControlActive, (result) =>
                {
                    menuResult = result;
                });
            }

            // On a missing menu or any error code, the error is logged and MenuModel keeps its
            // previous value.
            if (menuResult?.Menu == null || menuResult.ErrorCode != ErrorCode.Success)
            {
                Debug.LogError("impossible de récupérer le menu");
                yield break;
            }

            MenuModel = menuResult.Menu;
        }


        protected override IEnumerator OnFadeInCoroutine()
        {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().alpha = 1f;
            // Navigation is pointed at the showcase entrance only once the canvas is interactable.
            NavigationController.Instance.SetCurentlyActive(View, EntranceShowcaseScroll);
            yield break;
        }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine()
        {
            yield break;
        }

        protected override IEnumerator OnFadeOutCoroutine()
        {
            // Returning early when the canvas is already non-interactable makes repeated fade-outs
            // no-ops.
            if (!GetComponent<CanvasGroup>().interactable)
            {
                yield break;
            }
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().alpha = 0f;
        }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            ShowcaseComponent.Init();
            yield break;
        }

        /// <summary>
        /// The model is updated first, so a row recycled later shows the new button even when no
        /// pooled row currently displays it.
        /// </summary>
        protected override IEnumerator OnRefreshButtonCoroutine(Button button)
        {
            var showcaseModuleElement = ShowcaseComponent.ScrollShowcase.GetModels()
                                                        ?.FirstOrDefault(k => k.Button.Id == button.Id);

            if (showcaseModuleElement == null)
            {
                yield break;
            }

            showcaseModuleElement.Button = button;

            var component = ShowcaseComponent.ScrollShowcase.GetPool()
                                            .FirstOrDefault(k => k.Model.Button.Id == button.Id);
            if (component == null)
            {
                yield break;
            }

            component.Refresh();
        }

        public override void SetActive(bool value)
        {
            _menuContainer.SetActive(value);
        }

        /// <summary>
        /// First focus is chosen only for TV shows and groups or sagas: the first button not marked
        /// Seen. With states Seen, Seen, Unseen, index 2 is selected. When every button is Seen,
        /// FindIndex gives -1, and Math.Max turns that into 0.
        /// </summary>
        public override void GiveFirstFocus()
        {
            if(MenuModel.Code != MenuCode.TVShow
                && MenuModel.Code != MenuCode.GroupSaga)
            {
                return;
            }

            int indexFirstNotSeen = CurrentOrdering.FindIndex(k => k.SeenState != SeenState.Seen);

            ShowcaseComponent.ScrollShowcase.SelectElementAtIndex(Math.Max(0, indexFirstNotSeen), true, false);
        }

        /// <summary>
        /// The coroutine runs on RootController, so Unity does not stop it when this menu's object
        /// is deactivated.
        /// </summary>
        public void ShowMenu(Guid menuId, MenuType menuType)
        {
            RootController.Instance.StartCoroutine(ShowMenuCoroutine(menuId, menuType));
        }

        private IEnumerator ShowMenuCoroutine(Guid menuId, MenuType menuType)
        {
            if (MenuManagerComponent.Instance.ControllerState != ControllerState.Ready)
            {
                yield return new WaitUntil(() => MenuManagerComponent.Instance.ControllerState == ControllerState.Ready);
            }

            // LoadMenuById only creates the enumerator here; DoShowMediaCoroutine is what runs it.
            IEnumerator action = MenuManagerComponent.Instance.LoadMenuById(menuId, menuType);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(action));
        }

        /// <summary>
        /// Only the one notification code listed makes the menu request itself again from the
        /// server; every other code is ignored.
        /// </summary>
        private void ManageNotificationReceived(Notification notif)
        {
            switch (notif.Vid)
            {
                case "SCAS":
                    StartCoroutine(AskMenuFromServerCoroutine());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The global synopsis is never refreshed from selection changes for TV shows.
        /// </summary>
        public void RefreshGlobalSynopsisComponent()
        {
            if(MenuModel.Code == MenuCode.TVShow)
            {
                return;
            }

            if (GlobalSynopsisComponent != null)
            {
                GlobalSynopsisComponent.Refresh();
            }
        }
        /// <summary>
        /// The instance check keeps unsubscription from failing when the controller is already gone
        /// at teardown.
        /// </summary>
        private void OnDestroy()
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnNotificationReceived -= ManageNotificationReceived;
            }
        }

        /// <summary>
        /// Reports success without acting on the given button id.
        /// </summary>
        public override bool SimulateClickOnButton(Guid buttonId)
        {
            return true;
        }
    }
}

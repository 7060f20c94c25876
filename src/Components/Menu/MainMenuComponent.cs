/*
 * Keeps a static handle to the main menu and forwards module actions to the showcase menu and
 * controller. A module's action decides whether it can be showcased; after the server accepts the
 * request, the showcase menu reloads its content from the server.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components.Menu
{
    public class MainMenuComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points at this instance, so a
        /// newer instance is not cleared by an older one being destroyed.
        /// </summary>
        public static MainMenuComponent Instance;

        private ShowcaseComponent _showcaseComponent;

        public ShowcaseMenuComponent _showcaseMenuComponent;

        private ViewComponent _viewComponent;

        void Awake()
        {
            Instance = this;
            _showcaseMenuComponent = GetComponent<ShowcaseMenuComponent>();
            _viewComponent = GetComponent<ViewComponent>();
        }

        public void SetAsShowcasedModuleSelected(ModuleButton source)
        {
            MenuType type;

            // Only AddToOwnModule and ContainsPeer are handled; any other action returns without
            // contacting the server.
            switch (source.Action)
            {
                case ModuleActionType.AddToOwnModule:
                    type = MenuType.HomeAddedModule;
                    break;

                case ModuleActionType.ContainsPeer:
                    type = MenuType.HomePeerModule;
                    break;

                default:
                    return;
            }

            StartCoroutine(SetModuleAsShowcase(source, type));
        }

        IEnumerator SetModuleAsShowcase(ModuleButton source, MenuType menuType)
        {
            using (new LoadingItem())
            {
                SetModuleAsShowcaseResult result = null;
                yield return VelmeLin.SetModuleAsShowcase(source.Id, x => { result = x; });

                // A null result or any non-success error code stops here, and the showcase is not
                // reloaded.
                if (result == null || result.ErrorCode != ErrorCode.Success)
                {
                    yield break;
                }

                // Still inside the loading scope, so it covers both the request and the reload.
                yield return _showcaseMenuComponent.AskMenuFromServerCoroutine();
            }
        }

        public void DeleteFromNextModule()
        {
            // Requires the selected element to carry a ScrollListElementShowcaseModule, whose
            // model's button is deleted.
            Assets.Scripts.Controllers.Applications.RvolutionController.Instance.DeleteFromNextModule(_viewComponent.SelectedElement.GetComponent<ScrollListElementShowcaseModule>().Model.Button);
        }

        public bool IsShowcaseCurrentlyFocused()
        {
            return _showcaseMenuComponent.ShowcaseComponent.ScrollShowcase.IsCurrentlyFocused();
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}

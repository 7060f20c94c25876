/*
 * Keeps the synopsis background in step with the showcase's current button. Awake subscribes to
 * two sources: the parent menu's refresh event and the scroll list's selection changes. Both pass
 * the relevant button to UpdateSynopsisBackground. A null selected element is ignored, but a null
 * model or button is passed on. OnDestroy removes both handlers, and each removal is guarded
 * against a missing menu or scroll list.
 */
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class ShowcaseSynopsisBackgroundComponent : SynopsisBackgroundComponent
    {
        [SerializeField]
        private ShowcaseComponent _showcaseComponent = null;

        private BaseMenuComponent menu;

        private void Awake()
        {
            menu = GetComponentInParent<BaseMenuComponent>();
            menu.OnMenuHasBeenRefreshed += OnMenuRefreshed;

            _showcaseComponent.ScrollShowcase.OnSelectionChanged += OnNewItemSelected;
        }

        /// <summary>
        /// After a refresh, the background follows whichever button the menu reports as selected,
        /// which may be null.
        /// </summary>
        private void OnMenuRefreshed()
        {
            UpdateSynopsisBackground(menu.GetCurrentlySelectedButton());
        }

        private void OnNewItemSelected(AbstractScrollListElementComponent<ShowcaseModuleElement, ShowcaseMenuComponent> element)
        {
            if (element == null)
            {
                return;
            }

            UpdateSynopsisBackground(element.Model?.Button);
        }

        private void OnDestroy()
        {
            if (menu != null)
            {
                menu.OnMenuHasBeenRefreshed -= OnMenuRefreshed;
            }

            if (_showcaseComponent?.ScrollShowcase != null)
            {
                _showcaseComponent.ScrollShowcase.OnSelectionChanged -= OnNewItemSelected;
            }
        }
    }
}

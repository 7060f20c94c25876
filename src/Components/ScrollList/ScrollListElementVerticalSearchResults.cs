/*
 * A text row in the search view's vertical result list. Refresh shows Model.Name with the
 * highlight off, focus toggles the background highlight, and hover selects or clears the list
 * selection. Select opens the media view for the row's button. Hover and Select are ignored while
 * module reordering is active, and Select also does nothing when the row has no button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Search;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Components.ScrollList
{
    /// <summary>
    /// Composant ListElement de la vue Recherche, affiche le nom des résultats de recherche
    /// </summary>
    public class ScrollListElementVerticalSearchResults : AbstractScrollListElementComponent<VerticalSearchResultModel, SearchMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Image _background;

        public void Select()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            // A row whose Model.Button is null is displayed but cannot be opened.
            if (Model.Button == null)
                return;

            MenuManagerComponent.Instance.ShowMedia(Model.Button);
        }

        public override void Focused()
        {
            _background.enabled = true;
        }

        public override void Refresh()
        {
            // Refresh always clears the highlight, and a later Focused call turns it back on.
            _background.enabled = false;
            _text.text = Model.Name;
        }

        public override void Unfocused()
        {
            _background.enabled = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            // Hovering selects this row, and leaving it clears the list selection.
            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            ScrollListParent.UnselectAnyElement();
        }
    }
}

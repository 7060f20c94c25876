/*
 * Renders one episode row in the season details list and forwards its input to the list and the
 * menu. Refresh copies the bound model into the number, title and seen-state widgets and attaches
 * a fresh menu-bar context that points at the episode button. Focus only toggles the selector
 * highlight. Hovering selects the row through the parent list, and leaving clears any selection.
 * Select starts playback through the SeasonDetailsMenu found during Refresh, so Refresh must have
 * run before Select is called.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.SeasonDetails
{
    public class ScrollListElementEpisodeTitle : AbstractScrollListElementComponent<EpisodeTitleElement, SeasonDetailsMenu>, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Text _number = null;

        [SerializeField]
        private Text _title = null;

        [SerializeField]
        private GameObject _seenStateGameObject = null;

        [SerializeField]
        private Image _seenLogo = null;

        [SerializeField]
        private Image _selector = null;

        private SeasonDetailsMenu _parentMenu;

        public override void Focused()
        {
            _selector.enabled = true;
        }

        /// <summary>
        /// Any existing context holder is destroyed and a new one is added, so the context always
        /// carries the current Model.Button after a rebind.
        /// </summary>
        public override void Refresh()
        {
            MenuBarContextHolder menuBarContext = GetComponent<MenuBarContextHolder>();

            if (menuBarContext != null)
                Destroy(menuBarContext);

            menuBarContext = gameObject.AddComponent<MenuBarContextHolder>();

            menuBarContext.Source = Model.Button;
            menuBarContext.ContextType = MenuBarContextsEnum.TVShowEpisodeButton;

            _parentMenu = ScrollListParent.GetComponentInParent<SeasonDetailsMenu>();
            _title.text = Model.Title;
            // The number shown is the part after the last 'x', so "2x05" shows "05"; an episode
            // string with no 'x' is shown whole.
            _number.text = Model.Button.Episode.Split('x').Last();
            // The seen-state block is hidden entirely when the state is Unknown; otherwise the
            // logo shows only for Seen.
            _seenStateGameObject.SetActive(Model.SeenState != SeenState.Unknown);
            _seenLogo.enabled = Model.SeenState == SeenState.Seen;
        }

        public override void Unfocused()
        {
            _selector.enabled = false;
        }

        public void Select()
        {
            _parentMenu.OnPlayPress();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ScrollListParent.UnselectAnyElement();
        }
    }
}

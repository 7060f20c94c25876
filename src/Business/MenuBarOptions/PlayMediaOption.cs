/*
 * Builds the Play button for the cross bar's contextual menu bar and wires its click to
 * CrossBarComponent.Instance.PlaySelected. GetMenuBarItem stores the closure from IsVisible
 * without calling it, and that closure decides from the captured context alone.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class PlayMediaOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The click handler is bound as a method group, so CrossBarComponent.Instance must
            // exist when the item is built.
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.Play",
                LogoResources = "ContextualViews/icons/128x128/play",
                OnClick = CrossBarComponent.Instance.PlaySelected,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // Only the listed episode, movie, karaoke and search-result contexts show Play.
                // Any other context, including one added to the enum later, falls to default and
                // stays hidden until it is listed here.
                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.SearchMediaButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.KaraokeButton:
                    case MenuBarContextsEnum.KaraokeSynopsis:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

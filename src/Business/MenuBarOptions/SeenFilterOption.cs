/*
 * Builds the Seen filter toggle, which sends value changes to
 * CrossBarComponent.Instance.SeenValueChanged and takes its state from IsSeenOn. Visibility
 * ignores the context argument and depends on the last menu in MenuManagerComponent. That menu
 * must exist, allow filtering and not be one of three showcase lists.
 */
using System;
using System.Linq;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SeenFilterOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "SortFilter.Seen",
                OnToggleValueChange = CrossBarComponent.Instance.SeenValueChanged,
                IsOn = CrossBarComponent.Instance.IsSeenOn,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // The last entry of Menus is taken as the current menu. LastOrDefault yields null
                // on an empty list, and the next check turns that into false rather than a null
                // dereference.
                var currentMenu = MenuManagerComponent.Instance.Menus.LastOrDefault();
                if (currentMenu == null)
                {
                    return false;
                }

                if (!currentMenu.CanFilterButtons)
                {
                    return false;
                }
                
                // Even a menu that allows filtering is rejected when its model is one of these
                // three showcase menus.
                if (currentMenu.MenuModel.Name == MenuName.MoviesShowcaseRecentlyWatched ||
                    currentMenu.MenuModel.Name == MenuName.MoviesShowcaseRecentlyViewed ||
                    currentMenu.MenuModel.Name == MenuName.MoviesShowcaseFavourites)
                {
                    return false;
                }

                return true;
            };
        }
    }
}

/*
 * Builds the sort button, which opens the sort choices through
 * CrossBarComponent.Instance.ShowSortOptions and labels itself with the current sort method.
 */
using System;
using System.Linq;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SortOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Sort." + MenuManagerComponent.Instance.LastMenuComponent.SortMethod,
                LogoResources = "ContextualViews/icons/128x128/sorting",
                OnClick = CrossBarComponent.Instance.ShowSortOptions,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => {
                // Short-circuiting keeps CanOrderButtons from being read when there is no menu.
                // The sort method must also be non-blank for the button to show.
                return MenuManagerComponent.Instance.Menus.LastOrDefault() != null &&
                       MenuManagerComponent.Instance.Menus.LastOrDefault().CanOrderButtons &&
                       !string.IsNullOrWhiteSpace(MenuManagerComponent.Instance.LastMenuComponent.SortMethod);
             };
        }
    }
}

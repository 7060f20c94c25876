/*
 * Builds the search button; its click starts CrossBarComponent.Instance.SearchCoroutine through a
 * lambda.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SearchOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                OnClick = () => { CrossBarComponent.Instance.SearchCoroutine(""); },
                Label = "CrossBar.Search",
                LogoResources = "ContextualViews/icons/128x128/search",
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // Returns false for every context and state, so the item is reported as not visible
            // wherever it is placed.
            return () => { return false; };
        }
    }
}

/*
 * Menu-bar option that builds the restrict-mode button with its label key, icon resource and a
 * click handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class RestrictModeOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.RestrictMode",
                LogoResources = "ContextualViews/icons/128x128/installer-mode",
                OnClick = RootController.Instance.MenuBar.ShowRestrictMode,
                IsVisible = IsVisible(context, type)
            };
        }

        /// <summary>
        /// The arguments are not read; the returned predicate always gives false, so this button
        /// never appears.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

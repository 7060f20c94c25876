/*
 * Menu-bar option that builds the update button with its label key, icon resource and a click
 * handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class UpdateRvolutionOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.UpdateValvatro",
                LogoResources = "ContextualViews/icons/128x128/download-update",
                OnClick = RootController.Instance.MenuBar.UpdateRvolution,
                IsVisible = IsVisible(context, type)
            };

        }

        /// <summary>
        /// Context and type go unread; the returned predicate always yields false, so the button
        /// stays hidden.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

/*
 * Menu-bar option that builds the About button with its label key, icon resource and ShowAbout as
 * click handler. The handler is bound to the MenuBar instance current when the item is built, and
 * the visibility predicate always returns true, so the button shows in every context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class AboutOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.About",
                LogoResources = "ContextualViews/icons/128x128/about-valvatro",
                OnClick = RootController.Instance.MenuBar.ShowAbout,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => true;
        }
    }
}

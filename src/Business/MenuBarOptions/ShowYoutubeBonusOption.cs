/*
 * Menu-bar option that builds the YouTube-bonus-content button with its label key, icon resource
 * and a click handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class ShowYoutubeBonusOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.YoutubeBonusContent",
                LogoResources = "ContextualViews/icons/128x128/bonus-extras",
                OnClick = RootController.Instance.MenuBar.ShowYoutubeBonus,
                IsVisible = IsVisible(context, type)
            };
        }

        /// <summary>
        /// Both arguments are ignored; the predicate returns false on each call, so the button is
        /// never shown.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

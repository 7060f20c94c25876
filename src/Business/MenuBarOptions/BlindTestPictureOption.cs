/*
 * Menu-bar option that builds the blind-test-picture button, with no icon resource set and a click
 * handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class BlindTestPictureOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.BlindTestPicture",
                OnClick = RootController.Instance.MenuBar.LaunchBlindTestPicture,
                IsVisible = IsVisible(context, type)
            };
        }

        /// <summary>
        /// Context and type are ignored; the predicate returns false, so the button never shows.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

/*
 * Menu-bar option that builds the notifications-center button with its label key, icon resource
 * and a click handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class NotificationsCenterOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.NotificationsCenter",
                LogoResources = "ContextualViews/icons/128x128/notification-center",
                OnClick = RootController.Instance.MenuBar.ShowNotificationsCenter,
                IsVisible = IsVisible(context, type)
            };
        }

        /// <summary>
        /// Neither argument is read; the predicate returns false on every call, so the button is
        /// hidden in all contexts.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

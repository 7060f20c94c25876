/*
 * Menu-bar option that builds the contact-support button with its label key, icon resource and a
 * click handler bound to the MenuBar instance current when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class ContactSupportOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.ContactSupport",
                LogoResources = "ContextualViews/icons/128x128/contact-user-support",
                OnClick = RootController.Instance.MenuBar.ContactSupport,
                IsVisible = IsVisible(context, type)
            };
        }

        /// <summary>
        /// Context and type are ignored; the returned predicate gives false every time it is
        /// called, so the button stays hidden everywhere.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () => false;
        }
    }
}

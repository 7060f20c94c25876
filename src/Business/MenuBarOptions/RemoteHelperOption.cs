/*
 * Builds the remote-control helper button, whose click calls
 * CrossBarComponent.Instance.ShowRemoteHelper, with the same deferred IsVisible shape as the other
 * menu bar options.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class RemoteHelperOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.ShowTelHelper",
                LogoResources = "ContextualViews/icons/128x128/help-rc",
                OnClick = CrossBarComponent.Instance.ShowRemoteHelper,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The predicate ignores both arguments and all state and yields false on every call,
            // so this item is reported as not visible in any context.
            return () => { return false; };
        }
    }
}

/*
 * Builds the logout button that calls the crossbar's Disconnect. It is hidden only while the app
 * runs in Integrator behaviour.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DisconnectOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.Disconnect",
                LogoResources = "ContextualViews/icons/128x128/logout",
                OnClick = CrossBarComponent.Instance.Disconnect,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // No offline or read-only check applies here, and the context and item type are
                // ignored. Every other behaviour, including offline use, shows the button.
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Integrator)
                    return false;

                return true;
            };
        }
    }
}

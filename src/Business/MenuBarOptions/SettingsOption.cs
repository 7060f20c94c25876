/*
 * Builds the Settings button, whose click calls CrossBarComponent.Instance.ShowSettings.
 * Visibility does not depend on the menu context, only on global state read when the predicate
 * runs.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SettingsOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.Settings",
                LogoResources = "ContextualViews/icons/128x128/settings",
                OnClick = CrossBarComponent.Instance.ShowSettings,
                IsVisible = IsVisible(context, type)
            };
            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // An offline configuration hides settings regardless of the behaviour mode.
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }
                
                var currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;
                if (currentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase ||
                    currentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // Every context reaches this point once the configuration is online and the mode
                // is neither PublicShowcase nor ReadOnly. Other modes, such as Integrator,
                // therefore show the button.
                return true;
            };
        }
    }
}

/*
 * Builds the button that resets modules through CrossBarComponent.Instance.ResetModules. Unlike
 * the context-switched options, its visibility ignores the menu context. It depends instead on
 * ModulesComponent having focus, checked after the behaviour-mode and offline gates.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class ResetModulesOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.ResetModules",
                OnClick = CrossBarComponent.Instance.ResetModules,
                LogoResources = "ContextualViews/icons/128x128/reset-modules",
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // CurrentBehaviour is read twice here rather than cached. Either restricted mode
                // hides the button before the offline flag is even checked.
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase ||
                    RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                // The focus check runs last, so ModulesComponent.Instance is only touched once the
                // mode and connection gates have passed.
                if (!ModulesComponent.Instance.IsCurrentlyFocused())
                {
                    return false;
                }

                return true;
            };
        }
    }
}

/*
 * Builds the button that disables the selected module through the crossbar. It is visible only
 * online, outside read-only behaviour, and when ModulesComponent reports that the current
 * selection is a non-legacy module. A get-updates entry in a focused modules view is excluded
 * first.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DisableModuleOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.DisableModule",
                OnClick = CrossBarComponent.Instance.DisableModule,
                LogoResources = "ContextualViews/icons/128x128/disable-module",
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                // When the modules view has focus, the selected button is inspected first, so that
                // a get-updates entry never offers this option.
                if (ModulesComponent.Instance.IsCurrentlyFocused())
                {
                    ModuleButton button = ModulesComponent.Instance.GetCurrentlySelectedButton();

                    // A null selected button makes this comparison false, so it falls through to
                    // the final check.
                    if (button?.Action == ModuleActionType.GetUpdates)
                        return false;
                }

                // Also reached when the modules view is not focused; the result then depends only
                // on this call.
                return ModulesComponent.Instance.IsCurrentModuleSelectedNotLegacy();
            };
        }
    }
}

/*
 * Builds the crossbar's add-module button and decides when it shows. GetMenuBarItem sets the
 * label, the icon path and a click handler read from CrossBarComponent.Instance at build time,
 * then attaches the delegate from IsVisible. That delegate re-reads global state on every call, so
 * visibility tracks the current mode rather than the state when the item was built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class AddModuleOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.Add",
                OnClick = CrossBarComponent.Instance.AddModule,
                LogoResources = "ContextualViews/icons/128x128/add-module",
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                var moduleComponent = ModulesComponent.Instance;
                // Checked last, so the modules component is only asked about focus once the app is
                // known to be writable and online.
                if (!moduleComponent.IsCurrentlyFocused())
                    return false;

                return true;
            };
        }

        #endregion
    }
}

/*
 * Builds the button that turns child mode on through the crossbar. It is shown only when parental
 * control is configured but not yet active. DisableChildModeOption requires the opposite active
 * state, so the two never show together.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class EnableChildModeOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.EnableChildMode",
                LogoResources = "ContextualViews/icons/128x128/children",
                OnClick = CrossBarComponent.Instance.EnableChildMode,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (!RvolutionBusiness.Instance.IsParentalControlConfigured)
                    return false;

                // Already active means there is nothing to enable; the disable button covers this
                // state instead.
                if (RvolutionBusiness.Instance.IsParentalControlActive)
                    return false;

                return true;
            };
        }
    }
}

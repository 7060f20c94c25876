/*
 * Builds the create-category button and its visibility rule. The click handler is bound from
 * CrossBarComponent.Instance when the item is built. IsVisible captures the context in a delegate
 * that first rejects offline, read-only and ServerIsFirst states and then allows only module and
 * category buttons.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class CreateCategoryOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CustomCategory.CreateCategory",
                LogoResources = "ContextualViews/icons/128x128/create-category",
                OnClick = CrossBarComponent.Instance.CreateCategory,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                switch (RvolutionBusiness.Instance.CurrentBehaviour)
                {
                    case RvolutionBehaviourModeEnum.ReadOnly:
                    case RvolutionBehaviourModeEnum.ServerIsFirst:
                        return false;
                }

                // Both ModuleButton and CategoryButton show the item; any other context, for
                // example MovieButton, hides it.
                switch (context)
                {
                    case MenuBarContextsEnum.ModuleButton:
                    case MenuBarContextsEnum.CategoryButton:
                        return true;

                    default:
                        return false;
                }
            };
        }

        #endregion
    }
}

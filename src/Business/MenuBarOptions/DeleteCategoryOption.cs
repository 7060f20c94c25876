/*
 * Builds the delete-category button and the delegate that decides when it shows. The click handler
 * is read from CrossBarComponent.Instance at build time. The delegate captures the context and
 * re-reads the offline flag and behaviour mode on each call, so one item can switch between shown
 * and hidden as the mode changes.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DeleteCategoryOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CustomCategory.DeleteCategory",
                LogoResources = "ContextualViews/icons/128x128/delete-category",
                OnClick = CrossBarComponent.Instance.DeleteCategory,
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

                // Only a category button qualifies; a module button, which can show the
                // create-category item, does not show this one.
                if (context == MenuBarContextsEnum.CategoryButton)
                    return true;

                return false;
            };
        }

        #endregion
    }
}

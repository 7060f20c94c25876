/*
 * Builds the button that converts a custom category into a video type or back, shown only on
 * category buttons. Its label is fixed when GetMenuBarItem runs, from the selected button of the
 * topmost menu. Visibility is a delegate checked later against the current mode and the captured
 * context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using System;
using System.Linq;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class CategoryToVideoTypeOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            var label = "CustomCategory.CategoryToVideoType";
            // The last menu in Menus is taken as the topmost. With no menus or no selection, cat
            // is null and the ?? false keeps the category-to-video-type label; a selected button
            // whose IsVideoType is true switches to the reverse label.
            var cat = MenuManagerComponent.Instance.Menus.LastOrDefault()?.GetCurrentlySelectedButton();
            if (cat?.IsVideoType ?? false)
                label = "CustomCategory.VideoTypeToCategory";

            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = label,
                LogoResources = "ContextualViews/icons/128x128/CategoryOrVideoTypeConversion",
                OnClick = CrossBarComponent.Instance.CategoryToVideoTypeToggle,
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

                return context == MenuBarContextsEnum.CategoryButton;
            };
        }

        #endregion
    }
}

/*
 * Builds the button that edits the selected custom category through the crossbar's EditCategory
 * action. It is visible only online, outside parental-control-locked and read-only behaviour, and
 * when the item was built for a category button.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class EditCategoryOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CustomCategory.EditCategory",
                LogoResources = "ContextualViews/icons/128x128/edit-category",
                OnClick = CrossBarComponent.Instance.EditCategory,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                var business = RvolutionBusiness.Instance;

                if (business.Configuration.IsOffline)
                    return false;

                var mode = business.CurrentBehaviour;

                // Locked and read-only behaviours hide the button before the context is
                // considered.
                if (mode == RvolutionBehaviourModeEnum.ParentalControlLockedByBehaviour ||
                    mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Any context other than a category button hides it, so this item never appears on
                // media buttons.
                if (context != MenuBarContextsEnum.CategoryButton)
                    return false;

                return true;
            };
        }
    }
}

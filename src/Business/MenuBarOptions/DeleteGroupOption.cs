/*
 * Builds the crossbar menu-bar button that deletes the selected custom group, and decides when it
 * appears. GetMenuBarItem wires the click to the crossbar's DeleteSelected action and stores the
 * test returned by IsVisible. That test is a closure that rereads the shared RvolutionBusiness
 * state on each call, so it follows offline and behaviour changes made after the item was built.
 * The context it checks is fixed when the item is created.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DeleteGroupOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.DeleteGroup",
                LogoResources = "ContextualViews/icons/128x128/delete-group",
                OnClick = CrossBarComponent.Instance.DeleteSelected,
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

                // Parental-control locking and read-only behaviour both block removing a group;
                // every other behaviour falls through to the context check.
                if (mode == RvolutionBehaviourModeEnum.ParentalControlLockedByBehaviour ||
                    mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Only a custom group button offers this item.
                if (context != MenuBarContextsEnum.CustomGroupButton)
                    return false;

                return true;
            };
        }
    }
}

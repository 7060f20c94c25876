/*
 * Builds the delete-from-group button for movie and custom items inside a group menu. IsVisible
 * returns a delegate that, on each call, rules out offline, read-only and ServerIsFirst states. It
 * then requires one of three item contexts and finally checks that the last menu component's model
 * carries the Group code.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DeleteFromGroupOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.DeleteFromGroup",
                LogoResources = "ContextualViews/icons/128x128/delete-from-group",
                OnClick = CrossBarComponent.Instance.DeletefromGroup,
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

                // A movie in a group menu comes as MovieButton; MovieButtonInGroup is accepted
                // too, as in the other options.
                if (context != MenuBarContextsEnum.MovieButton && context != MenuBarContextsEnum.MovieButtonInGroup && context != MenuBarContextsEnum.CustomButton)
                    return false;

                var manager = MenuManagerComponent.Instance;

                // Each ?. step turns a missing manager, menu component or model into null, and
                // null compares unequal to MenuCode.Group, so any gap in the chain hides the item
                // instead of throwing.
                return manager?.LastMenuComponent?.MenuModel?.Code == MenuCode.Group;
            };
        }

        #endregion
    }
}

/*
 * Builds the Show subscription button, wired to CrossBarComponent.Instance.ShowSubscription.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class ShowSubscriptionOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.ShowSubscription",
                LogoResources = "ContextualViews/icons/128x128/show-subscription",
                OnClick = CrossBarComponent.Instance.ShowSubscription,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // Visibility follows only RvolutionBusiness.Instance.IsCurrentUserInTrialMode, read on
            // each call. The context, offline flag and behaviour mode play no part, so the button
            // can appear in any context while the user is in trial mode.
            return () => { return RvolutionBusiness.Instance.IsCurrentUserInTrialMode; };
        }
    }
}

/*
 * Builds the collection-switch button wired to CrossBarComponent.Instance.SwapServer. Visibility
 * ignores the context. It is decided from the online state, the behaviour mode and the user or
 * token status each time the predicate runs.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SwitchCollectionOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.SwapCollection",
                LogoResources = "ContextualViews/icons/256x256/change-collection",
                OnClick = CrossBarComponent.Instance.SwapServer,
                IsVisible = IsVisible(context, type)
            };
            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                var currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;
                if (currentBehaviour == RvolutionBehaviourModeEnum.Integrator)
                {
                    // We don't want to be able the integrator to change the collection
                    return false;
                }

                // Past the offline and Integrator gates, the button shows for admin or tester
                // users, or whenever any player token is registered; either condition alone is
                // enough. ReadOnly and PublicShowcase are not excluded here.
                return RvolutionBusiness.Instance.IsCurrentUserAdminOrTester || RvolutionBusiness.Instance.IsAnyRvolutionPlayerTokenRegistered;
            };
        }
    }
}

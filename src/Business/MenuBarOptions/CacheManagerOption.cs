/*
 * Builds the crossbar button that opens the cache manager, with its click handler taken from
 * CrossBarComponent.Instance at build time. Visibility does not depend on the context or type
 * passed in: the delegate from IsVisible re-reads the offline flag and behaviour mode each time it
 * is called.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class CacheManagerOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.CacheManager",
                LogoResources = "ContextualViews/icons/128x128/clear-cache",
                OnClick = CrossBarComponent.Instance.ShowCacheManager,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                // ReadOnly and ServerIsFirst both hide the button; any other mode leaves it
                // visible while online.
                switch (RvolutionBusiness.Instance.CurrentBehaviour)
                {
                    case RvolutionBehaviourModeEnum.ReadOnly:
                    case RvolutionBehaviourModeEnum.ServerIsFirst:
                        return false;
                }

                return true;
            };
        }

        #endregion
    }
}

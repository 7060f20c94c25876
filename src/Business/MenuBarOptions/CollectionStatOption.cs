/*
 * Builds the collection statistics button, whose click handler is read from
 * CrossBarComponent.Instance at build time. The visibility delegate from IsVisible returns true
 * whatever the context, type, offline flag or behaviour mode. The item therefore shows even
 * offline and in read-only mode, unlike the options that check RvolutionBusiness state.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class CollectionStatOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.CollectionStat",
                OnClick = CrossBarComponent.Instance.ShowCollectionStat,
                LogoResources = "ContextualViews/icons/128x128/collection-stats",
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                return true;
            };
        }

        #endregion
    }
}

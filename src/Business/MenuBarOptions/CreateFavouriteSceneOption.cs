/*
 * Builds the create-favourite-scene button with its label, a 96x96 icon path and a click handler
 * read from CrossBarComponent.Instance when the item is built, and attaches the delegate returned
 * by IsVisible.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class CreateFavouriteSceneOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.CreateFavouriteScene",
                LogoResources = "ContextualViews/icons/96x96/scenes-favorites-new",
                OnClick = CrossBarComponent.Instance.CreateFavouriteScene,
                IsVisible = IsVisible(context, type),
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                return false;
            };
        }

        #endregion
    }
}

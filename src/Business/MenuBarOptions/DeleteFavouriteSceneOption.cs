/*
 * Builds the delete-favourite-scene button, the counterpart of the associate option. Both require
 * an online state, a mode other than read-only or ServerIsFirst, and a FavouriteSceneButton
 * context, but this one shows only when the crossbar's source button already has text. The click
 * handler comes from CrossBarComponent.Instance when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class DeleteFavouriteSceneOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.DeleteFavouriteScene",
                LogoResources = "ContextualViews/icons/96x96/scenes-favorites-delete",
                OnClick = CrossBarComponent.Instance.DeleteFavouriteScene,
                IsVisible = IsVisible(context, type),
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

                if (context != MenuBarContextsEnum.FavouriteSceneButton)
                    return false;

                // The source is re-read from CrossBarComponent.Instance.Context on each call; a
                // null or non-FavouriteSceneButton source hides the item.
                if (!(CrossBarComponent.Instance.Context.Source is FavouriteSceneButton button))
                    return false;

                // For example, the text "Intro" shows delete and hides associate, while null,
                // empty or whitespace text does the reverse.
                return !string.IsNullOrWhiteSpace(button.Text);
            };
        }

        #endregion
    }
}

/*
 * Builds the button that renames a favourite scene through
 * CrossBarComponent.Instance.RenameFavouriteScene. Its visibility predicate reads live application
 * state each time it runs. In order, it checks the connection mode, the behaviour mode, the menu
 * context and the cross bar's current source element.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class RenameFavouriteSceneOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.RenameFavouriteScene",
                LogoResources = "ContextualViews/icons/96x96/scenes-favorites-rename",
                OnClick = CrossBarComponent.Instance.RenameFavouriteScene,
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
                if (currentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase ||
                    currentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // Only the favourite-scene context passes this gate; every other context is
                // rejected before the source element is inspected.
                if (context != MenuBarContextsEnum.FavouriteSceneButton)
                {
                    return false;
                }


                // The as cast yields null when the cross bar's current source is not a
                // FavouriteSceneButton. The null check short-circuits before Text is read. A scene
                // whose text is empty or whitespace-only, such as "  ", is not offered for
                // renaming.
                var favouriteSceneButton = CrossBarComponent.Instance.Context.Source as FavouriteSceneButton;
                return favouriteSceneButton != null && !string.IsNullOrWhiteSpace(favouriteSceneButton.Text);
            };
        }
    }
}

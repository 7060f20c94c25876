/*
 * Builds the button that adds the selected item to a group through the crossbar's GroupSelected
 * action. The visibility closure hides it when the app is offline or the behaviour is
 * parental-control-locked or read-only. Otherwise it allows only the movie and favourite-scene
 * contexts in its switch.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class GroupItemOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.GroupItem",
                LogoResources = "ContextualViews/icons/128x128/add-to-group",
                OnClick = CrossBarComponent.Instance.GroupSelected,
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

                // Grouping changes the library, so both locked and read-only behaviours hide the
                // button before the context is checked.
                if (mode == RvolutionBehaviourModeEnum.ParentalControlLockedByBehaviour ||
                    mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // TV show, season and episode contexts are absent, so only movie-related items,
                // including favourite-scene entries, offer grouping.
                switch (context)
                {
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.MovieButtonInMoviesWithFavoriteScenes:
                    case MenuBarContextsEnum.FavouriteSceneInMoviesWithFavoriteScenes:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

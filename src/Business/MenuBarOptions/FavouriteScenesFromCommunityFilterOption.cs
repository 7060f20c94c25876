/*
 * Builds a toggle for the menu bar that switches the favourite-scenes-from-community filter,
 * taking its change handler and on-state from the crossbar component. Visibility ignores the
 * context argument and offline state. The toggle shows when the behaviour is neither
 * parental-control-locked nor read-only and the last menu component is a
 * MoviesWithFavouritesScenesMenuComponent.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class FavouriteScenesFromCommunityFilterOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "SortFilter.FavouriteScenesFromCommunity",
                OnToggleValueChange = CrossBarComponent.Instance.FavouriteScenesFromCommunityChanged,
                IsOn = CrossBarComponent.Instance.IsFavouriteScenesFromCommunity,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // Behaviour is reread on every call, so a switch to read-only hides the toggle
                // without rebuilding the item.
                var mode = RvolutionBusiness.Instance.CurrentBehaviour;

                if (mode == RvolutionBehaviourModeEnum.ParentalControlLockedByBehaviour ||
                    mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // A type test on the last menu component decides this, not the context argument,
                // so the toggle follows whichever menu component is current.
                if (MenuManagerComponent.Instance.LastMenuComponent is MoviesWithFavouritesScenesMenuComponent)
                    return true;

                return false;
            };
        }
    }
}

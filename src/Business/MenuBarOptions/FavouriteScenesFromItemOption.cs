/*
 * Builds the button that shows the favourite scenes of the selected movie through the crossbar.
 * The visibility closure first requires online mode and a behaviour that is neither
 * parental-control-locked nor read-only. For movie contexts only, it then defers to
 * IsAvailableForThisMedia, which reads the crossbar's current source button and rejects containers
 * starting with "Blu-ray", "DVD" or "HD DVD".
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class FavouriteScenesFromItemOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.FavouriteScenesFromItem",
                LogoResources = "ContextualViews/icons/96x96/scenes-favorites",
                OnClick = CrossBarComponent.Instance.ShowFavouriteScenesFromItem,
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

                if (mode == RvolutionBehaviourModeEnum.ParentalControlLockedByBehaviour ||
                    mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Only movie synopsis and movie button contexts reach the media check; every other
                // context is hidden without inspecting the container.
                switch (context)
                {
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                        return IsAvailableForThisMedia();
                    default:
                        return false;
                }
            };
        }
        /// <summary>
        /// Returns true only for a Button whose Container is non-null and starts with none of
        /// "Blu-ray", "DVD" or "HD DVD". For example, "Blu-ray" fails the first test, "DVD-Video"
        /// fails the second, and a value such as "MKV" passes all three.
        /// </summary>
        private bool IsAvailableForThisMedia()
        {
            var button = CrossBarComponent.Instance.Context.Source as Button;

            if (button != null)
            {
                if (button.Container?.StartsWith("Blu-ray") == true)
                    return false;
            }

            if (button != null)
            {
                // A null Container makes this comparison null rather than false, so an unknown
                // container hides the item.
                if (button.Container?.StartsWith("DVD") == false)
                {
                    // This test is needed on its own, because "HD DVD" does not start with "DVD"
                    // and would otherwise pass.
                    if (button.Container?.StartsWith("HD DVD") == false)
                    {
                        return true;
                    }
                }
            }

            // Also reached when the crossbar source is not a Button.
            return false;
        }
    }
}

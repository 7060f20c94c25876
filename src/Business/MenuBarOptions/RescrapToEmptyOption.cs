/*
 * Builds the manual-scrape button wired to CrossBarComponent.Instance.ReScrapToEmptySelected. Like
 * the other options, it returns a lazy visibility predicate. That predicate requires an online
 * configuration, a behaviour mode other than PublicShowcase or ReadOnly, and one of three movie
 * contexts.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class RescrapToEmptyOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "UnscrapedView.ManualScrap",
                LogoResources = "ContextualViews/icons/128x128/create-without-identify",
                OnClick = CrossBarComponent.Instance.ReScrapToEmptySelected,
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

                // Read once into a local so both comparisons test the same value within one
                // evaluation.
                var currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;
                if (currentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase ||
                    currentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // Only the three movie contexts qualify. TV show and episode contexts, which
                // RescrapOption accepts, return false here, so those screens offer rescrape but
                // not this manual variant.
                switch (context)
                {
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

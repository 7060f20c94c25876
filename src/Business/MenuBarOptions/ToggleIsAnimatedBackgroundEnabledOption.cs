/*
 * Builds the animated-background toggle. It forwards changes to
 * CrossBarComponent.Instance.IsAnimatedBackgroundEnabledValueChanged and reads its state from
 * IsAnimatedBackgroundEnabled. The visibility predicate checks, in order, the offline flag,
 * whether the AnimatedBackgroundManager on RvolutionController reports backgrounds available, the
 * ReadOnly mode and finally the context.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class ToggleIsAnimatedBackgroundEnabledOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "ContextMenu.ToggleIsAnimatedBackgroundEnabled",
                OnToggleValueChange = CrossBarComponent.Instance.IsAnimatedBackgroundEnabledValueChanged,
                IsOn = CrossBarComponent.Instance.IsAnimatedBackgroundEnabled,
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

                // This check runs only when online, so the background manager is never queried in
                // offline mode.
                if (!RvolutionController.Instance.AnimatedBackgroundManager.IsAnimatedBackgroundsAvailable())
                {
                    return false;
                }
                
                // Only ReadOnly is excluded, so the toggle can still show in PublicShowcase mode.
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // Only the two synopsis contexts qualify; button contexts for the same movie or
                // episode return false.
                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.MovieSynopsis:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

/*
 * Builds the button that resets custom categories through
 * CrossBarComponent.Instance.ResetCategories. The visibility predicate re-reads the configuration
 * and behaviour mode on each call. It then accepts only the custom button and custom synopsis
 * contexts, so the button never shows on movie, series or karaoke screens.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class ResetCategoriesOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CustomCategory.ResetCategories",
                LogoResources = "ContextualViews/icons/128x128/reset-categories",
                OnClick = CrossBarComponent.Instance.ResetCategories,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // The offline check comes first, so in offline mode the behaviour mode is never
                // consulted.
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

                // CustomGroupButton is not listed, so custom groups fall to default and the button
                // stays hidden there.
                switch (context)
                {
                    case MenuBarContextsEnum.CustomSynopsis:
                    case MenuBarContextsEnum.CustomButton:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

/*
 * Builds the scrape-errors entry, whose click calls CrossBarComponent.Instance.ScasErorLoaderShow.
 * Its visibility ignores the menu context. It depends only on being online and outside the
 * PublicShowcase and ReadOnly modes.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class ScrapErrorsOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.ScrapErrors,
                Label = "MainToScrap.Empty",
                LogoResources = "ContextualViews/icons/128x128/x-to-identify",
                OnClick = CrossBarComponent.Instance.ScasErorLoaderShow,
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

                // Reached only after both gates pass; the context argument plays no part in the
                // outcome.
                return true;
            };
        }
    }
}

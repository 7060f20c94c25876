/*
 * Builds the delete-from-next-module button and its visibility delegate, which re-reads global
 * state on each call. The item is hidden when read-only or offline, or when the current menu lacks
 * a next showcase. It is also hidden for any context other than a movie, TV show season or custom
 * button.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DeleteFromNextModuleOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.DeleteFromNext",
                OnClick = CrossBarComponent.Instance.DeleteFromNextModule,
                LogoResources = "ContextualViews/icons/128x128/delete-from-next",
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                var manager = MenuManagerComponent.Instance;
                // This menu check runs before the context test, so it is evaluated even for
                // contexts that are then rejected.
                if (!manager.IsCurrentMenuContainsNextShowcase())
                    return false;

                // Unlike DeleteFromGroupOption, this test does not accept MovieButtonInGroup, so a
                // MovieButtonInGroup context hides the item.
                if (context != MenuBarContextsEnum.MovieButton &&
                    context != MenuBarContextsEnum.TvShowSeasonButton &&
                    context != MenuBarContextsEnum.CustomButton)
                    return false;

                return true;
            };
        }

        #endregion
    }
}

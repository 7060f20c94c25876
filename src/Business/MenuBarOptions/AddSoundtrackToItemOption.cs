/*
 * Builds the add-soundtrack button for crossbar items and its visibility test. The click handler
 * is taken from CrossBarComponent.Instance when the item is built. The delegate from IsVisible is
 * evaluated later and captures the context passed in, so one built item keeps answering for that
 * same context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class AddSoundtrackToItemOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.AddSoundtrackToItem",
                LogoResources = "ContextualViews/icons/128x128/add-soundtrack-to-item",
                OnClick = CrossBarComponent.Instance.ShowSoundtrackHelperWindow,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                // Offline and read-only both hide the item regardless of context; any other
                // behaviour mode falls through to the context check.
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Five button contexts enable the item; any other context, such as MediaButton or
                // MovieSynopsis, falls through to false.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.CustomGroupButton:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.CustomButton:
                        return true;
                }

                return false;
            };
        }

        #endregion
    }
}

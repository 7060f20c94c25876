/*
 * Builds the allow-for-children toggle shown on media, movie, TV show, group and custom items.
 * GetMenuBarItem picks the toggle's label by context and wires the change handler and initial
 * state from CrossBarComponent.Instance. IsVisible returns a delegate that hides the toggle
 * offline, in read-only mode, or outside its listed contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class AllowForChildrenOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The label depends only on context: CustomGroupButton gives the group key and
            // TvShowButton the TV show key. Every other context, for example MediaButton or
            // CustomSynopsis, falls back to the movie key.
            string key;
            if (context == MenuBarContextsEnum.CustomGroupButton)
                key = "CrossBar.AllowGroupForChildren";
            else if (context == MenuBarContextsEnum.TvShowButton)
                key = "CrossBar.AllowTvShowForChildren";
            else
                key = "CrossBar.AllowMovieForChildren";

            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Toggle,
                Label = key,
                OnToggleValueChange = CrossBarComponent.Instance.AllowForChildrenValueChanged,
                IsOn = CrossBarComponent.Instance.IsAllowedForChildren,
                IsVisible = IsVisible(context, type),
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Reached in any mode but read-only, including ServerIsFirst; the eight listed
                // contexts show the toggle and any other hides it.
                switch (context)
                {
                    case MenuBarContextsEnum.MediaButton:
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.CustomGroupButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.CustomButton:
                    case MenuBarContextsEnum.CustomSynopsis:
                        return true;

                    default:
                        return false;
                }
            };
        }

        #endregion
    }
}

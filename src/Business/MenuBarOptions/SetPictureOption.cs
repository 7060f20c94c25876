/*
 * Builds the Change picture button, wired to CrossBarComponent.Instance.SetPictureSelected.
 * GetMenuBarItem stores the Func returned by IsVisible without calling it. As a result, the
 * offline flag, behaviour mode and context are checked anew each time visibility is queried. The
 * gates reject in order: offline first, then PublicShowcase or ReadOnly, then any context outside
 * the whitelist.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SetPictureOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.ChangePicture",
                LogoResources = "ContextualViews/icons/128x128/change-the-picture",
                OnClick = CrossBarComponent.Instance.SetPictureSelected,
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

                // Cached in a local so both mode comparisons use the same reading.
                var currentBehaviour = RvolutionBusiness.Instance.CurrentBehaviour;
                if (currentBehaviour == RvolutionBehaviourModeEnum.PublicShowcase ||
                    currentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // The whitelist matches SeenButtonOption's and covers group contexts like
                // TvShowButton and CustomGroupButton besides single movies and episodes. For
                // example, a karaoke context that passes both mode gates still returns false at
                // default.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.CustomGroupButton:
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.TvShowSeasonButton:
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
    }
}

/*
 * Builds the button that starts a subtitle download for the selected item through the crossbar.
 * The visibility closure requires the app to be online and not read-only. It then allows only the
 * episode and movie contexts in its switch. The context is captured at creation, and the business
 * state is reread on each call.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DownloadSubtitlesOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.DownloadSubtitle",
                LogoResources = "ContextualViews/icons/128x128/download-subtitles",
                OnClick = CrossBarComponent.Instance.DownloadSubtitleSelected,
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

                // Parental-control-locked behaviour is not excluded here, unlike the delete, group
                // and category-link options.
                if (mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // Show, season, custom synopsis and favourite-scene contexts are absent from this
                // list, so they reach default and hide the item.
                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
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

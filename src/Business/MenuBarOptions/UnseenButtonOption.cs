/*
 * Builds the menu bar button that marks items as unseen, whose click goes to
 * CrossBarComponent.UnseenSelected. Visibility is computed each time the returned delegate runs
 * rather than when the item is built, so it follows later changes to offline mode and behaviour.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class UnseenButtonOption : IMenuBarOption { 

		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.UnSeen",
				LogoResources = "ContextualViews/icons/128x128/state-unseen",
				OnClick = CrossBarComponent.Instance.UnseenSelected,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate()
			{
				// Returning for offline mode
        if (RvolutionBusiness.Instance.Configuration.IsOffline)
          return false;

        // Read-only behaviour hides the button in every context.
        if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
					return false;

				// Only the listed movie, TV show, season, episode, custom and group contexts show
				// the button. Any other context falls through to false.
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
				}
				return false;
			};
		}
	}
}

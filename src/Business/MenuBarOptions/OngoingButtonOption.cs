/*
 * Builds the ongoing-state button for a selected movie, show, season or episode. Its predicate
 * runs when visibility is asked. It rejects offline use and ReadOnly mode, then accepts only the
 * seven listed movie and TV show contexts.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OngoingButtonOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.OnGoing",
				LogoResources = "ContextualViews/icons/128x128/state-ongoing",
				OnClick = CrossBarComponent.Instance.OnGoingSelected,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				if (RvolutionBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				// Only ReadOnly is excluded here; AnonymousReadOnly and other modes proceed to the
				// context switch.
				if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				// These are the same accepted contexts as the launch-trailer option, listed in a
				// different order.
				return context switch
				{
					MenuBarContextsEnum.MovieSynopsis => true,
					MenuBarContextsEnum.MovieButtonInGroup => true,
					MenuBarContextsEnum.TvShowButton => true,
					MenuBarContextsEnum.MovieButton => true,
					MenuBarContextsEnum.TvShowSeasonButton => true,
					MenuBarContextsEnum.TVShowEpisodeButton => true,
					MenuBarContextsEnum.TVShowEpisodeSynopsis => true,
					_ => false,
				};
			};
		}
	}
}

/*
 * Describes the launch-trailer button for the contextual menu bar: a localisation key, an icon
 * resource path, a click handler on the crossbar singleton, and a visibility predicate. The
 * predicate is evaluated only when called, so it reads the offline and behaviour state at that
 * moment. It then accepts only movie and TV show contexts.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class LaunchTrailerSelectedOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.LaunchTrailer",
				LogoResources = "ContextualViews/icons/128x128/trailer",
				OnClick = CrossBarComponent.Instance.LaunchTrailerSelected,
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
				// Only ReadOnly is rejected here; AnonymousReadOnly and every other mode go on to
				// the context switch.
				if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				return context switch
				{
					MenuBarContextsEnum.TvShowButton => true,
					MenuBarContextsEnum.TVShowEpisodeButton => true,
					MenuBarContextsEnum.TVShowEpisodeSynopsis => true,
					MenuBarContextsEnum.TvShowSeasonButton => true,
					MenuBarContextsEnum.MovieSynopsis => true,
					MenuBarContextsEnum.MovieButtonInGroup => true,
					MenuBarContextsEnum.MovieButton => true,
					_ => false,
				};
			};
		}
	}
}

/*
 * Builds the play-favourite-scene button. It shows when online, outside both read-only modes, for
 * the favourite scene context, and only when the crossbar's current source is a
 * FavouriteSceneButton.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public class PlayFavouriteSceneOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.PlayFavouriteScene",
				LogoResources = "ContextualViews/icons/96x96/scenes-favorites-play",
				OnClick = CrossBarComponent.Instance.PlayFavouriteScene,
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
				switch (RvolutionBusiness.Instance.CurrentBehaviour)
				{
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				// The context value and the runtime type of the crossbar source must both agree;
				// if either fails, the result is false.
				if (context != MenuBarContextsEnum.FavouriteSceneButton)
				{
					return false;
				}
				// The source is read each time the predicate runs, not when the item was built.
				if (CrossBarComponent.Instance.Context.Source is FavouriteSceneButton)
				{
					return true;
				}
				return false;
			};
		}
	}
}

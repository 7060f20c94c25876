/*
 * Builds the play-group button with its label, icon and the crossbar's group playlist handler; its
 * visibility predicate always returns false.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class PlayGroupOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.Play",
				LogoResources = "ContextualViews/icons/128x128/play-group",
				OnClick = CrossBarComponent.Instance.PlayGroupPlaylist,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// No state is read, so the button reports itself hidden in every context and mode.
			return delegate
			{
				return false;
			};
		}
	}
}

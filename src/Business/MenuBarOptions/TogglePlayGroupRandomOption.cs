/*
 * Builds the menu bar toggle for random group playback, wired to CrossBarComponent's random
 * handler and random state.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class TogglePlayGroupRandomOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "Groups.PlayRandom",
				OnToggleValueChange = CrossBarComponent.Instance.GroupPlaylistRandomChanged,
				IsOn = CrossBarComponent.Instance.IsGroupPlaylistRandom,
				IsVisible = IsVisible(context, type)
			};
		}

		/// <summary>
		/// The delegate ignores context and type and returns false, so this item reports itself
		/// hidden in every context.
		/// </summary>
		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{

				return false;
			};
		}
	}
}

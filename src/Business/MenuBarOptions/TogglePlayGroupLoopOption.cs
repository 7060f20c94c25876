/*
 * Builds the menu bar toggle for looping a group playlist, wired to CrossBarComponent's loop
 * handler and loop state.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class TogglePlayGroupLoopOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "Groups.PlayLoop",
				OnToggleValueChange = CrossBarComponent.Instance.GroupPlaylistLoopingChanged,
				IsOn = CrossBarComponent.Instance.IsGroupPlaylistLoop,
				IsVisible = IsVisible(context, type)
			};
		}

		/// <summary>
		/// Context and type are ignored, and the delegate returns false, so the item reports itself
		/// invisible in every context.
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

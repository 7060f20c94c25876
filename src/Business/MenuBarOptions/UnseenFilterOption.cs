/*
 * Builds the menu bar toggle that filters to unseen items, bound to CrossBarComponent's unseen
 * state and change handler. The toggle is shown only when the newest open menu allows filtering
 * and is not a movies, TV series or custom list menu.
 */
using System;
using System.Linq;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class UnseenFilterOption : IMenuBarOption {
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "SortFilter.Unseen",
				OnToggleValueChange = CrossBarComponent.Instance.UnseenValueChanged,
				IsOn = CrossBarComponent.Instance.IsUnSeenOn,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate ()
			{
				// The last entry of Menus is taken as the current menu. With no menus open, the
				// toggle is hidden.
				var currentMenu = MenuManagerComponent.Instance.Menus.LastOrDefault();

				if (currentMenu == null)
					return false;

				if (currentMenu.CanFilterButtons == false)
					return false;

				// Movies, TV series and custom list menus hide the toggle even when they allow
				// filtering.
				if (currentMenu.MenuModel.Name == Rvolution.Api.Common.MenuName.Movies ||
					currentMenu.MenuModel.Name == Rvolution.Api.Common.MenuName.TVSeries ||
					currentMenu.MenuModel.Name == Rvolution.Api.Common.MenuName.CustomList)
				{
					return false;
				}

				return true;
			};
		}
	}
}

/*
 * Builds a toggle for the ongoing filter whose on state and change handler come from the crossbar
 * singleton. Unlike the action buttons, it ignores offline and behaviour modes and depends only on
 * the most recently opened menu.
 */
using System;
using System.Linq;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OngoingFilterOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "SortFilter.Ongoing",
				OnToggleValueChange = CrossBarComponent.Instance.OngoingValueChanged,
				IsOn = CrossBarComponent.Instance.IsOnGoingOn,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// LastOrDefault gives null when no menu is open, which hides the toggle instead of
				// throwing.
				BaseMenuComponent baseMenuComponent = MenuManagerComponent.Instance.Menus.LastOrDefault();
				if (baseMenuComponent == null)
				{
					return false;
				}
				if (!baseMenuComponent.CanFilterButtons)
				{
					return false;
				}
				// The three on-sale sliders are excluded even when they allow filtering.
				if (baseMenuComponent.MenuModel.Name == MenuName.TVShowsOnSaleSlider || baseMenuComponent.MenuModel.Name == MenuName.MoviesOnSaleSlider || baseMenuComponent.MenuModel.Name == MenuName.VideoLibraryOnSaleSlider)
				{
					return false;
				}
				return true;
			};
		}
	}
}

/*
 * Builds the move-category button and decides when it shows: online, outside both read-only modes,
 * on a category button, and when the last opened menu is sorted by position or has no saved sort.
 * The sort test looks up the shared helper dictionary by the last menu's name each time the
 * predicate runs, so it follows the current sort choice.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MoveCategoryOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CustomCategory.MoveCategory",
				LogoResources = "ContextualViews/icons/128x128/move-a-category",
				OnClick = CrossBarComponent.Instance.MoveCategory,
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
				// Default is written first, but C# still matches the two read-only cases below by
				// value; every other mode takes this branch.
				default:
					if (context == MenuBarContextsEnum.CategoryButton)
					{
						if (IsCategoryMoveAvailableWithThisSortingMethod())
						{
							return true;
						}
						return false;
					}
					return false;
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
			};
		}

		/// <summary>
		/// A missing dictionary entry or a blank sort leaves the category movable. For example, a
		/// saved sort equal to the ByPosition name returns true, and any other sort name returns
		/// false.
		/// </summary>
		private bool IsCategoryMoveAvailableWithThisSortingMethod()
		{
			string sort = null;
			if (FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ContainsKey(MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel?.Name.ToString()))
			{
				sort = FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Name.ToString()].Sort;
			}
			if (string.IsNullOrWhiteSpace(sort) || sort == SortMethods.ByPosition.ToString())
			{
				return true;
			}
			return false;
		}
	}
}

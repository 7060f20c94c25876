/*
 * Builds the multi-selection remove-from-group button with the same visibility rules as
 * add-to-group. It must be online and not read-only, and either the context is a custom group
 * button or the custom groups slider is the last menu.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MultipleRemoveFromGroupOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.RemoveFromGroup",
				LogoResources = "ContextualViews/icons/128x128/multiple-remove",
				OnClick = CrossBarComponent.Instance.MultipleRemoveFromGroup,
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
				// The read-only cases below still route those two modes to false; every other mode
				// reaches this branch.
				default:
					if (context == MenuBarContextsEnum.CustomGroupButton)
					{
						return true;
					}
					// Any null link in the menu chain gives a null code, so this comparison fails.
					if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel?.Code == MenuCode.CustomGroupsSlider)
					{
						return true;
					}
					return false;
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
			};
		}
	}
}

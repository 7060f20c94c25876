/*
 * Builds the multi-selection mark-as-seen button. It is visible in any context when online,
 * outside both read-only modes, and not on the LearnToPanic menu.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public class MultipleSetStateAsSeenOperationOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.MultipleSetStateAsSeenOperation",
				LogoResources = "ContextualViews/icons/128x128/multiple-selection-seen-state",
				OnClick = CrossBarComponent.Instance.MultipleSetStateAsSeenOperation,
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
				// Only the two read-only modes return here; the switch has no default, so other
				// modes continue.
				switch (RvolutionBusiness.Instance.CurrentBehaviour)
				{
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				// When the menu manager or its last menu is null, the lifted comparison is false
				// and the button stays visible.
				if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel.Code == MenuCode.LearnToPanic)
				{
					return false;
				}
				return true;
			};
		}
	}
}

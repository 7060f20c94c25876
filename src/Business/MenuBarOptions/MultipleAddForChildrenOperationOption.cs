/*
 * Builds the multi-selection add-for-children button. It is visible in any context while online,
 * outside both read-only modes, and when the last menu is not LearnToPanic.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public class MultipleAddForChildrenOperationOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.MultipleAddForChildrenOperation",
				LogoResources = "ContextualViews/icons/128x128/multiple-selection-add-children",
				OnClick = CrossBarComponent.Instance.MultipleAddForChildrenOperation,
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
				// This switch has no default, so modes other than the two read-only ones fall
				// through to the menu check.
				switch (RvolutionBusiness.Instance.CurrentBehaviour)
				{
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				// If the menu manager or its last menu is null, the chain yields null, which does
				// not equal LearnToPanic, so the button stays visible.
				if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel.Code == MenuCode.LearnToPanic)
				{
					return false;
				}
				return true;
			};
		}
	}
}

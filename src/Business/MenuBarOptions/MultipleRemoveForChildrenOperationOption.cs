/*
 * Builds the multi-selection remove-for-children button. It is visible in any context when online,
 * outside both read-only modes and away from the LearnToPanic menu, and only once parental control
 * is configured.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public class MultipleRemoveForChildrenOperationOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.MultipleRemoveForChildrenOperation",
				LogoResources = "ContextualViews/icons/128x128/multiple-selection-remove-children",
				OnClick = CrossBarComponent.Instance.MultipleRemoveForChildrenOperation,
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
				// A null menu manager or last menu makes the compared code null, which is not
				// LearnToPanic, so evaluation moves on.
				if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel.Code == MenuCode.LearnToPanic)
				{
					return false;
				}
				// This check runs last, so the offline, mode and menu tests short-circuit before
				// the parental control state is read.
				if (!RvolutionBusiness.Instance.IsParentalControlConfigured)
				{
					return false;
				}
				return true;
			};
		}
	}
}

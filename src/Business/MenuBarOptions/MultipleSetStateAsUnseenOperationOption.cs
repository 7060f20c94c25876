/*
 * Builds the multi-selection mark-as-unseen button. Its visibility rules match the mark-as-seen
 * option: online, in neither read-only mode, and not on the LearnToPanic menu.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public class MultipleSetStateAsUnseenOperationOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.MultipleSetStateAsUnseenOperation",
				LogoResources = "ContextualViews/icons/128x128/multiple-selection-unseen-state",
				OnClick = CrossBarComponent.Instance.MultipleSetStateAsUnseenOperation,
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
				// Modes other than ReadOnly and AnonymousReadOnly drop out of this default-less
				// switch to the menu check.
				switch (RvolutionBusiness.Instance.CurrentBehaviour)
				{
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				// A missing menu manager or last menu yields a null code, which never equals
				// LearnToPanic, so true follows.
				if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel.Code == MenuCode.LearnToPanic)
				{
					return false;
				}
				return true;
			};
		}
	}
}

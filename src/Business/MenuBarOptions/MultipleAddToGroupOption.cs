/*
 * Builds the multi-selection add-to-group button. It shows when online and outside both read-only
 * modes, provided either the context is a custom group button or the last opened menu is the
 * custom groups slider.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MultipleAddToGroupOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.AddToGroup",
				LogoResources = "ContextualViews/icons/128x128/multiple-add",
				OnClick = CrossBarComponent.Instance.MultipleAddToGroup,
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
				// Although default is written first, the ReadOnly and AnonymousReadOnly cases
				// still match by value; all other modes come here.
				default:
					if (context == MenuBarContextsEnum.CustomGroupButton)
					{
						return true;
					}
					// A null menu manager, last menu or model makes the code null, so this test
					// fails and false follows.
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

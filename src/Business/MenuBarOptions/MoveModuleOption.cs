/*
 * Builds the move-module button. It shows only outside ReadOnly mode, while online, and while the
 * modules component reports focus; the context and item type are not used.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MoveModuleOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Modules.MoveModule",
				LogoResources = "ContextualViews/icons/128x128/move-module",
				OnClick = CrossBarComponent.Instance.MoveModule,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				if (RvolutionBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				// Focus is read each time the predicate runs, so the button follows the view that
				// holds focus at that moment.
				if (!ModulesComponent.Instance.IsCurrentlyFocused())
				{
					return false;
				}
				return true;
			};
		}
	}
}

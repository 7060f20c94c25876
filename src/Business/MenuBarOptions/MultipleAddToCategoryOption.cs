/*
 * Builds the multi-selection add-to-category button, shown only when online, outside both
 * read-only modes, and when the crossbar context is a category button. It uses the same
 * multiple-add icon as the add-to-group option.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MultipleAddToCategoryOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Category.AddToCategory",
				LogoResources = "ContextualViews/icons/128x128/multiple-add",
				OnClick = CrossBarComponent.Instance.MultipleAddToCategory,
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
				// Context is the only per-item test; the item type argument is not read.
				return context == MenuBarContextsEnum.CategoryButton;
			};
		}
	}
}

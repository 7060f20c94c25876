/*
 * Builds the multi-selection remove-from-category button. It shows only when online, outside both
 * read-only modes, and when the context is a category button, which are the add-to-category rules
 * with a different label, icon and handler.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MultipleRemoveFromCategoryOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Category.RemoveFromCategory",
				LogoResources = "ContextualViews/icons/128x128/multiple-remove",
				OnClick = CrossBarComponent.Instance.MultipleRemoveFromCategory,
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
				// With no default branch, any mode other than the two read-only ones continues to
				// the context test.
				switch (RvolutionBusiness.Instance.CurrentBehaviour)
				{
				case RvolutionBehaviourModeEnum.ReadOnly:
				case RvolutionBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				return context == MenuBarContextsEnum.CategoryButton;
			};
		}
	}
}

/*
 * Builds the menu bar button for renaming a group, whose click calls
 * CrossBarComponent.UpdateGroup. Visibility is rechecked each time the returned delegate runs.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class UpdateGroupOption : IMenuBarOption {
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.RenameGroup",
				LogoResources = "ContextualViews/icons/128x128/rename-group",
				OnClick = CrossBarComponent.Instance.UpdateGroup,
				IsVisible = IsVisible(context, type)
			};
		}

    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
    {
        return delegate()
        {
            if (RvolutionBusiness.Instance.Configuration.IsOffline)
                return false;

            // Read-only and Volume behaviours hide the button. Other behaviours go on to the
            // context check.
            switch (RvolutionBusiness.Instance.CurrentBehaviour)
            {
                case RvolutionBehaviourModeEnum.ReadOnly:
                case RvolutionBehaviourModeEnum.Volume:
                    return false;
            }

            // Only the custom group button context shows the button; every other context returns
            // false.
            if (context == MenuBarContextsEnum.CustomGroupButton)
                return true;

            return false;
        };
    }
	}
}

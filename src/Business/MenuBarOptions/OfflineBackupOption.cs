/*
 * Builds the offline-mode button with its label, icon and crossbar click handler, but its
 * predicate ignores context, item type and state.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OfflineBackupOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.OfflineMode",
				LogoResources = "ContextualViews/icons/128x128/offline-mode",
				OnClick = CrossBarComponent.Instance.OfflineBackup,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Constant false: whenever the predicate is asked, the item reports itself hidden.
			return () => false;
		}
	}
}

using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Valvatro.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	/// <summary>
	/// Bulk "mark as unseen" button. Its rules match the "mark as seen" option.
	/// </summary>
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
				if (ValvatroBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				switch (ValvatroBusiness.Instance.CurrentBehaviour)
				{
				case ValvatroBehaviourModeEnum.ReadOnly:
				case ValvatroBehaviourModeEnum.AnonymousReadOnly:
					return false;
				}
				// MenuModel is read without "?.", so a null MenuModel throws. A null manager or
				// component gives null, which is not LearnToPanic, and the button shows.
				if (MenuManagerComponent.Instance?.LastMenuComponent?.MenuModel.Code == MenuCode.LearnToPanic)
				{
					return false;
				}
				return true;
			};
		}
	}
}

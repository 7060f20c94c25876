/*
 * Builds the custom-video filter toggle, whose change handler and initial state come from
 * CrossBarComponent.Instance. Visibility depends only on the topmost open menu, the last entry of
 * MenuManagerComponent.Instance.Menus. It does not depend on the offline flag, the behaviour mode
 * or the context passed in.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;
using System.Linq;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class CustomVideoFilterOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "SortFilter.CustomVideo",
                OnToggleValueChange = CrossBarComponent.Instance.CustomVideoValueChanged,
                IsOn = CrossBarComponent.Instance.IsCustomVideoOn,
                IsVisible = IsVisible(context, type),
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                // With no open menus, LastOrDefault yields null and the toggle hides. It also
                // hides when that menu cannot filter its buttons or is the custom category menu.
                var menu = MenuManagerComponent.Instance.Menus.LastOrDefault();
                if (menu == null)
                    return false;

                if (!menu.CanFilterButtons)
                    return false;

                if (menu.MenuModel.Name == MenuName.CustomCategory)
                    return false;

                return true;
            };
        }

        #endregion
    }
}

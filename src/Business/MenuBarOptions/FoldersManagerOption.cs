/*
 * Builds the button that opens the folders manager through the crossbar. Visibility ignores the
 * context and item type, so the button shows wherever the menu bar offers it, provided the
 * behaviour is not read-only and the app is online. Parental-control locking does not hide it.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class FoldersManagerOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.FoldersManager",
                OnClick = CrossBarComponent.Instance.ShowFoldersManager,
                LogoResources = "ContextualViews/icons/128x128/add-module",
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // Read-only is tested before offline; both simply hide the button, so the order
                // does not change the result.
                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                return true;
            };
        }
    }
}

/*
 * Builds the current-tasks entry of the crossbar, which uses the Tasks item type with a no-tasks
 * label and a click handler from CrossBarComponent.Instance. Its visibility delegate hides the
 * entry only when offline or in read-only mode. ServerIsFirst, which hides several other options,
 * leaves it shown, and context is not consulted.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class CurrentTasksOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Tasks,
                Label = "CrossBar.NoTasks",
                OnClick = CrossBarComponent.Instance.ShowCurrentTasks,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                return true;
            };
        }

        #endregion
    }
}

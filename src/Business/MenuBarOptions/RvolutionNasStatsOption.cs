/*
 * Builds the NAS statistics button wired to CrossBarComponent.Instance.ShowNasStats.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class RvolutionNasStatsOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.NasStats",
                LogoResources = "ContextualViews/icons/128x128/nas-stats",
                OnClick = CrossBarComponent.Instance.ShowNasStats,
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The predicate consults no state at all and yields true for every context and every
            // mode, including offline and ReadOnly, so wherever this option is placed it is
            // reported visible.
            return () =>
            {
                return true;
            };
        }
    }
}

/*
 * Builds the button that selects a showcased module through
 * CrossBarComponent.Instance.SelectShowcasedModule. It is visible only outside ReadOnly mode,
 * while online, and when the main menu is the current one.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class SelectShowcasedModuleOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            MenuBarItem menuBarItem = new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.SelectShowcasedModule",
                OnClick = CrossBarComponent.Instance.SelectShowcasedModule,
                LogoResources = "ContextualViews/icons/128x128/add-module-in-showcase",
                IsVisible = IsVisible(context, type)
            };

            return menuBarItem;
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // The && chain short-circuits left to right, so the menu manager is queried only
                // once the mode and offline checks pass. PublicShowcase is not excluded here, and
                // the context argument is ignored.
                return RvolutionBusiness.Instance.CurrentBehaviour != RvolutionBehaviourModeEnum.ReadOnly &&
                       !RvolutionBusiness.Instance.Configuration.IsOffline &&
                       MenuManagerComponent.Instance.IsCurrentMenuIsMainMenu;
            };
        }
    }
}

/*
 * Builds the crossbar button that opens the button appearance manager. The click handler is read
 * from CrossBarComponent.Instance when the item is built. IsVisible returns a delegate, evaluated
 * on demand, that ignores both context and type and depends only on global state.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class ButtonAppearanceManagerOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.ButtonAppearanceManager",
                LogoResources = "ContextualViews/icons/128x128/appearance-of-the-covers",
                OnClick = CrossBarComponent.Instance.ShowButtonAppearanceManager,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

                // Offline, read-only and ServerIsFirst hide the button; every other behaviour mode
                // shows it in any context.
                switch (RvolutionBusiness.Instance.CurrentBehaviour)
                {
                    case RvolutionBehaviourModeEnum.ReadOnly:
                    case RvolutionBehaviourModeEnum.ServerIsFirst:
                        return false;
                }

                return true;
            };
        }

        #endregion
    }
}

/*
 * Builds the update-source chooser item for the crossbar. Unlike the plain buttons, it uses its
 * own item type, leaves the label empty and sets no OnClick. Its visibility delegate ignores
 * context and hides the item only when offline or in read-only or ServerIsFirst mode.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class ChooseUpdateSourceOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // Only the item type, label, icon path and visibility are given; the other MenuBarItem
            // members keep whatever defaults the model defines.
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.ChooseUpdateSourceButton,
                Label = "",
                LogoResources = "ContextualViews/icons/128x128/download-update",
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return delegate
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                    return false;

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

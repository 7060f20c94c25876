/*
 * Builds the button that starts identification through the crossbar's StartScas action. It is
 * visible whenever the app is online and the behaviour is not read-only.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class IdentifyOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.SCRAP",
                LogoResources = "ContextualViews/icons/128x128/start-identification",
                OnClick = CrossBarComponent.Instance.StartScas,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                var business = RvolutionBusiness.Instance;

                if (business.Configuration.IsOffline)
                    return false;

                var mode = business.CurrentBehaviour;

                // Parental-control-locked behaviour still shows this button; only read-only hides
                // it.
                if (mode == RvolutionBehaviourModeEnum.ReadOnly)
                    return false;

                // The context and item type are ignored, so once the app is online and writable
                // the item shows in every context it is offered in.
                return true;
            };
        }
    }
}

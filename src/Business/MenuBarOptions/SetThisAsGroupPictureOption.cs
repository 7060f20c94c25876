/*
 * Menu-bar option that builds the set-this-as-group-picture button, bound to the MenuBar instance
 * current when the item is built. Visibility requires being online, a behaviour mode other than
 * ReadOnly or Standard, and the movie-button-in-group context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class SetThisAsGroupPictureOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.SetThisAsGroupPicture",
                LogoResources = "ContextualViews/icons/128x128/change-the-picture",
                OnClick = RootController.Instance.MenuBar.SetThisAsGroupPicture,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The closure captures context and re-reads the offline flag and current behaviour on
            // every call, so visibility follows later changes to either.
            return () =>
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                // ReadOnly and Standard return false; every other mode goes on to the context
                // switch.
                switch (RvolutionBusiness.Instance.CurrentBehaviour)
                {
                    case RvolutionBehaviourModeEnum.ReadOnly:
                    case RvolutionBehaviourModeEnum.Standard:
                        return false;
                }

                // Only MovieButtonInGroup returns true; for example, the same online, permitted
                // mode in any other context gives false.
                switch (context)
                {
                    case MenuBarContextsEnum.MovieButtonInGroup:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}

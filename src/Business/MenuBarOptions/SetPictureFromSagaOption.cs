/*
 * Menu-bar option that builds the set-picture-from-saga button, bound to the MenuBar instance
 * current when the item is built. Its visibility predicate shows the button only online, outside
 * ReadOnly and Standard behaviour, and in the movie-button-in-group context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class SetPictureFromSagaOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.SetPictureFromSaga",
                LogoResources = "ContextualViews/icons/128x128/change-the-picture",
                OnClick = RootController.Instance.MenuBar.SetPictureFromSagaSelected,
                IsVisible = IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            // The checks run each time the predicate is called, so they read the offline flag and
            // behaviour mode as they are then, not as they were when the item was built.
            return () =>
            {
                if (RvolutionBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                // ReadOnly and Standard hide the button; any other mode falls through to the
                // context check.
                switch (RvolutionBusiness.Instance.CurrentBehaviour)
                {
                    case RvolutionBehaviourModeEnum.ReadOnly:
                    case RvolutionBehaviourModeEnum.Standard:
                        return false;
                }

                // Only MovieButtonInGroup shows it; for example, online, in a mode other than
                // ReadOnly or Standard, with that context, the result is true.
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

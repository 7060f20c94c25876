/*
 * Builds the button that associates a favourite scene, shown only on an empty favourite-scene
 * slot. IsVisible's delegate requires an online state, a mode other than read-only or
 * ServerIsFirst, and a FavouriteSceneButton context, then inspects the crossbar's current source
 * button. It mirrors the delete option, which shows when the same button has text.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    public class AssociateFavouriteSceneOption : IMenuBarOption
    {
        #region IMenuBarOption

        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.AssociateFavouriteScene",
                LogoResources = "ContextualViews/icons/96x96/scenes-favorites-own",
                OnClick = CrossBarComponent.Instance.AssociateFavouriteScene,
                IsVisible = IsVisible(context, type),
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

                if (context != MenuBarContextsEnum.FavouriteSceneButton)
                    return false;

                // A null source, or one of another type, fails the pattern and hides the item.
                if (!(CrossBarComponent.Instance.Context.Source is FavouriteSceneButton button))
                    return false;

                // Null, empty or whitespace-only text counts as an unassigned slot; for example,
                // text of two spaces shows this item and hides the delete one.
                return string.IsNullOrWhiteSpace(button.Text);
            };
        }

        #endregion
    }
}

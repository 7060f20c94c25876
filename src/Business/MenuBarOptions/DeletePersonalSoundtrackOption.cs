/*
 * Offers a button that removes the personal soundtrack attached to the item selected in the
 * crossbar. Unlike most options, its visibility ignores the context it receives. Each time the
 * test runs, it inspects the crossbar's current context source instead. That source must be a
 * Button with a non-empty PersonalSoundtrackId, and the app must be online and not read-only.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    internal class DeletePersonalSoundtrackOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.DeletePersonalSoundtrack",
                LogoResources = "ContextualViews/icons/128x128/delete-soundtrack",
                OnClick = CrossBarComponent.Instance.DeletePersonalSoundtrackForSelected,
                IsVisible = IsVisible(context, type)
            };
        }
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // A source of any other type, or a null source, gives a null button and the item
                // stays hidden.
                var button = CrossBarComponent.Instance.Context.Source as Button;

                if (button != null)
                {
                    var business = RvolutionBusiness.Instance;

                    if (business.Configuration.IsOffline)
                        return false;

                    var mode = business.CurrentBehaviour;

                    // Parental-control-locked behaviour is not checked here, so read-only is the
                    // only behaviour that hides it.
                    if (mode == RvolutionBehaviourModeEnum.ReadOnly)
                        return false;

                    // A null or empty soundtrack id means there is nothing to delete, so control
                    // drops to the final false.
                    if(!string.IsNullOrEmpty(button.PersonalSoundtrackId))
                        return true;
                }

                return false;
            };
        }
    }
}

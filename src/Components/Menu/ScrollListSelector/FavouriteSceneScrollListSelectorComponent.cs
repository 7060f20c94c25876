/*
 * Highlight selector bound to favourite scene buttons in the favourite scenes menu.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    public class FavouriteSceneScrollListSelectorComponent : AbstractScrollListSelectorComponent<FavouriteSceneButton, FavouriteScenesMenuComponent>
    {

    }
}

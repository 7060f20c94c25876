/*
 * Scroll list binding favourite scene buttons to the favourite scenes menu.
 */
namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListFavouriteScenes : ScrollListComponent<Rvolution.Api.Common.FavouriteSceneButton, FavouriteScenesMenuComponent>
    { }
}

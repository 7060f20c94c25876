/*
 * Scroll list of vertical search results backed by the search menu.
 */
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Search;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListVerticalSearchResults : ScrollListComponent<VerticalSearchResultModel, SearchMenuComponent> { }
}

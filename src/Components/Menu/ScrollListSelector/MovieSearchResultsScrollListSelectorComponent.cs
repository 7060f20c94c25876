using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    /// <summary>
    ///     Représente la bordure dorée qui attire l'attetion sur l'élément selectionné.
    /// </summary>
    class MovieSearchResultsScrollListSelectorComponent : AbstractScrollListSelectorComponent<ShowcaseModuleElement, SearchMenuComponent>
    {
    }
}

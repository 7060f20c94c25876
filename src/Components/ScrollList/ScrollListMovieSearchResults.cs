using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using UnityEngine.Events;

namespace Assets.Scripts.Components.ScrollList
{
    /// <summary>
    /// Composant ListComponent de la vue Recherche, affiche les images des résultats de recherches (films)
    /// </summary>
    public class ScrollListMovieSearchResults : ScrollListComponent<ShowcaseModuleElement, SearchMenuComponent>
    {

    }
}

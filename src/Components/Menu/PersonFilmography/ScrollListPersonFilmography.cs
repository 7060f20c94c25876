/*
 * Generic scroll list bound to showcase elements with the filmography menu as data context, adding
 * nothing.
 */
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.ScrollList;

namespace Assets.Scripts.Components.Menu.PersonFilmography
{
    public class ScrollListPersonFilmography : ScrollListComponent<ShowcaseModuleElement, PersonFilmographyMenuComponent>
    {
    }
}

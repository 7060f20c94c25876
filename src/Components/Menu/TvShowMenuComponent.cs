/*
 * Showcase menu used for TV shows, with every behaviour inherited unchanged.
 */
using Assets.Scripts.Components.Menu.Showcase;

namespace Assets.Scripts.Components.Menu
{
    public class TvShowMenuComponent : ShowcaseMenuComponent
    {
        
    }
}

/*
 * Highlight selector bound to showcase elements of the showcase menu, adding nothing.
 */
using UnityEngine;
using Assets.Scripts.Components.Menu.Showcase;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    public class ShowcaseScrollListSelectorComponent : AbstractScrollListSelectorComponent<ShowcaseModuleElement, ShowcaseMenuComponent>
    {

    }
}

/*
 * Behaves exactly as the showcase menu it inherits, adding nothing.
 */
using Assets.Scripts.Components.Menu.Showcase;
using UnityEngine;

namespace Assets.Scripts.Components.Menu
{
    public class SagaMenuComponent : ShowcaseMenuComponent
    {

    }
}

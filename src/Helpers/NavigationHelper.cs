/*
 * Sets one explicit navigation neighbour on a selectable while carrying over its other three
 * neighbours.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class NavigationHelper
    {
        public void AddNavigation(Selectable selectable, NavDirection direction, Selectable target)
        {
            // The selectable is forced into explicit mode; settings of the old Navigation value
            // other than the four neighbours are not copied.
            selectable.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = direction == NavDirection.UP ? target : selectable.navigation.selectOnUp,
                selectOnLeft = direction == NavDirection.LEFT ? target : selectable.navigation.selectOnLeft,
                selectOnDown = direction == NavDirection.DOWN ? target : selectable.navigation.selectOnDown,
                selectOnRight = direction == NavDirection.RIGHT ? target : selectable.navigation.selectOnRight
            };
        }
    }
}

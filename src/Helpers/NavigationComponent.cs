/*
 * Limits keyboard or controller navigation to the selectables under one target object.
 * DefaultComputeNavigation collects the enabled selectables below the target, then InitSelectables
 * makes every other selectable in the scene non-interactable and the collected ones interactable
 * with automatic navigation. Each collected selectable's automatic neighbours are then fixed as
 * explicit links restricted to the collected set, and the interactable changes are reversed from
 * the two lists InitSelectables filled. The lists are static and rebuilt on every call, so they
 * hold the state of the last target computed.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class NavigationComponent : MonoBehaviour
    {
        /// <summary>
        /// Selectables collected for the last target; SetNavigationFor only links to members of
        /// this list.
        /// </summary>
        private static List<Selectable> _selectables;
        /// <summary>
        /// Selectables that InitSelectables switched off while they were interactable; they are set
        /// back to interactable at the end.
        /// </summary>
        private static List<Selectable> _wasInteractibles;
        /// <summary>
        /// Collected selectables that were not interactable before InitSelectables enabled them;
        /// they are switched off again at the end.
        /// </summary>
        private static List<Selectable> _wasNotInteractibles;

        private bool _first = true;

        public static void DefaultComputeNavigation(GameObject Target)
        {
            // Includes inactive children but drops the target itself, scrollbars and disabled
            // components; the type test is exact, so subclasses of Scrollbar stay in.
            _selectables = Target.GetComponentsInChildren<Selectable>(true)
                .ToList()
                .Where(s => s.gameObject != Target && typeof(Scrollbar) != s.GetType() && s.enabled)
                .ToList();
            InitSelectables(Target);
            foreach (var selectable in _selectables)
            {
                // Neighbours are looked up while only the target's selectables are interactable,
                // since the automatic search skips non-interactable ones; any neighbour outside
                // the collected set becomes null.
                SetNavigationFor(selectable, selectable.FindSelectableOnUp(), selectable.FindSelectableOnDown(),
                    selectable.FindSelectableOnLeft(), selectable.FindSelectableOnRight());
            }

            foreach (var interactible in _wasInteractibles)
            {
                interactible.interactable = true;
            }

            foreach (var notInteractible in _wasNotInteractibles)
            {
                notInteractible.interactable = false;
            }
        }

        private static void SetNavigationFor(Selectable selectable, Selectable onUp,
            Selectable onDown, Selectable onLeft, Selectable onRight)
        {
            // Explicit mode keeps these links fixed after the interactable states are restored.
            selectable.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = _selectables.Contains(onUp) ? onUp : null,
                selectOnDown = _selectables.Contains(onDown) ? onDown : null,
                selectOnLeft = _selectables.Contains(onLeft) ? onLeft : null,
                selectOnRight = _selectables.Contains(onRight) ? onRight : null
            };
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Returns the first collected selectable that is not a scrollbar and does not share the
        /// target's SelectablePartComponent, or null when there is none.
        /// </summary>
        private static Selectable GetFirstElement(GameObject Target)
        {
            foreach (var s in _selectables)
            {
                var sPart = s.GetComponent<SelectablePartComponent>();
                if (sPart == null || sPart != Target.GetComponent<SelectablePartComponent>())
                {
                    if (typeof(Scrollbar) != s.GetType())
                        return s;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks every selectable in Selectable.allSelectables. Those outside the collected set,
        /// and all scrollbars, are switched off with their prior state recorded; collected ones are
        /// switched on and, unless their mode is None, reset to Automatic navigation so the later
        /// neighbour search can run.
        /// </summary>
        private static void InitSelectables(GameObject Target)
        {
            _wasInteractibles = new List<Selectable>();
            _wasNotInteractibles = new List<Selectable>();
            List<Selectable> itemSelectables = new List<Selectable>();
            foreach (var selectable in Selectable.allSelectables.ToList())
            {
                if (!_selectables.Contains(selectable) || typeof(Scrollbar) == selectable.GetType())
                {
                    if (selectable.interactable)
                    {
                        _wasInteractibles.Add(selectable);
                    }

                    selectable.interactable = false;
                }
                else
                {
                    if (!selectable.interactable)
                    {
                        _wasNotInteractibles.Add(selectable);
                    }

                    selectable.interactable = true;
                    var navigation = selectable.navigation;
                    if (navigation.mode != Navigation.Mode.None)
                    {
                        selectable.navigation = new Navigation
                        {
                            mode = Navigation.Mode.Automatic
                        };
                    }
                }

                // A selectable with a ViewComponent for another target is queued so its child
                // selectables are switched off below; one whose Target is this target is switched
                // off itself and recorded for re-enabling.
                var item = selectable.GetComponent<ViewComponent>();
                if (item != null)
                {
                    if (Target != item.Target)
                    {
                        itemSelectables.Add(selectable);
                    }
                    else
                    {
                        selectable.interactable = false;
                        _wasInteractibles.Add(selectable);
                    }
                }
            }

            foreach (var selectable in itemSelectables)
            {
                foreach (var itemSelectable in selectable.GetComponentsInChildren<Selectable>(true))
                    if (itemSelectable != selectable || selectable.gameObject == Target)
                    {
                        if (itemSelectable.interactable)
                        {
                            _wasInteractibles.Add(itemSelectable);
                        }

                        itemSelectable.interactable = false;
                    }
            }
        }
    }
}

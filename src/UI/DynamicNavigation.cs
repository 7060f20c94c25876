/*
 * Rebuilds the explicit navigation of the Selectable on the same object every frame. For each
 * direction it picks the first neighbour in that list that is active in the hierarchy and
 * interactable. Each list is therefore an ordered fallback chain: when a preferred neighbour is
 * hidden or disabled, navigation moves on to the next entry. Awake makes sure the lists exist, and
 * Start caches the Selectable that Update edits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Selectable))]
    public class DynamicNavigation : MonoBehaviour
    {
        [Header("Selectable neighbors")]
        public List<Selectable> OnTop;
        public List<Selectable> OnDown;
        public List<Selectable> OnLeft;
        public List<Selectable> OnRight;

        private Selectable _selectableComponent;
        private Navigation _navigation;

        /// <summary>
        /// One awake instantiate all selectable neighbor lists to avoid nulls
        /// </summary>
        public void Awake()
        {
            if(OnTop == null)
            {
                OnTop = new List<Selectable>();
            }
            if(OnDown == null)
            {
                OnDown = new List<Selectable>();
            }
            if(OnLeft == null)
            {
                OnLeft = new List<Selectable>();
            }
            if(OnRight == null)
            {
                OnRight = new List<Selectable>();
            }
        }

        /// <summary>
        /// On start retrieve the Selectable component and store it locally
        /// </summary>
        public void Start()
        {
            _selectableComponent = gameObject.GetComponent<Selectable>();
        }

        /// <summary>
        /// On each frame update the navigation
        /// </summary>
        public void Update()
        {
            // Navigation is a struct, so it is copied, edited and assigned back. The changes reach
            // the component only through the final assignment.
            _navigation = _selectableComponent.navigation;
            _navigation.mode = Navigation.Mode.Explicit;
            // A direction with no usable neighbour becomes null, so navigation stops there. For
            // example, OnRight = [A, B] with A inactive sends right to B.
            _navigation.selectOnUp = NextActive(OnTop);
            _navigation.selectOnDown = NextActive(OnDown);
            _navigation.selectOnLeft = NextActive(OnLeft);
            _navigation.selectOnRight = NextActive(OnRight);
            _selectableComponent.navigation = _navigation;
        }

        /// <summary>
        /// Provide a list of selectable, returns the first interactable selectable
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private Selectable NextActive(List<Selectable> list)
        {
            if(list == null || list.Count == 0)
            {
                return null;
            }

            foreach(Selectable selectable in list)
            {
                // Unity's overloaded == treats destroyed objects as null, so neighbours that were
                // destroyed are skipped as well.
                if (selectable == null || selectable.gameObject == null)
                {
                    continue;
                }
                if (selectable.gameObject.activeInHierarchy && selectable.IsInteractable())
                {
                    return selectable;
                }
            }
            return null;
        }
    }
}

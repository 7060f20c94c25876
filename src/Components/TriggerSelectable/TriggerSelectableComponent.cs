/*
 * Calls OnSelected every frame while the event system's current selection is this object, and
 * clears the callback on destroy. Awake caches the required Selectable.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.TriggerSelectable
{
    [RequireComponent(typeof(Selectable))]
    public class TriggerSelectableComponent : MonoBehaviour
    {
        public Action OnSelected;

        public Selectable Selectable
        {
            get;
            private set;
        }

        void Awake()
        {
            if (!Selectable)
            {
                Selectable = this.gameObject.GetComponent<Selectable>();
            }
        }

        private void Update()
        {
            // This fires on every frame the selection stays here, not only on the frame it becomes
            // selected.
            if (OnSelected != null && EventSystem.current.currentSelectedGameObject == this.gameObject)
            {
                OnSelected();
            }
        }

        void OnDestroy()
        {
            OnSelected = null;
        }
    }
}

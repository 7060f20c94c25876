/*
 * Relays Unity pointer enter, exit and click events to three public Action fields, invoking each
 * only when it is set, so another component can react to this object's pointer events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Crossbar
{
    public class MouseInteraction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public Action OnMouseOver;
        public Action OnMouseNotOver;
        public Action OnMouseClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            OnMouseClick?.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnMouseOver?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnMouseNotOver?.Invoke();
        }
    }
}

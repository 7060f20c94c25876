/*
 * Shows ImageBorder while the option is hovered by the pointer or selected through navigation, and
 * hides it on exit or deselect. The two sources are not tracked separately. For example, moving
 * the mouse off an option that is still selected hides its border.
 */
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class PopupValueComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public OnHighlightCatcherComponent OnHighlightCatcher { get; set; }
        public UnityEngine.UI.Text Caption;
        public UnityEngine.UI.Button Button;
        public GameObject ImageBorder;

        public void ToggleShow(bool selected)
        {
            ImageBorder.SetActive(selected);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ToggleShow(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToggleShow(false);
        }

        public void OnSelect(BaseEventData eventData)
        {
            ToggleShow(true);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            ToggleShow(false);
        }
    }
}

/*
 * Colors a tab's icon and background from its Toggle state and from hover or selection.
 * OnValueChanged takes a focused flag. When focused the icon is mid grey; otherwise it contrasts
 * with the background. The background is light when the toggle is on and dark when it is off.
 * Selecting the tab, or OnHover while the mouse is disabled, turns the toggle on and invokes
 * onValueChanged.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class SettingsTabsComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IPointerClickHandler
    {

        Toggle toggle;
        public Image Icon;
        public Image Background;
        private void Start()
        {
            toggle = GetComponent<Toggle>();
            // Paints the initial look before the listener is attached.
            OnValueChanged(toggle != null && toggle.isOn);

            toggle.onValueChanged.AddListener(OnValueChanged);
        }
        public void OnHover()
        {
            // The toggle only switches on here when the mouse is disabled.
            if (!toggle.isOn && !NavigationController.Instance.IsMouseEnabled)
            {
                toggle.isOn = true;
                toggle.onValueChanged.Invoke(true);
            }
        }
        void OnValueChanged(bool isFocused)
        {
            // The flag and the toggle state are separate. When the toggle fires its listener, the
            // new value arrives as isFocused, so a toggle turning on is painted as focused.
            bool isOn = toggle != null && toggle.isOn;
            if (isFocused)
            {
                Icon.color = new Color32(168, 168, 168, 255);
            }
            else
            {
                // Unfocused and on gives a dark icon (114) on a light background (229). Unfocused
                // and off gives the reverse.
                Icon.color = (isOn) ? new Color32(114, 114, 114, 255) : new Color32(229, 229, 229, 255);
            }
            Background.color = (isOn) ? new Color32(229, 229, 229, 255) : new Color32(114, 114, 114, 255);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnValueChanged(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnValueChanged(false);
        }

        public void OnSelect(BaseEventData eventData)
        {
            OnValueChanged(true);

            if (toggle == null)
                return;

            if (!toggle.isOn)
            {
                toggle.isOn = true;
                toggle.onValueChanged.Invoke(true);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            OnValueChanged(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnValueChanged(true);
        }
    }
}

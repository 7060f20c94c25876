/*
 * Binds a ToggleUiElement to a Unity Toggle: Init, run from Start, sets the caption and initial
 * state, then routes value changes to the element's OnValueChanged.
 */
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Components.Elements
{
    public class ToggleComponent : ElementComponent
    {
        private ToggleUiElement _toggleUiElement;

        public Toggle Toggle;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        public override void Init()
        {
            // The type check comes before base.Init, so an element of another type leaves even the
            // caption untouched.
            _toggleUiElement = UiElement as ToggleUiElement;
            if (_toggleUiElement == null)
            {
                return;
            }

            base.Init();

            // isOn is set before the new event and listener are attached, so the initial value is
            // not reported to the element.
            Toggle.isOn = _toggleUiElement.Value;
            Toggle.onValueChanged = new Toggle.ToggleEvent();
            if (_toggleUiElement.OnValueChanged != null)
            {
                Toggle.onValueChanged.AddListener(_toggleUiElement.OnValueChanged.Invoke);
            }
        }

        public override Selectable MainSelectable
        {
            get
            {
                return Toggle;
            }
        }
    }
}

/*
 * Plain descriptions that components bind to: a shared caption, icon and click action, plus
 * subclasses for dropdowns, toggles and sliders with their values and change callbacks.
 */
using System;

namespace Assets.Scripts.Components.Elements
{
    public class UiElement
    {
        public string ID { get; set; }
        public UiElementTypes Type { get; set; }
        public string Caption { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// Defaults to always visible.
        /// </summary>
        public Func<bool> IsVisible = () => { return true; };
        public Action OnClickAction;

    }

    public class DropdownUiElement : UiElement
    {
        /// <summary>
        /// Handed to the popup's Fill by DropdownElementComponent.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> DropdownValuesDictionary;
        public Action<string> OnValueChangedAction;
        public string PopupTitle { get; set; }
        public string DefaultSelectedKey { get; set; }
        public bool IsLabelBeforeButtonEnabled;
    }

    public class ToggleUiElement : UiElement
    {
        public bool Value;
        public Action<bool> OnValueChanged;
    }

    public class SliderUiElement : UiElement
    {
        public float Value;
        public float MinValue;
        public float MaxValue;
        public bool IntValuesOnly;
        public Action<float> OnValueChanged;
    }
}

/*
 * Binds a Unity Slider and a decimal input field to a SliderUiElement and keeps them in step:
 * typing a number moves the slider, moving the slider rewrites the text, and each change also
 * reaches the element's OnValueChanged callback.
 */
using Assets.Scripts.Helpers;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class SliderComponent : ElementComponent
    {
        private SliderUiElement _sliderUiElement;

        public Slider Slider;
        public Text MinValueCaption;
        public Text MaxValueCaption;
        public InputField Inputfield;

        public Action<float> OnUpdate;

        private void Start()
        {
            Init();
            Inputfield.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Inputfield.contentType = InputField.ContentType.DecimalNumber;
        }

        public override void Init()
        {
            _sliderUiElement = UiElement as SliderUiElement;

            if (_sliderUiElement == null)
            {
                // Any other element type leaves the slider unconfigured and skips base.Init.
                return;
            }

            base.Init();

            //value can be updated after init, so we reset inputfield event to avoid multiple listener added
            Inputfield.onEndEdit = new InputField.SubmitEvent();
            Slider.onValueChanged = new Slider.SliderEvent();

            Slider.minValue = _sliderUiElement.MinValue;
            Slider.maxValue = _sliderUiElement.MaxValue;

            Slider.wholeNumbers = _sliderUiElement.IntValuesOnly;

            // Format F prints fixed-point with the culture's default digit count, e.g. 5 as 5.00
            // under the invariant culture.
            MinValueCaption.text = _sliderUiElement.MinValue.ToString("F");
            MaxValueCaption.text = _sliderUiElement.MaxValue.ToString("F");

            Inputfield.onEndEdit.AddListener(val =>
            {
                decimal parsed;
                // Text that fails to parse with the current culture is ignored and the slider
                // keeps its value.
                if (decimal.TryParse(val, out parsed))
                {
                    Slider.value = (float)parsed;
                }
            });

            Slider.onValueChanged.AddListener(val =>
            {
                Inputfield.text = val.ToString("F");
            });

            if (_sliderUiElement.OnValueChanged != null)
            {
                Slider.onValueChanged.AddListener(_sliderUiElement.OnValueChanged.Invoke);
            }

            // Unity's Slider raises onValueChanged only when the value actually changes, so when
            // the stored value equals the current one the event is invoked by hand to fill the
            // text and notify the element.
            var previousValue = Slider.value;
            Slider.value = _sliderUiElement.Value;
            if (Slider.value == previousValue)
            {
                Slider.onValueChanged.Invoke(Slider.value);
            }
        }

        public override Selectable MainSelectable => Slider;
    }
}

/*
 * Drives a two-handle range selector built from two sliders, keeping the gap between the handles
 * within a minimum and maximum length. The end slider works in reverse, storing maxValue minus the
 * end position. Configure sets the scale and the initial window. The two change handlers clamp or
 * drag the opposite handle, and Update stretches a fill rectangle between the handles. StartValue,
 * EndValue and GetExcerptValue report the accepted range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class DoubleSlidersComponent : MonoBehaviour
    {
        public event System.Action OneSliderValueChanged;

        [SerializeField]
        [Range(0, 30)]
        private float _minimalDifference = 5;
        [SerializeField]
        [Range(5, 30)]
        private float _maximalDifference = 5;

        public RectTransform SpecialFill;
        public Slider StartSlider;
        public Slider EndSlider;

        /// <summary>
        /// These report the last accepted positions, after clamping, not the raw slider input.
        /// </summary>
        public float StartValue { get { return _lastSliderStartValue; } }
        public float EndValue { get { return _lastSliderEndValue; } }

        private float _sliderStartValue;
        private float _sliderEndValue;
        private float _lastSliderStartValue;
        private float _lastSliderEndValue;

        /// <summary>
        /// Both fractions divide by maxValue, so they depend on Configure or the inspector setting
        /// a non-zero maximum.
        /// </summary>
        private float NormalizedStartValue { get { return _lastSliderStartValue / StartSlider.maxValue; } }
        private float NormalizedEndValue { get { return _lastSliderEndValue / EndSlider.maxValue; } }

        private void Update()
        {
            UpdateSpecialFillAreaFeedback();
        }

        private void UpdateSpecialFillAreaFeedback()
        {
            var parent = SpecialFill.parent.GetComponent<RectTransform>();
            // Example: with a parent 400 wide, maxValue 100, start 15 and end 35, the fill starts
            // at x = 60 and is 80 wide.
            SpecialFill.anchoredPosition = new Vector2(NormalizedStartValue * parent.sizeDelta.x, SpecialFill.anchoredPosition.y);
            SpecialFill.sizeDelta = new Vector2((NormalizedEndValue - NormalizedStartValue) * parent.sizeDelta.x, SpecialFill.sizeDelta.y);
        }

        /// <summary>
        /// Example: Configure(100, 5, 20) gives start 0 and end 20, so the end slider is set to 100
        /// - 20 = 80.
        /// </summary>
        public void Configure(float maxLength, float minimal, float maximal)
        {
            _minimalDifference = minimal;
            _maximalDifference = maximal;
            StartSlider.maxValue = maxLength;
            EndSlider.maxValue = maxLength;

            _sliderStartValue = _lastSliderStartValue = StartSlider.value = 0;
            _sliderEndValue = _lastSliderEndValue = _sliderStartValue + _maximalDifference;

            StartSlider.value = 0;
            EndSlider.value = (EndSlider.maxValue - _sliderEndValue);
        }

        public float GetExcerptValue()
        {
            return _lastSliderEndValue - _lastSliderStartValue;
        }

        /// <summary>
        /// Subscribers are notified before the new value is clamped.
        /// </summary>
        public void OnSliderStartChanged(float value)
        {
            if (OneSliderValueChanged != null)
            {
                OneSliderValueChanged();
            }
            _sliderStartValue = value;

            // Moving right, the start may not get closer than the minimal gap. Example: end 20,
            // minimum 5, a drag to 18 gives 18, which is clamped to 15.
            if (_sliderStartValue - _lastSliderStartValue > 0)
            {
                if (_sliderEndValue - _sliderStartValue <= _minimalDifference)
                {
                    _sliderStartValue = _sliderEndValue - _minimalDifference;
                    
                }
            }
            else
            {
                // Moving left past the maximal gap pulls the end handle along with the start
                // instead of blocking the start.
                if (_sliderEndValue - _sliderStartValue > _maximalDifference)
                {
                    _sliderEndValue = _sliderStartValue + _maximalDifference;
                    EndSlider.value = (EndSlider.maxValue - _sliderEndValue);
                    _lastSliderEndValue = _sliderEndValue;
                }
            }

            StartSlider.value = _sliderStartValue;
            _lastSliderStartValue = _sliderStartValue;
        }

        public void OnSliderEndChanged(float value)
        {
            if (OneSliderValueChanged != null)
            {
                OneSliderValueChanged();
            }
            // Converts the reversed slider value back to a position. Example: maxValue 100 and
            // slider value 70 give end 30.
            _sliderEndValue = (EndSlider.maxValue - value);

            // A smaller end shrinks the window, so it is held at least the minimal gap after the
            // start.
            if (_sliderEndValue - _lastSliderEndValue < 0)
            {
                if (_sliderEndValue - _sliderStartValue <= _minimalDifference)
                {
                    _sliderEndValue = _sliderStartValue + _minimalDifference;
                }
            }
            else
            {
                // A larger end widens the window, so past the maximal gap the start handle is
                // dragged along.
                if (_sliderEndValue - _sliderStartValue > _maximalDifference)
                {
                    _sliderStartValue = _sliderEndValue - _maximalDifference;
                    StartSlider.value = _sliderStartValue;
                    _lastSliderStartValue = _sliderStartValue;
                }
            }

            EndSlider.value = (EndSlider.maxValue - _sliderEndValue);
            _lastSliderEndValue = _sliderEndValue;
        }
    }
}

/*
 * Checkbox-style toggle built on a CustomButton. Its background is shown while the button is
 * selected and hidden when it is deselected. The checkbox sprite switches between on and off
 * images loaded from Resources. Init sets the label, the callback and the starting value without
 * calling the callback. Toggle flips the value and then reports it.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ButtonAppearanceManager
{
    /// <summary>
    /// Select each video quality settings.
    /// </summary>
    public class OutlinedButtonToggleComponent : MonoBehaviour
    {

        /// <summary>
        /// Button outlined.
        /// </summary>
        [SerializeField] private Image _checkBoxImage;

        /// <summary>
        /// Toggle button.
        /// </summary>
        [SerializeField] private CustomButton _customButton;

        [SerializeField] private Image _background;

        public bool IsActivated { get; private set; }

        private Action<bool> OnToggle;

        public void Awake()
        {
            // Creates the click event when it is missing so the button always has one to invoke.
            if (_customButton.onClick == null)
            {
                _customButton.onClick = new Button.ButtonClickedEvent();
            }

            // Subscribes the delegates these methods return. Each call builds a new lambda, so the
            // handlers cannot later be removed with -=.
            _customButton.OnSelected += SelectButton();
            _customButton.OnDeselected += DeselectButton();
        }

        private Action SelectButton()
        {
            return () =>
            {
                _background.enabled = true;
            };
        }

        private Action DeselectButton()
        {
            return () =>
            {
                _background.enabled = false;
            };
        }

        public void Init(string label, bool toggleValue, Action<bool> onToggle)
        {
            _customButton.InitText(label);
            OnToggle = onToggle;
            // Sets the starting state directly, so OnToggle is not invoked during Init.
            SetValue(toggleValue);
        }

        public void SetValue(bool toggleValue)
        {
            if (toggleValue)
            {
                // The sprite is reloaded from Resources on every change.
                _checkBoxImage.sprite =
                Resources.Load<Sprite>("ContextualViews/VideoButtonAppearance/outline-checkbox-on");
            }
            else
            {
                _checkBoxImage.sprite =
                    Resources.Load<Sprite>("ContextualViews/VideoButtonAppearance/outline-checkbox-off");
            }

            IsActivated = toggleValue;
        }

        public bool GetValue()
        {
            return IsActivated;
        }

        public void Toggle()
        {
            SetValue(!IsActivated);
            // Reports the value after the change. Nothing happens if Init never provided a
            // callback.
            OnToggle?.Invoke(IsActivated);
        }
    }
}

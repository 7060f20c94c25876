/*
 * Shows the selector image while its button is selected and hides it when the button is
 * deselected, by subscribing to the button's selection events in Awake.
 */
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class LanguageSelectButtonComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _selector;
        [SerializeField]
        private CustomButton _customButton;

        public void Awake()
        {
            // Gives the button an empty click event when none is assigned, so it never holds a
            // null click event.
            if (_customButton.onClick == null)
            {
                _customButton.onClick = new Button.ButtonClickedEvent();
            }
            _customButton.OnSelected += SelectButton();
            _customButton.OnDeselected += DeselectButton();
        }
        /// <summary>
        /// Each call returns a new delegate that turns the selector image on.
        /// </summary>
        Action SelectButton()
        {
            return () =>
               {
                   _selector.enabled = true;
               };
        }
        Action DeselectButton()
        {
            return () =>
            {
                _selector.enabled = false;
            };
        }
        public void OnDestroy()
        {
            _customButton.OnSelected -= SelectButton();
            _customButton.OnDeselected -= DeselectButton();
        }
    }
}

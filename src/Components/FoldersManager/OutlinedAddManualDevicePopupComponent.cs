/*
 * Popup that reads a device identifier typed by the user, stores it upper-cased in
 * DeviceIdentifierResult, raises OnConfirm and then destroys itself. Back destroys the popup
 * without raising anything, so subscribers should read DeviceIdentifierResult inside their
 * OnConfirm handler.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedAddManualDevicePopupComponent : MonoBehaviour
    {
        [SerializeField]
        private InputField _deviceIdentifierInputField;

        public event Action OnConfirm;

        public string DeviceIdentifierResult 
        { 
            get; 
            set; 
        }

        void Start()
        {
            _deviceIdentifierInputField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }
        
        public void OnConfirmClick()
        {
            // Blank or whitespace-only input is ignored, and the popup stays open.
            if (string.IsNullOrWhiteSpace(_deviceIdentifierInputField.text))
            {
                return;
            }

            // The result is set before OnConfirm fires so that handlers can read it; "ab12"
            // becomes "AB12".
            DeviceIdentifierResult = _deviceIdentifierInputField.text.ToUpperInvariant();
            
            OnConfirm?.Invoke();

            Destroy(this.gameObject);
        }

        public void OnBack()
        {
            Destroy(this.gameObject);
        }
    }
}

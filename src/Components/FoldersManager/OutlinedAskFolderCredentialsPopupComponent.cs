/*
 * Popup that asks for a user name and password. InitTextField pre-fills both fields, decrypting
 * the stored password for display. If a user name is present, it moves focus to the confirm
 * button. Validating copies the field texts into UserResult and PasswordResult, raises OnConfirm
 * and destroys the popup. Back raises OnCancel and destroys it. Neither path checks the fields for
 * empty text.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedAskFolderCredentialsPopupComponent : MonoBehaviour
    {
        [SerializeField]
        private CustomButton _confirmButton;

        [SerializeField]
        private InputField _userInputField;

        [SerializeField]
        private InputField _passwordInputField;

        public event Action OnConfirm;

        public event Action OnCancel;

        public string UserResult 
        { 
            get; 
            set; 
        }

        public string PasswordResult 
        { 
            get; 
            set; 
        }

        void Start()
        {
            _userInputField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            _passwordInputField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void InitTextField(string user, string password)
        {
            // A null user becomes an empty field, so the check below treats it as no user.
            _userInputField.text = user ?? "";
            // The password comes in encrypted and is decrypted for the field; PasswordResult later
            // holds the field's plain text.
            _passwordInputField.text = CryptoHelper.Decrypt(password, "<ENCRYPTION_KEY>");
            // With a user name already filled in, focus jumps to confirm; otherwise navigation
            // keeps its default target.
            if (!string.IsNullOrEmpty(_userInputField.text))
            {
                NavigationController.Instance.SetCurentlyActive(this.GetComponent<Components.NavigationHelpers.ViewComponent>(), _confirmButton.gameObject);
            }
        }

        public void OnValidatePress()
        {
            // Both results are set before OnConfirm so handlers can read them; the password is not
            // encrypted again here.
            UserResult = _userInputField.text;
            PasswordResult = _passwordInputField.text;
            OnConfirm?.Invoke();
            Destroy(this.gameObject);
        }

        public void OnBack()
        {
            OnCancel?.Invoke();
            Destroy(this.gameObject);
        }
    }
}

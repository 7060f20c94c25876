/*
 * Runs a token-entry dialog. It shows a localized title and target mail, restricts the input field
 * through a validator, and turns its two buttons into events. Submit and change-account each raise
 * their event before destroying the dialog object, so handlers can still read TokenInput. Unity
 * then calls OnDestroy, which raises OnDestroyEvent last.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings {
    public class AddTokenComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _accountTarget;
        [SerializeField]
        private Text _titleText;
        public InputField TokenInput;
        
        [SerializeField]
        private GameObject _changeAccountButton;
        [SerializeField]
        private GridElement _additionalInformationContainerGridElement;
        
        public event Action OnSubmitEvent;
        public event Action OnChangeAccountEvent;
        public event Action OnDestroyEvent;

        public void Start()
        {
            TokenInput.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void OnDestroy()
        {
            OnDestroyEvent?.Invoke();
        }

        public void SetMailTarget(string mail)
        {
            // The translated text is a format string, and the mail is put into its first
            // placeholder.
            _accountTarget.text = string.Format(LocalizationComponent.TranslateText("Token.CurrentMail"),mail);
        }
        
        public void OnSubmit()
        {
            OnSubmitEvent?.Invoke();
            
            // Destroy runs after the event, so subscribers see the dialog intact; OnDestroyEvent
            // follows once Unity tears the object down.
            Destroy(gameObject);
        }

        public void OnChangeAccount()
        {
            OnChangeAccountEvent?.Invoke();
            
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides the change-account button, sets the additional-information container to a fixed
        /// relative y, and has the grid element recalculate its layout.
        /// </summary>
        public void DisableChangeAccountButton()
        {
            _changeAccountButton.SetActive(false);
            _additionalInformationContainerGridElement.RelativePosition.y = 9;
            _additionalInformationContainerGridElement.Recalculate();
        }

        public void SetTitle(string text)
        {
            _titleText.text = LocalizationComponent.TranslateText(text);
        }
    }
}

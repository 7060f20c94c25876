/*
 * Backs a popup with a text field. Confirming invokes OnSubmit and then destroys the popup, and
 * cancelling only destroys it. WaitForClose lets a caller's coroutine wait until either has
 * happened.
 */
using System.Collections;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.CollectionChoice
{
    public class PopupInputFieldComponent : MonoBehaviour
    {
        public Text Title;
        public UnityEvent OnSubmit;
        public InputField TargetField;
        public Text PlaceHolder;
        public Text Disclaimer;
        private bool _isDisposed;

        void Start()
        {
            _isDisposed = false;
            // Assigns the helper's ValidateNoNewLine as the per-character validator of the field.
            this.TargetField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void ValidateChanges()
        {
            if (this.OnSubmit != null)
                this.OnSubmit.Invoke();
            Destroy(gameObject);
        }

        public void OnCancel()
        {
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            // Yields one frame at a time until OnDestroy sets the flag.
            while (!_isDisposed)
                yield return null;
        }
    }
}

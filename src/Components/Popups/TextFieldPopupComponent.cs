/*
 * A single-line text prompt. Init sets the title, placeholder, starting value and a callback. OnOk
 * passes the typed text to that callback and closes, while OnCancel closes without calling it.
 * WaitForClose lets a coroutine wait for either outcome.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class TextFieldPopupComponent : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _placeHolder;
        [SerializeField] private InputField _input;
        private Action<string> _onSubmit;
        private bool _isDisposed;

        void Start()
        {
            _input.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }


        public void Init(string title, string placeholder, string inputValue, Action<string> onSubmit)
        {
            _title.text = title;
            _placeHolder.text = placeholder;
            _input.text = inputValue;
            _onSubmit = onSubmit;
        }

        /// <summary>
        /// Calls the callback with the field's current text before destroying the popup; with no
        /// callback the popup just closes.
        /// </summary>
        public void OnOk()
        {
            if (_onSubmit != null)
            {
                _onSubmit(_input.text);
            }

            Destroy(gameObject);
        }

        public void OnCancel()
        {
            Destroy(gameObject);
        }
        /// <summary>
        /// Setting the flag here covers every way the popup is destroyed, so WaitForClose ends
        /// after OK, cancel or an outside Destroy.
        /// </summary>
        void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }


    }
}

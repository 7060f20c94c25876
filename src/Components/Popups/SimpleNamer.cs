/*
 * A name-entry popup. Init fills the title, placeholder and starting text, and Start blocks
 * newline input. OnOk invokes the OnSubmit listeners and then closes, while OnCancel only closes.
 * WaitForClose yields until the popup is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class SimpleNamer : MonoBehaviour
    {

        public Text Title;
        public Text PlaceHolder;
        public UnityEvent OnSubmit;

        public InputField Input;

        private bool _isDisposed;

        private void Start()
        {
            Input.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        /// <summary>
        /// Listeners run while the object still exists, so they can read Input.text before the
        /// popup is destroyed.
        /// </summary>
        public void OnOk()
        {
            if (OnSubmit != null)
            {
                OnSubmit.Invoke();
            }

            Destroy(gameObject);
        }

        public void OnCancel()
        {
            Destroy(gameObject);
        }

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

        public void Init(string title, string placeholder, string inputFieldText, UnityAction onSubmit)
        {
            Title.text = title;
            PlaceHolder.text = placeholder;
            Input.text = inputFieldText;

            // The listener is added only when the OnSubmit event already exists. The listener
            // takes no argument, so it must read the entered name from Input itself.
            if (OnSubmit != null)
            {
                OnSubmit.AddListener(onSubmit);
            }
        }
    }
}

/*
 * Popup with a title and a text field. InitPopup fills both, Save passes the current text to
 * OnSave listeners without closing, and WaitForClose yields each frame until the popup is
 * destroyed.
 */
using System.Collections;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.EditMedia
{
    public class InputFieldMultilinePopupComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private InputField _inputField;

        private bool _isDisposed = false;

        public event Action<string> OnSave;

        void Start()
        {
            // Clears the selection so that no control, the text field included, starts out
            // focused.
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void InitPopup(string titleText, string inputText)
        {
            _titleText.text = titleText;
            _inputField.text = inputText;
        }

        public void Save()
        {
            OnSave?.Invoke(_inputField.text);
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
    }
}

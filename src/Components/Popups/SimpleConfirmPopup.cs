/*
 * A yes/no confirmation popup. The caller sets OnYes, OnNo and OnCancel and calls Init before
 * Start. Start rebuilds both buttons' click events so that each runs its callback and then
 * destroys the popup. WaitForClose lets a coroutine wait until the popup is gone.
 */
using System.Collections;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class SimpleConfirmPopup : MonoBehaviour
    {

        [SerializeField] private Text _title;
        [SerializeField] private Text _disclaimer;
        [SerializeField] private CustomButton _yesButton;
        [SerializeField] private CustomButton _noButton;

        public UnityAction OnYes;
        public UnityAction OnNo;
        public UnityAction OnCancel;

        private bool _isDisposed;

        /// <summary>
        /// Replacing onClick drops any listeners set on the prefab, and callbacks assigned after
        /// Start are not wired. The No button gets initial focus.
        /// </summary>
        void Start()
        {
            _yesButton.onClick = new Button.ButtonClickedEvent();
            if (OnYes != null)
            {
                _yesButton.onClick.AddListener(OnYes);
            }
            _yesButton.onClick.AddListener(DestroyThis);

            _noButton.onClick = new Button.ButtonClickedEvent();
            if (OnNo != null)
            {
                _noButton.onClick.AddListener(OnNo);
            }
            _noButton.onClick.AddListener(DestroyThis);

            GetComponent<ViewComponent>().SelectedElement = _noButton.gameObject;
        }

        public void Init(string title, string disclaimer)
        {
            _title.text = title;
            _disclaimer.text = disclaimer;
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Prefers OnCancel and falls back to OnNo; this path does not destroy the popup itself.
        /// </summary>
        public void CancelEvent()
        {
            if (OnCancel != null)
            {
                OnCancel();
            }
            else if (OnNo != null)
            {
                OnNo();
            }
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets the flag, whatever caused the destruction.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}

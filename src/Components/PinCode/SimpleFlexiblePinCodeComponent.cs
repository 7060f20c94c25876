/*
 * Drives a two-step parental code setup popup around a PinCodeComponent. The first complete code
 * is stored, the pins are reset, and the texts and callback switch to a confirmation step. A
 * matching second code is saved through RvolutionBusiness and closes the popup with a success
 * notice. A different one shows an error and returns to the first step. WaitForClose lets a
 * coroutine wait until the popup object is destroyed.
 */
using Assets.Prefabs.UI.Buttons;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Buttons;
using Assets.Scripts.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Components.PinCode
{
    public class SimpleFlexiblePinCodeComponent : MonoBehaviour
    {
        [SerializeField]
        private PinCodeComponent _pinPanel;
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _disclaimerText;
        [SerializeField]
        public CustomButton _actionButton;

        public ButtonTimerModel ButtonTimerModel;

        public event Action OnCancel;
        public event Action OnActionButtonPress;

        String _previousCode;
        private bool _isDisposed;

        public void Init(string title, string disclaimer, string actionButtonLabel, UnityAction<string> onCodeComplete)
        {
            _titleText.text = title;
            _disclaimerText.text = disclaimer;
            _actionButton.SetText(actionButtonLabel);
            // A timer is added to the action button only when a ButtonTimerModel is assigned.
            if (ButtonTimerModel != null)
                _actionButton.gameObject.AddComponent<ButtonTimer>().Init(ButtonTimerModel);

            ViewComponent theView = gameObject.GetComponent<ViewComponent>();
            // The pin panel gets the ViewComponent on this same object as its parent view for
            // navigation.
            _pinPanel.Init(theView, onCodeComplete);
        }

        public void OnActionPress()
        {
            if (OnActionButtonPress != null)
            {
                OnActionButtonPress();
            }
            else
            {
                OnCancel();
            }
        }

        public void OnCancelPress()
        {
            OnCancel();
            DestroyThis();
        }

        /// <summary>
        /// Unlike Init, the title and disclaimer here are localization keys that are translated
        /// before display. Only the completion callback is swapped; callers reset the pins
        /// themselves.
        /// </summary>
        private void ReInit(string title, string disclaimer, UnityAction<string> onCodeComplete)
        {
            _titleText.text = LocalizationComponent.TranslateText(title);
            _disclaimerText.text = LocalizationComponent.TranslateText(disclaimer);
            _pinPanel.UpdateOnComplete(onCodeComplete);
        }

        public void Reset(string message)
        {
            _pinPanel.PinReset();
            if (!string.IsNullOrEmpty(message))
            {
                NotificatorComponent.Instance.Show(message, NotificationType.Error);
            }
        }

        /// <summary>
        /// First step: the entered code is kept for comparison even when it is too short. Only
        /// codes of four or more characters move the popup on to confirmation.
        /// </summary>
        public void OnCodeComplete(string result)
        {
            _previousCode = result;
            if (result.Length < 4)
            {
                return;
            }
            _pinPanel.PinReset();

            ReInit("ParentalControl.ConfirmParentalCode", "ParentalControl.ConfirmParentalCodeDisclaimer", OnConfirmationCompleted);
        }

        /// <summary>
        /// Second step: the code is compared with the first entry. On a mismatch, the error is
        /// shown, the pins are cleared and the popup falls back to the first step with
        /// OnCodeComplete as its callback.
        /// </summary>
        void OnConfirmationCompleted(string result)
        {
            if (result == _previousCode)
            {
                RvolutionBusiness.Instance.SetParentalCode(result);
                DestroyThis();
                NotificatorComponent.Instance.Show("ParentalControl.SetupSuccess", NotificationType.Information);
            }
            else
            {
                Reset("ParentalControl.CodeDifferentThatPrevious");
                ReInit("ParentalControl.SetupParentalCode", "ParentalControl.SetupParentalCodeDisclaimer", OnCodeComplete);
            }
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
        /// Coroutine callers can yield on this. It finishes in the first frame check after
        /// OnDestroy has set _isDisposed.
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

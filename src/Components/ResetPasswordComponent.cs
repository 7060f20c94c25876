/*
 * Sends a password-reset request for the typed email and reports the outcome through
 * notifications. The email text is kept in RvolutionBusiness.LastTypedEmail as it changes. Cancel
 * destroys the view, and a caller waiting on WaitForClose then learns whether a reset email was
 * sent.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Components
{
    public class ResetPasswordComponent : MonoBehaviour
    {
        [SerializeField] private InputField _emailInputField;
        private bool _isDisposed;
        private bool _passwordResetRequested;

        #region MonoBehaviour Methods

        /// <summary>
        /// The typed email is shared through RvolutionBusiness so that it carries over between the
        /// sign-in and reset screens.
        /// </summary>
        public void Start()
        {
            // Blocks newline characters in the email field.
            _emailInputField.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            _emailInputField.onValueChanged.AddListener(delegate
            {
                RvolutionBusiness.Instance.LastTypedEmail = _emailInputField.text;
            });

            // Assigning after the listener is added also fires it, writing the same value back.
            _emailInputField.text = RvolutionBusiness.Instance.LastTypedEmail;

            GetComponent<ViewComponent>().OnCancel
                .AddListener(() => BackToAuth());
        }

        #endregion MonoBehaviour Methods

        #region Methods

        public void ResetPassword()
        {
            StartCoroutine(ResetPasswordCoroutine());
        }

        #endregion Methods

        #region Coroutines

        public IEnumerator ResetPasswordCoroutine()
        {
            // An empty email ends the request without any message.
            if (string.IsNullOrEmpty(_emailInputField.text))
            {
                yield break;
            }

            ErrorCodeResult resetPasswordResult = null;
            // The callback fills resetPasswordResult; the check below reads it once the request
            // has been yielded on.
            yield return RvolutionCloudClient.ResetPassword(_emailInputField.text,
                (result) => { resetPasswordResult = result; });

            if (resetPasswordResult.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("SignIn.EmailSent", NotificationType.Information);
                // Only a successful request marks the reset as requested for WaitForClose.
                _passwordResetRequested = true;
            }
            else
            {
                NotificatorComponent.Instance.Show("SignIn.EmailNotSent", NotificationType.Error);
            }
        }

        #endregion Coroutines

        public void BackToAuth()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Polls each frame until OnDestroy sets _isDisposed, then passes whether a reset email was
        /// sent.
        /// </summary>
        public IEnumerator WaitForClose(Action<bool> onPasswordReset)
        {
            while (!_isDisposed)
            {
                yield return null;
            }

            onPasswordReset?.Invoke(_passwordResetRequested);
        }
    }
}

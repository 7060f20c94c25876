/*
 * Handles the log-in popup: its email and password fields, error notifications, and the
 * create-account and reset-password popups. Start blocks newlines and keeps the typed values in
 * RvolutionBusiness so a reopened popup shows them again. SetErrorMessage turns an API error code
 * or timeout type into a localization key shown through NotificatorComponent. LogIn raises OnLogin
 * and destroys the popup; NewUser fills the fields after registration and then logs in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Controllers;
using UnityEngine.Events;
using Rvolution.Api.Common;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Component of the log in popup
    /// </summary>
    public class LogInComponent : MonoBehaviour
    {
        public InputField Email;
        public InputField Password;

        public UnityEvent OnLogin;

        public GameObject LoginPopup;

        #region MonoBehaviour

        /// <summary>
        /// When instanciated
        /// </summary>
        public void Start()
        {
            // Pressing Enter cannot add a newline to either field.
            Email.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Password.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            // Every edit is copied to RvolutionBusiness, so the values outlive this popup.
            Email.onValueChanged.AddListener(a =>
            {
                RvolutionBusiness.Instance.LastTypedEmail = Email.text;
                   
            });

            Password.onValueChanged.AddListener(a =>
            {
                RvolutionBusiness.Instance.LastTypedPassword = Password.text;
            });

            // The listeners are already attached here, so this restore writes the same values back
            // through them.
            Email.text = RvolutionBusiness.Instance.LastTypedEmail;
            Password.text = RvolutionBusiness.Instance.LastTypedPassword;
        }

        public void SetErrorMessage(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.Success:
                    // A successful code shows nothing, because DisplayErrorMessage returns on a
                    // null key.
                    DisplayErrorMessage(null);
                    break;
                case ErrorCode.MissingParameter:
                    DisplayErrorMessage("LogInPopup.MissingParameter");
                    break;
                case ErrorCode.UnknownApiKey:
                    DisplayErrorMessage("LogInPopup.BadApiKey");
                    break;
                case ErrorCode.InvalidCredentials:
                    DisplayErrorMessage("LogInPopup.BadCredentials");
                    break;
                // Any code not listed above gets the generic failure message.
                default:
                    DisplayErrorMessage("LogInPopup.Failed");
                    break;
            }
        }

        public void SetErrorMessage(TimeoutTypes timeoutType)
        {
            switch (timeoutType)
            {
                case TimeoutTypes.CloudDown:
                    DisplayErrorMessage("LogInPopup.CloudDown");
                    break;
                // Every timeout other than CloudDown is reported as a lack of internet.
                default:
                    DisplayErrorMessage("LogInPopup.NoInternet");
                    break;
            }
        }

        private void DisplayErrorMessage(string uid)
        {
            if(uid == null)
            {
                return;
            }
            NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText(uid), NotificationType.Error);
        }

        #endregion        
        #region Events

        /// <summary>
        /// Triggered when the user logs in
        /// </summary>
        public void LogIn()
        {
            if (OnLogin != null)
            {
                OnLogin.Invoke();
            }

            // The popup is destroyed after the subscribers run, so they must read the fields
            // during the OnLogin call.
            Destroy(gameObject);
        }

        public void CreateAccount()
        {
            StartCoroutine(ShowCreateAccountWindowCoroutine());
        }

        private IEnumerator ShowCreateAccountWindowCoroutine()
        {
            NewAccountComponent newAccountComponent = null;

            // Waits for the popup prefab to be created; the callback leaves the reference null if
            // that fails.
            yield return StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/Account/NewAccount", delegate(NewAccountComponent result)
            {
                newAccountComponent = result;
            }));
            
            if (newAccountComponent == null)
            {
                yield break;
            }

            // The new-account popup is given this component as its parent.
            newAccountComponent.Parent = this;
        }

        public void RemovePassword()
        {
            StartCoroutine(ShowRemovePasswordCoroutine());
        }

        private IEnumerator ShowRemovePasswordCoroutine()
        {
            ResetPasswordComponent resetPasswordComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/Account/ResetPasswordPopup", delegate(ResetPasswordComponent result)
            {
                resetPasswordComponent = result;
            });

            if (resetPasswordComponent == null)
            {
                yield break;
            }
        }

        public void NewUser(string email, string password)
        {
            //Init the  email and password received after account registration
            Email.text = email;
            Password.text = password;
            // Logs in immediately with the credentials from the finished registration.
            LogIn();
        }

        public void Back()
        {
            // Expects a ViewComponent on the same GameObject; Back only raises its OnCancel event.
            var view = GetComponent<NavigationHelpers.ViewComponent>();
            if (view.OnCancel != null)
            {
                view.OnCancel.Invoke();
            }
        }

        #endregion
    }
}

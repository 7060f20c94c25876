/*
 * Runs the new-account form. It checks the entered fields locally, sends them through the cloud
 * client, shows the outcome and then destroys the form. Email and password are copied into a
 * shared business object on every change and restored on Start, so they survive the form being
 * closed and reopened. If the account was created, already exists or is pending, the typed
 * credentials go to the parent log-in component before the form closes.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Helpers;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components {
    public class NewAccountComponent : MonoBehaviour {
        public InputField                  Email;
        public InputField                  Password;
        public InputField                  ConfirmPassword;
        public InputField                  FirstName;
        public InputField                  LastName;
        public OutlinedButtonToggleComponent ClufToggle;
        public LogInComponent              Parent;

        /// <summary>
        /// Every field rejects newline input through the shared validator.
        /// </summary>
        public void Start() {
            Email.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Password.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            ConfirmPassword.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            FirstName.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            LastName.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            Email.onValueChanged.AddListener(a => {
                RvolutionBusiness.Instance.LastTypedEmail = Email.text;
            });
            Password.onValueChanged.AddListener(a => {
                RvolutionBusiness.Instance.LastTypedPassword = Password.text;
            });
            Email.text = RvolutionBusiness.Instance.LastTypedEmail;
            Password.text = RvolutionBusiness.Instance.LastTypedPassword;
        }
        
        /// <summary>
        /// Nothing is sent unless every local check passes.
        /// </summary>
        public void CreateAccount() {
            if (!UserEntriesValid()) {
                return;
            }

            StartCoroutine(CreateAccountCoroutine());
        }

        private IEnumerator CreateAccountCoroutine() {
            Rvolution.Api.Common.Results.RegisterResult create = null;
            yield return RvolutionCloudClient.CreateAccount(Email.text, Password.text, FirstName.text, LastName.text, result => create = result);

            // A missing result is reported as Unknown, which falls into the generic failure
            // message.
            DisplayNotification(create == null ? Rvolution.Api.Common.ErrorCode.Unknown : create.ErrorCode);
            
            // Existing and pending accounts are also passed to the parent with the typed email and
            // password, not only new ones.
            if(create != null && (create.ErrorCode == Rvolution.Api.Common.ErrorCode.Success || create.ErrorCode == Rvolution.Api.Common.ErrorCode.UserAlreadyRegistered || create.ErrorCode == Rvolution.Api.Common.ErrorCode.UserAlreadyPending)) {
                Parent.NewUser(Email.text, Password.text);
            }
            // The form is destroyed in every case, failures included.
            Back();
        }

        private void DisplayNotification(Rvolution.Api.Common.ErrorCode errorCode) {
            switch (errorCode) {
                case Rvolution.Api.Common.ErrorCode.Success:
                    NotificatorComponent.Instance.Show("Messages.NewAccount", NotificationType.Information);
                    break;
                case Rvolution.Api.Common.ErrorCode.UserAlreadyRegistered:
                    // The error code fills any {0} placeholder in the translated message.
                    NotificatorComponent.Instance.Show(string.Format("Messages.AccountAlreadyExists".TranslateText(), errorCode), NotificationType.Error);
                    break;
                case Rvolution.Api.Common.ErrorCode.UserAlreadyPending:
                    NotificatorComponent.Instance.Show(string.Format("Messages.AlreadyPendingUser".TranslateText(), errorCode), NotificationType.Error);
                    break;
                default:
                    NotificatorComponent.Instance.Show(string.Format("Messages.NewAccountFailed".TranslateText(), errorCode), NotificationType.Error);
                    break;
            }
        }

        public void ShowCluf() {
            StartCoroutine(ShowClufCoroutine());
        }

        IEnumerator ShowClufCoroutine() {
            Cluf.ClufPopupComponent clufPopup=null;
            yield return StartCoroutine(
                Prefabs.Instance.InstanciatePopupComponentWithGrid<Cluf.ClufPopupComponent>("ContextualViews/Account/ClufView",result=>clufPopup=result)
            );
        }
        private bool UserEntriesValid() {
            // The checks run in this order and stop at the first failure, so only one message
            // appears. With an empty email and a short password, only EmailEmpty is shown.
            return IsEmailValid(Email.text) && IsFirstNameValid(FirstName.text) && IsLastNameValid(LastName.text) && IsPasswordValid(Password.text, ConfirmPassword.text) && IsToggleAccepted();
        }

        private bool IsToggleAccepted() {
            if (!ClufToggle.GetValue()) {
                DisplayErroMessage(AccountCreationError.ClufUnchecked);
                return false;
            }
            return true;
        }

        private bool IsEmailValid(string email) {
            if (string.IsNullOrEmpty(email)) {
                DisplayErroMessage(AccountCreationError.EmailEmpty);
                return false;
            }
            if (!Regex.IsMatch(email, @"^[A-Za-z0-9](([_\.\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\.\-ñ]?[a-zA-Z0-9]+)*)\.([A-Za-z]{2,})$")) {
                DisplayErroMessage(AccountCreationError.EmailWrongFormat);
                return false;
            }
            return true;
        }

        private bool IsFirstNameValid(string firstName) {
            if (string.IsNullOrEmpty(firstName)) {
                DisplayErroMessage(AccountCreationError.FirstNameEmpty);
                return false;
            }

            // Accepted length is 2 to 50 characters inclusive, so "A" is too short and "Al"
            // passes.
            if (firstName.Length < 2) {
                DisplayErroMessage(AccountCreationError.FirstNameTooShort);
                return false;
            }

            if (firstName.Length > 50) {
                DisplayErroMessage(AccountCreationError.FirstNameTooLong);
                return false;
            }
            return true;
        }

        private bool IsLastNameValid(string lastName) {
            if (string.IsNullOrEmpty(lastName)) {
                DisplayErroMessage(AccountCreationError.LastNameEmpty);
                return false;
            }

            if (lastName.Length < 2) {
                DisplayErroMessage(AccountCreationError.LastNameTooShort);
                return false;
            }

            if (lastName.Length > 50) {
                DisplayErroMessage(AccountCreationError.LastNameTooLong);
                return false;
            }
            return true;
        }

        private bool IsPasswordValid(string password, string confirmPassword) {
            if (string.IsNullOrEmpty(password)) {
                DisplayErroMessage(AccountCreationError.PasswordEmpty);
                return false;
            }

            // The password needs at least 6 characters, and the confirmation must then match it
            // exactly, case-sensitively.
            if (password.Length < 6) {
                DisplayErroMessage(AccountCreationError.PasswordTooShort);
                return false;
            }

            if (!password.Equals(confirmPassword)) {
                DisplayErroMessage(AccountCreationError.PasswordMismatch);
                return false;
            }

            return true;
        }

        private void DisplayErroMessage(AccountCreationError error) {
            // The enum name becomes part of the key, so PasswordTooShort shows
            // "AccountCreationError.PasswordTooShort".
            NotificatorComponent.Instance.Show("AccountCreationError." + error, NotificationType.Error);
        }

        public void Back() {
            // Destroys the whole form GameObject, including its input fields.
            Destroy(gameObject);
        }
    }
}

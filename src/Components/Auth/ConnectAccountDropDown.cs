/*
 * Drop-down for choosing, adding and logging out accounts, backed by the KnowedUsers map (email to
 * auth key) in the saved configuration. Init builds the popup tabs and Fill loads the map into the
 * popup. Adding a user chains coroutines: the login popup leads to TestAuth, which may go through
 * validation-code entry or a too-many-attempts notice and back to the login popup. Each successful
 * change saves the configuration and calls Fill again, so the list and selection follow the stored
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components.Auth
{
    public class ConnectAccountDropDown : ConnectAbstractDropBox
    {
        /// <summary>
        /// Runs every frame and hands off to the base class's per-frame logic.
        /// </summary>
        private void Update()
        {
            BaseUpdate();
        }

        public override void Init()
        {
            base.Init();

            Popup.Title = "Connect.Account";
            Popup.MultiActionTabs = new[] { new MultiActionTab()
                {
                    Header = "Connect.ChooseAccount",
                    Icon = "ContextualViews/icons/256x256/account-select",
                    IsChoicesVisible = true,
                    IsDefaultTab = true,
                    ActionElements = new[]
                    {
                        new UiElement()
                        {
                            Type = UiElementTypes.Button,
                            Caption = "Connect.AddUser",
                            Icon = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24",
                            OnClickAction = ShowLogInPopup,
                            IsVisible = () => NoInternetWarnerComponent.Instance.IsInternetActive
                        }
                    }
                }
            };
            // Checked only once, at Init, so the logout tab exists only if the connection was up
            // at that moment.
            if (NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                var newTabs = Popup.MultiActionTabs.ToList();
                newTabs.Add(new MultiActionTab()
                {
                    Header = "Connect.LogoutAccount",
                    Icon = "ContextualViews/icons/256x256/account-logout",
                    IsChoicesVisible = true,
                    OnSelectChoiceAction = RvolutionController.Instance.AuthSequence.ConnectComponent.DeleteUser
                });

                Popup.MultiActionTabs = newTabs.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds the popup from scratch. It clears it and resets the selection first so stale
        /// entries or a removed key never stay selected.
        /// </summary>
        public override System.Collections.IEnumerator Fill()
        {
            Popup.Clear();
            Popup.SetSelectedKey(null);
            var users = new Dictionary<string, object>();
            // A null map leaves the list empty; Fill then selects null.
            if (RvolutionBusiness.Instance.Configuration.KnowedUsers != null)
            {
                foreach (var key in RvolutionBusiness.Instance.Configuration.KnowedUsers)
                {
                    if (!users.ContainsKey(key.Key))
                    {
                        var user = new UserResult() { Email = key.Key, AuthKey = key.Value };
                        users.Add(user.Email, user);
                    }
                }
            }

            Popup.Fill(users);

            // Prefers the account whose stored key matches the current AuthKey. For example, with
            // {a: K1, b: K2} and AuthKey K2, b is selected.
            var selected = users.Select(k => new { k, user = k.Value as UserResult }).Where(a => a.user != null && a.user.AuthKey == RvolutionBusiness.Instance.Configuration.AuthKey)
                 .Select(a => a.k.Key).FirstOrDefault();

            if (selected == null)
            {
                // With no match, falls back to the first entry. With no users at all, selected
                // stays null.
                selected = users.Select(k => new { k, user = k.Value as UserResult }).Where(a => a.user != null)
                 .Select(a => a.k.Key).FirstOrDefault();
            }

            Popup.SetSelectedKey(selected);

            yield break;
        }

        /// <summary>
        /// Any exception, including one from a null KnowedUsers map, becomes an error notification.
        /// The list is refilled in both cases.
        /// </summary>
        public System.Collections.IEnumerator Delete(string account)
        {
            try
            {
                RvolutionBusiness.Instance.Configuration.KnowedUsers.Remove(account);
                RvolutionBusiness.Instance.SaveConfiguration();

                NotificatorComponent.Instance.Show("Messages.UserDeleted", NotificationType.Information);
            }
            catch (System.Exception e)
            {
                NotificatorComponent.Instance.Show("Messages.UserNotDeleted", NotificationType.Error);
                Debug.Log(e);
            }

            yield return Fill();
        }

        public void ShowLogInPopup()
        {
            // Opens the login popup with Success as its code; failure paths pass their own code
            // instead.
            ShowLogInPopup(ErrorCode.Success);
        }

        private void ShowLogInPopup(ErrorCode errorCode)
        {
            StartCoroutine(ShowLogInPopupCoroutine(errorCode));
        }

        private System.Collections.IEnumerator ShowLogInPopupCoroutine(ErrorCode errorCode)
        {
            LogInComponent logInComponent = null;
            // Instantiation may yield null, in which case nothing is wired up.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LogInComponent>(
                "ContextualViews/Account/LogInPopup",
                result => logInComponent = result);

            if (logInComponent == null)
            {
                yield break;
            }

            logInComponent.SetErrorMessage(errorCode);
            // Reads the email and password fields when the login event fires, not when the popup
            // opens.
            logInComponent.OnLogin.AddListener(() => StartCoroutine(TestAuth(logInComponent.Email.text, logInComponent.Password.text)));
            var viewLogIn = logInComponent.gameObject.GetComponent<ViewComponent>();
            // Default destroy-on-cancel is turned off and the cancel event is replaced, so
            // cancelling destroys the whole popup object through this listener.
            viewLogIn.DestroyOnCancel = false;
            viewLogIn.OnCancel = new UnityEvent();
            viewLogIn.OnCancel.AddListener(() => Destroy(logInComponent.gameObject));
        }

        private System.Collections.IEnumerator TestAuth(string email, string password)
        {
            // Empty input skips the network call and reopens the login popup with a specific
            // error.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                ShowLogInPopup(ErrorCode.EmailOrPasswordNull);
                yield break;
            }

            AuthResult auth = null;
            yield return RvolutionCloudClient.Auth(
                email,
                password,
                result => auth = result);

            // A null result means no response came back; it is reported as a connection error.
            if (auth == null)
            {
                ShowLogInPopup(ErrorCode.ConnectionError);
                yield break;
            }

            // An unvalidated account goes to code entry. On success there, TestAuth runs again
            // with the same credentials.
            if (auth.ErrorCode == ErrorCode.NotValidated)
            {
                yield return AskForValidationCode(email, password);
                yield break;
            }

            if (auth.ErrorCode == ErrorCode.TooManyValidationAttempt)
            {
                // Waits until the notice is closed before reopening login.
                yield return ShowTooManyAttemptsPopup();
                ShowLogInPopup();
                yield break;
            }

            if (auth.ErrorCode != ErrorCode.Success)
            {
                ShowLogInPopup(auth.ErrorCode);
                yield break;
            }

            var authKey = auth.Key.ToString();
            // Removes every email sharing this key first, so one auth key maps to one email. For
            // example, {a: K1} followed by a login as b returning K1 ends as {b: K1}.
            if (RvolutionBusiness.Instance.Configuration.KnowedUsers.ContainsValue(authKey))
            {
                // On supprime si l'auth key existe déjà dans la liste des utilisateurs
                foreach (var item in RvolutionBusiness.Instance.Configuration.KnowedUsers.Where(item => item.Value == authKey).ToList())
                {
                    RvolutionBusiness.Instance.Configuration.KnowedUsers.Remove(item.Key);
                }
            }

            // An email already present gets its auth key replaced; entries sharing the same
            // auth key were removed above.
            RvolutionBusiness.Instance.Configuration.KnowedUsers[email] = authKey;
            // Making this the current key lets the following Fill select the new account.
            RvolutionBusiness.Instance.Configuration.AuthKey = auth.Key.ToString();

            RvolutionBusiness.Instance.SaveConfiguration();

            yield return Fill();
        }

        /// <summary>
        /// Only wires up the popup's callbacks and returns; it does not wait for input.
        /// </summary>
        private System.Collections.IEnumerator AskForValidationCode(string email, string password)
        {
            SimpleFlexiblePinCodeComponent pin = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>(
                "ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup",
                result => pin = result);

            if (pin == null)
            {
                yield break;
            }

            pin.Init("ValidationCode.Title", "ValidationCode.Disclaimer", "Button.Cancel", code =>
            {
                // Runs the send as its own coroutine, then closes the pin popup immediately.
                SendValidationCode(email, password, code);
                pin.DestroyThis();
            });
            pin.OnCancel += () =>
            {
                ShowLogInPopup();
                pin.DestroyThis();
            };
        }

        private void SendValidationCode(string email, string password, string code)
        {
            StartCoroutine(SendValidationCodeCoroutine(email, password, code));
        }

        private System.Collections.IEnumerator SendValidationCodeCoroutine(string email, string password, string code)
        {
            // Starts as ConnectionError so a missing or null reply falls into the failure branch.
            var result = new ValidationCodeResult {ErrorCode = ErrorCode.ConnectionError};
            yield return RvolutionCloudClient.ValidationCode(email, code, k => result = k);

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("ValidationCode.Success", NotificationType.Information);
                // Validation succeeded, so the original login is retried to obtain and store the
                // auth key.
                yield return TestAuth(email, password);
            }
            else if (result != null && result.ErrorCode == ErrorCode.TooManyValidationAttempt)
            {
                NotificatorComponent.Instance.Show("ValidationCode.TooMuchTry", NotificationType.Error);
                yield return ShowTooManyAttemptsPopup();
                ShowLogInPopup();
            }
            else
            {
                NotificatorComponent.Instance.Show("ValidationCode.Failed", NotificationType.Error);
                ShowLogInPopup();
            }
        }

        /// <summary>
        /// Shows a single OK button. WaitForClose makes callers continue only after the user
        /// dismisses it.
        /// </summary>
        private System.Collections.IEnumerator ShowTooManyAttemptsPopup()
        {
            SimpleFlexibleQuestionPopupComponent blockedPopup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                k => blockedPopup = k);

            if (blockedPopup == null)
            {
                yield break;
            }

            blockedPopup.Init(
                new[] { new SimpleFlexibleQuestionButtonModel { AnswerValue = "Button.Ok", DefaultSelected = true } },
                "ValidationCode.Title",
                "ValidationCode.TooManyAttemptDisclaimer",
                () => blockedPopup.DestroyThis());

            yield return blockedPopup.WaitForClose();
        }
    }
}

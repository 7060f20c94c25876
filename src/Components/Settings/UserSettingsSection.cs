/*
 * Builds the user-account part of the settings list and runs the popups and cloud requests behind
 * its buttons. GetItems gathers three subsections in a fixed order: the account entries first,
 * with no network call, then the token list after a cloud request, then subscriptions. Each button
 * callback starts a coroutine on the shared controller instance. After a token is activated or
 * released, the code calls OnRefreshSection so the owner can rebuild the section. An email change
 * goes through an input popup and a change request. If the server asks for one, a PIN prompt loops
 * until it succeeds or is abandoned, and only then is the stored configuration updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class UserSettingsSection : BaseSettingsSection
    {
        public UserSettingsSection(Action<string> onRefreshChoiceElement, Action onRefreshSection)
            : base(onRefreshChoiceElement, onRefreshSection)
        {
        }

        /// <summary>
        /// Yields each subsection coroutine in turn, so entries are added in a fixed order and the
        /// list is delivered only once every request has finished. If the token request fails,
        /// GetTokensSubsection never calls back. In that case the whole token block, including its
        /// title and add button, is left out.
        /// </summary>
        public override IEnumerator GetItems(Action<List<SettingsModel>> onListResult)
        {
            var result = new List<SettingsModel>();
            result.AddRange(GetAccountSubsection());
            yield return GetTokensSubsection(k => result.AddRange(k));
            yield return GetSubscriptionsSubsection(k => result.AddRange(k));
            onListResult?.Invoke(result);
        }

        /// <summary>
        /// The email text is read from Settings once, when the list is built. The change-email
        /// button wraps its coroutine in a lambda because the model takes an Action, while
        /// ResetPassword already matches that signature and is passed directly.
        /// </summary>
        private SettingsModel[] GetAccountSubsection()
        {
            return new SettingsModel[]
            {
                new SettingsTitleModel("AccountConfigView.Header"),
                new SettingsSimpleTextModel(RvolutionBusiness.Instance.Settings.Email),
                new SettingsButtonModel("AccountConfigView.ChangeEmail",
                    () => { RvolutionController.Instance.StartCoroutine(ChangeEmailCoroutine()); }),
                new SettingsButtonModel("SignIn.HeaderResetPassword", ResetPassword),
                new SettingsSpaceModel(),
            };
        }

        /// <summary>
        /// Starts with the title and the add-token button, then adds one revoke button per returned
        /// token and a trailing spacer. On a null or non-OK response it exits before onResult, so
        /// the caller gets nothing for this subsection.
        /// </summary>
        private IEnumerator GetTokensSubsection(Action<SettingsModel[]> onResult)
        {
            var result = new List<SettingsModel>
                {new SettingsTitleModel("AccountConfigView.TokenList"),
                new SettingsButtonModel("AccountConfigView.TokenButton",
                    () => RvolutionController.Instance.StartCoroutine(ShowAddNewTokenPopupCoroutine()))};

            TokensResult resultGetTokens = null;
            yield return RvolutionCloudClient.GetTokens(k => resultGetTokens = k);

            // A null result means no response arrived, and is treated like any other failed
            // request.
            if (resultGetTokens == null || !ErrorCode.GET_TOKENS_OK.Equals(resultGetTokens.ErrorCode))
                yield break;

            // Each label is the translated revoke text with the token inserted.
            // RevokeTokenCoroutine later recovers the token by splitting this label on double
            // quotes, so the translated text must place the token between its first pair of
            // quotes.
            var tokenModels = resultGetTokens.Tokens.Select(k =>
                new SettingsButtonModel(LocalizationComponent.TranslateText("SettingsPopup.RevokeToken", new object[] { k.Token }),
                    null)).ToList();

            foreach (var model in tokenModels)
            {
                // OnClick is set after creation because the callback needs the model itself. Since
                // C# 5, a foreach variable is scoped to each iteration, so each closure captures
                // its own model.
                model.OnClick = () =>
                    RvolutionController.Instance.StartCoroutine(RevokeTokenCoroutine(model));
            }

            result.AddRange(tokenModels);
            result.Add(new SettingsSpaceModel());
            onResult?.Invoke(result.ToArray());
        }

        /// <summary>
        /// Produces only the subscriptions title and ends without waiting on anything, so it adds
        /// no delay to GetItems.
        /// </summary>
        private IEnumerator GetSubscriptionsSubsection(Action<SettingsModel[]> onResult)
        {
            var result = new List<SettingsModel>
                {
                    new SettingsTitleModel("AccountConfigView.Subscriptions")
                };

            onResult?.Invoke(result.ToArray());
            yield break;
        }

        /// <summary>
        /// Opens the add-token popup with the configured email as the mail target and the
        /// change-account button disabled. If the prefab fails to load, nothing else happens.
        /// </summary>
        private IEnumerator ShowAddNewTokenPopupCoroutine()
        {
            AddTokenComponent tokenComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<AddTokenComponent>(
                "ContextualViews/PopupWindows/OutlinedAddTokenPopup",
                result => { tokenComponent = result; });

            if (tokenComponent == null)
                yield break;

            tokenComponent.SetTitle("AccountConfigView.NewToken");
            tokenComponent.SetMailTarget(RvolutionBusiness.Instance.Configuration.Email);
            // The token text is read when the user submits, not when the handler is attached.
            tokenComponent.OnSubmitEvent += () =>
                RvolutionController.Instance.StartCoroutine(AddNewTokenCoroutine(tokenComponent.TokenInput.text));
            tokenComponent.DisableChangeAccountButton();
        }

        /// <summary>
        /// Activates a token for this device using the stored auth key. Blank input returns at
        /// once, and a null or non-OK response ends silently; only success asks the owner to
        /// refresh.
        /// </summary>
        public IEnumerator AddNewTokenCoroutine(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                yield break;

            var deviceId = RvolutionBusiness.GetDeviceId();
            ErrorCodeResult errorCodeToken = null;
            yield return RvolutionCloudClient.ActivateToken(
                RvolutionBusiness.Instance.AuthKey, token, deviceId,
                k => errorCodeToken = k);

            if (errorCodeToken == null || !ErrorCode.ACTIVATE_TOKEN_OK.Equals(errorCodeToken.ErrorCode))
                yield break;
            
            OnRefreshSection?.Invoke();
        }

        private IEnumerator RevokeTokenCoroutine(SettingsButtonModel tokenModel)
        {
            ErrorCodeResult resultRemoveTokens = null;
            yield return RvolutionCloudClient.ReleaseToken(
                tokenModel.Label.Split('"')[1],
                k => resultRemoveTokens = k);

            // A failure is only logged and the list is not refreshed; success triggers
            // OnRefreshSection so the released token disappears once the owner rebuilds.
            if (resultRemoveTokens == null || !ErrorCode.RELEASE_TOKEN_OK.Equals(resultRemoveTokens.ErrorCode))
            {
                Debug.Log("Something gone wrong on RemoveTokenRequest.");
                yield break;
            }

            OnRefreshSection?.Invoke();
        }

        #region Account settings methods

        private IEnumerator ChangeEmailCoroutine()
        {
            // The focused object is saved before any popup opens so it can be reselected after the
            // request and after each PIN attempt.
            var currentFocus = EventSystem.current.currentSelectedGameObject;
            var newMail = (string)null;

            SimpleNamer simpleNamerComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleNamer>(
                "ContextualViews/PopupWindows/PopupInputFieldSingle",
                result => { simpleNamerComponent = result; });

            if (simpleNamerComponent == null)
                yield break;

            simpleNamerComponent.Title.text = "AccountConfigView.ChangeEmail";
            simpleNamerComponent.PlaceHolder.text = "AccountConfigView.NewEmail";
            simpleNamerComponent.Input.text = "";
            // newMail stays null unless the user submits. Closing the popup without submitting
            // therefore leads CheckMail to return null, which ends the coroutine.
            simpleNamerComponent.OnSubmit.AddListener(() => { newMail = simpleNamerComponent.Input.text; });

            yield return simpleNamerComponent.WaitForClose();

            newMail = CheckMail(newMail);
            if (string.IsNullOrWhiteSpace(newMail))
                yield break;

            ErrorCodeResult errorCodeResult = null;
            yield return RvolutionCloudClient.ChangeMail(newMail,
                r => { errorCodeResult = r; });
            // Focus is restored once the change request has returned, before its result is
            // handled, so the error notices and the PIN popup come after it.
            currentFocus.GetComponent<Selectable>().Select();

            if (errorCodeResult != null)
            {
                // OK stores the new address at once, PIN-required enters the PIN loop, the two
                // known conflicts get their own messages, and any other code shows a generic
                // error.
                switch (errorCodeResult.ErrorCode)
                {
                    case ErrorCode.CHANGE_MAIL_OK:
                        UpdateMail(newMail);
                        break;
                    case ErrorCode.CHANGE_MAIL_PIN_REQUIRED:
                        yield return AskPinCode(newMail, currentFocus);
                        break;
                    case ErrorCode.CHANGE_MAIL_ALREADY_PENDING_USER:
                        NotificatorComponent.Instance.Show("AccountConfigView.AlreadyPendingUser",
                            NotificationType.Error);
                        break;
                    case ErrorCode.CHANGE_MAIL_MAIL_ALREADY_EXISTS:
                        NotificatorComponent.Instance.Show("AccountConfigView.MailAlreadyExists",
                            NotificationType.Error);
                        break;
                    default:
                        NotificatorComponent.Instance.Show("AccountConfigView.ErrorOccured", NotificationType.Error);
                        break;
                }
            }
            else
            {
                NotificatorComponent.Instance.Show("AccountConfigView.ErrorOccured", NotificationType.Error);
            }
        }

        private string CheckMail(string newMail)
        {
            if (string.IsNullOrWhiteSpace(newMail))
                return null;

            var newMailTrimmed = newMail.ToLowerInvariant();
            if (newMailTrimmed.Equals(RvolutionBusiness.Instance.Configuration.Email))
            {
                NotificatorComponent.Instance.Show("AccountConfigView.InvalidEmail", NotificationType.Error);
                return null;
            }

            return newMailTrimmed;
        }

        /// <summary>
        /// Re-keys the current account's entry in KnowedUsers to the new address, and drops any
        /// other entry already keyed by it, so Add never meets a duplicate key. For example, with
        /// old a@x, new b@x and users {a@x:1, b@x:2, c@x:3}, the result is {b@x:1, c@x:3}.
        /// </summary>
        private void UpdateMail(string newMail)
        {
            NotificatorComponent.Instance.Show("ValidationCode.ChangeMailSuccess", NotificationType.Information);

            var newKnownUsers = new Dictionary<string, string>();
            foreach (var knowedUser in RvolutionBusiness.Instance.Configuration.KnowedUsers)
            {
                if (knowedUser.Key == RvolutionBusiness.Instance.Configuration.Email)
                    newKnownUsers.Add(newMail, knowedUser.Value);
                else if (knowedUser.Key != newMail)
                    newKnownUsers.Add(knowedUser.Key, knowedUser.Value);
            }

            RvolutionBusiness.Instance.Configuration.KnowedUsers = newKnownUsers;
            // Email is replaced only after the loop, because the loop matches keys against the old
            // value.
            RvolutionBusiness.Instance.Configuration.Email = newMail;
            RvolutionBusiness.Instance.SaveConfiguration();
            RvolutionController.Instance.SaveSettings(true);
        }

        /// <summary>
        /// Repeats the PIN attempt while the inner coroutine reports true, meaning an invalid code
        /// or no server response. Each attempt also reselects the saved focus.
        /// </summary>
        private IEnumerator AskPinCode(string newMail, GameObject currentFocus)
        {
            var needToAsk = true;
            while (needToAsk)
                yield return AskPinCode(newMail, r =>
                {
                    needToAsk = r;
                    currentFocus.GetComponent<Selectable>().Select();
                });
        }

        /// <summary>
        /// Reports true to ask again and false to stop. A blank or cancelled code stops and cancels
        /// the pending change, and so do too many tries or any unexpected code. OK applies the new
        /// email and stops, an invalid code asks again, and a null response shows an error and asks
        /// again.
        /// </summary>
        private IEnumerator AskPinCode(string newMail, Action<bool> onResult)
        {
            string code = null;
            yield return ValidateNewMail(newMail, r => code = r);
            if (!string.IsNullOrWhiteSpace(code))
            {
                ValidationCodeResult validationCodeResult = null;
                yield return RvolutionCloudClient.ValidationCode(newMail, code,
                    r => validationCodeResult = r);

                if (validationCodeResult != null)
                {
                    switch (validationCodeResult.ErrorCode)
                    {
                        case ErrorCode.VALIDATION_CODE_OK:
                            UpdateMail(newMail);
                            onResult?.Invoke(false);
                            break;
                        case ErrorCode.VALIDATION_CODE_VALIDATION_CODE_TOO_MUCH_TRY:
                            NotificatorComponent.Instance.Show("ValidationCode.TooMuchTry", NotificationType.Error);
                            yield return CancelMailChange();
                            onResult?.Invoke(false);
                            break;
                        case ErrorCode.VALIDATION_CODE_VALIDATION_CODE_INVALID:
                            onResult?.Invoke(true);
                            break;
                        default:
                            yield return CancelMailChange();
                            onResult?.Invoke(false);
                            break;
                    }
                }
                else
                {
                    onResult?.Invoke(true);
                    NotificatorComponent.Instance.Show("Impossible de contacter le serveur", NotificationType.Error);
                }
            }
            else
            {
                onResult?.Invoke(false);
                yield return CancelMailChange();
            }
        }

        /// <summary>
        /// Shows the PIN popup and reports the entered code, or null on cancel; both paths destroy
        /// the popup themselves. If the prefab fails to load, OnResult is never called, so the
        /// caller's code stays null and is handled as a cancel.
        /// </summary>
        private IEnumerator ValidateNewMail(string newMail, Action<string> OnResult)
        {
            SimpleFlexiblePinCodeComponent pin = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>(
                "ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup",
                result => { pin = result; });

            if (pin == null)
                yield break;

            pin.Init("ValidationCode.Title", "ValidationCode.Disclaimer", "Button.Cancel",
                (string code) =>
                {
                    OnResult?.Invoke(code);
                    pin.DestroyThis();
                });

            pin.OnCancel += () =>
            {
                OnResult?.Invoke(null);
                pin.DestroyThis();
            };

            yield return pin.WaitForClose();
        }

        /// <summary>
        /// Shows the cancellation notice first, then asks the server to drop the pending email
        /// change.
        /// </summary>
        private IEnumerator CancelMailChange()
        {
            NotificatorComponent.Instance.Show("AccountConfigView.CancelChangeEmail",
                NotificationType.Error);
            ErrorCodeResult errorCodeResult = null;
            yield return RvolutionCloudClient.CancelChangeMail(r => { errorCodeResult = r; });
        }

        private void ResetPassword()
        {
            RvolutionController.Instance.StartCoroutine(ShowResetPasswordCoroutine());
        }

        /// <summary>
        /// Goes to the login screen only when the popup closes and reports that a reset was
        /// requested. If the prefab fails to load, nothing happens.
        /// </summary>
        private IEnumerator ShowResetPasswordCoroutine()
        {
            ResetPasswordComponent resetPasswordComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ResetPasswordComponent>(
                "ContextualViews/Account/ResetPasswordPopup",
                result => { resetPasswordComponent = result; });

            if (resetPasswordComponent == null)
                yield break;

            var passwordResetRequested = false;
            yield return resetPasswordComponent.WaitForClose(k => passwordResetRequested = k);
            if (passwordResetRequested)
                RvolutionController.Instance.GoToLogin();
        }

        #endregion
    }
}

/*
 * Signs in with the configured email and auth key, then branches on the account's licence status.
 * Full or trial access saves the configuration and clears the error. A needed token leads through
 * a help wizard, a token entry popup and an activation request. Denied access opens a subscription
 * popup. Results come back through callbacks that set locals or fields: _tokenToAdd is filled by
 * the popup, and _activateTokenMsgDictionary must be built by InitTokenMessages before
 * MakeAnAddTokenRequest reads it. CurrentConnectError carries the outcome: None, AuthFailed, or a
 * redirect to auto or manual connect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Security;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckTokenAuthStep : IAuthStep
    {
        private AuthSequenceContext _context;
        /// <summary>
        /// Filled only when the user submits the token popup; it stays empty if the popup closes
        /// without a submit.
        /// </summary>
        private string _tokenToAdd;
        /// <summary>
        /// Maps activation error codes to localized messages. The GenericError entry is the
        /// fallback for codes it lacks.
        /// </summary>
        private Dictionary<ErrorCode, string> _activateTokenMsgDictionary;

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // Resuming restores role names and the trial flag from the saved data and makes no
            // server call.
            RvolutionBusiness.Instance.RoleNames = context.ResumingAuthStepData.RoleNames;
            RvolutionBusiness.Instance.IsCurrentUserInTrialMode = context.ResumingAuthStepData.IsCurrentUserInTrialMode;
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            // Copied onto the context so that SetRoleName and GetMessage can read the email and
            // auth key from it.
            _context.Configuration = RvolutionBusiness.Instance.Configuration;

            bool roleNameResult = false;

            yield return SetRoleName((k) =>
            {
                roleNameResult = k;
            });

            if (!roleNameResult)
            {
                // SetRoleName has already set AuthFailed here.
                yield break;
            }

            var licenceHelper = new UserLicenceHelper();

            // If the callback never changes it, Unknown remains and is treated as an
            // authentication failure.
            var licenceStatus = LicenceStatusEnum.Unknown;

            yield return licenceHelper.GetUserLicenceStatus((k) =>
            {
                licenceStatus = k;
            });

            if (licenceStatus == LicenceStatusEnum.Unknown)
            {
                _context.CurrentConnectError = ConnectErrorEnum.AuthFailed;
                yield break;
            }

            if (licenceStatus == LicenceStatusEnum.FullAccess)
            {
                RvolutionBusiness.Instance.IsCurrentUserInTrialMode = false;
                FinalizeAuthStep();
                yield break;
            }

            if (licenceStatus == LicenceStatusEnum.TrialAccess)
            {
                RvolutionBusiness.Instance.IsCurrentUserInTrialMode = true;
                FinalizeAuthStep();
                yield break;
            }

            if (licenceStatus == LicenceStatusEnum.TokenNeeded)
            {

                InitTokenMessages();

                // Returns after the wizard has lost focus and the token popup has been destroyed.
                yield return ShowTokenHelp();

                if (!string.IsNullOrEmpty(_tokenToAdd))
                {
                    yield return MakeAnAddTokenRequest(_tokenToAdd);

                    // Set after the request whatever its outcome. This overwrites any
                    // GoToManualConnect that the popups' cancel or change-account handlers set
                    // meanwhile.
                    _context.CurrentConnectError = ConnectErrorEnum.GoToAutoConnect;
                }
                else
                {
                    // No token was submitted, for example because the wizard failed to open or the
                    // popup closed without a submit.
                    _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                }

                yield break;
            }

            if (licenceStatus == LicenceStatusEnum.DeniedAccess)
            {
                // The callback decides the outcome. A found subscription is treated as full
                // access; otherwise the sequence goes to manual connect.
                yield return RvolutionController.Instance.ShowSubscriptionPopupCoroutine(ErrorCode.SubscriptionNotFound, (isSubscriptionFound) =>
                {
                    if (isSubscriptionFound)
                    {
                        RvolutionBusiness.Instance.IsCurrentUserInTrialMode = false;
                        FinalizeAuthStep();
                    }
                    else
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                });
            }
        }

        /// <summary>
        /// Signs in and, on success, stores the role names and the player-token flag before
        /// reporting true. A null result sets AuthFailed and reports false.
        /// </summary>
        private IEnumerator SetRoleName(Action<bool> onResult)
        {
            AuthResult authResult = null;
            yield return VelmeLin.Auth(_context.Configuration.Email, _context.Configuration.AuthKey, (k) =>
             {
                 authResult = k;
             });

            if (authResult == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.AuthFailed;
                onResult?.Invoke(false);
                yield break;
            }
            RvolutionBusiness.Instance.RoleNames = authResult.RoleNames;
            RvolutionBusiness.Instance.IsAnyRvolutionPlayerTokenRegistered = authResult.IsAnyRvolutionPlayerTokenRegistered;
            onResult?.Invoke(true);
        }

        /// <summary>
        /// Shared by every successful licence path: it persists the configuration and clears the
        /// error.
        /// </summary>
        private void FinalizeAuthStep()
        {
            RvolutionBusiness.Instance.SaveConfiguration();
            _context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(LocalizationComponent.TranslateText("AuthView.LoginAs"), context.Configuration.Email);
        }

        private void InitTokenMessages()
        {
            _activateTokenMsgDictionary = new Dictionary<ErrorCode, string>()
                    {
                        {ErrorCode.BadCredentials, LocalizationComponent.TranslateText("ActivateToken.BadCredentials")},
                        {ErrorCode.Success, LocalizationComponent.TranslateText("ActivateToken.None")},
                        {ErrorCode.KeyAlreadyInUse, LocalizationComponent.TranslateText("ActivateToken.AlreadyInUse")},
                        {ErrorCode.TooManyTrialsAsked, LocalizationComponent.TranslateText("ActivateToken.TooMuchTry")},
                        {ErrorCode.KeyNotFound, LocalizationComponent.TranslateText("ActivateToken.NotFound")},
                        {ErrorCode.GenericError, LocalizationComponent.TranslateText("ActivateToken.Failed")},
                    };
        }

        private IEnumerator ShowTokenHelp()
        {
            WizardComponent wizardComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<WizardComponent>("ContextualViews/Helpers/Wizard", (result =>
            {
                wizardComponent = result;
            }));

            // Without a wizard, the token popup is never shown, so _tokenToAdd stays empty.
            if (wizardComponent == null)
            {
                yield break;
            }

            // The wizard runs as its own coroutine on AuthSequence, and this one waits for the
            // view's focus-out instead of for that coroutine.
            AuthSequence.Instance.StartCoroutine(wizardComponent.Show(WizardEnum.TokenV4));

            bool isDisposed = false;
            wizardComponent.GetComponent<ViewComponent>().OnFocusOut.AddListener(() =>
            {
                isDisposed = true;
            });
            yield return new WaitUntil(() => isDisposed);

            yield return ShowAddTokenWindow(LocalizationComponent.TranslateText("ActivateToken.TokenNeededForCloud"));
        }


        /// <summary>
        /// Waits until the popup is destroyed. Submit records the entered text; change account and
        /// cancel set manual connect.
        /// </summary>
        private IEnumerator ShowAddTokenWindow(string msgError = null)
        {
            AddTokenComponent tokenComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<AddTokenComponent>("ContextualViews/PopupWindows/OutlinedAddTokenPopup", view =>
            {
                tokenComponent = view;
            });

            bool isDisposed = false;

            tokenComponent.SetTitle("AuthView.NewToken");
            tokenComponent.SetMailTarget(_context.Configuration.Email);
            tokenComponent.OnSubmitEvent += () =>
            {
                // The text is read at submit time. Only destruction ends the wait.
                _tokenToAdd = tokenComponent.TokenInput.text;
            };
            tokenComponent.OnDestroyEvent += () =>
            {
                isDisposed = true;
            };
            tokenComponent.OnChangeAccountEvent += () =>
            {
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
            };
            tokenComponent.GetComponent<ViewComponent>().OnCancel.AddListener(() =>
            {
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
            });

            yield return new WaitUntil(() => isDisposed);
        }

        public IEnumerator MakeAnAddTokenRequest(string text)
        {
            // A null or empty token is sent as an empty string.
            var keyToSend = "";
            if (!string.IsNullOrEmpty(text))
            {
                keyToSend = text;
            }

            var deviceId = RvolutionBusiness.GetDeviceId();

            ErrorCodeResult errorCodeToken = null;

            yield return RvolutionCloudClient.ActivateToken(RvolutionBusiness.Instance.AuthKey, keyToSend, deviceId, k =>
            {
                errorCodeToken = k;
            });

            // A missing response counts as GenericError. TokenAlreadyUnlocked is accepted like
            // Success.
            var errorCode = errorCodeToken == null ? ErrorCode.GenericError : errorCodeToken.ErrorCode; ;
            if (errorCode == ErrorCode.Success || errorCode == ErrorCode.TokenAlreadyUnlocked)
            {
                yield break;
            }

            Debug.Log("Something gone wrong on ActivateToken request.");

            // Chooses the message for the code, falling back to GenericError. For example,
            // KeyNotFound picks the ActivateToken.NotFound text, while an unmapped code such as
            // SubscriptionNotFound picks ActivateToken.Failed. It then reopens the token popup and
            // waits for it again.
            yield return ShowAddTokenWindow(_activateTokenMsgDictionary.ContainsKey(errorCode) ? _activateTokenMsgDictionary[errorCode] : _activateTokenMsgDictionary[ErrorCode.GenericError]);
        }
    }
}

/*
 * Runs the account section of the desktop settings screen. It shows the account email, server name
 * and last collection alias, and lists the account's tokens fetched from the cloud client. It also
 * runs the coroutines that add a token, change the email (with an optional PIN validation step),
 * disconnect and delete the account. Start builds the localized message tables and fetches the
 * token list; each successful fetch destroys and re-creates the token rows, then rewires explicit
 * controller navigation for the fixed buttons and the rows. Cloud results arrive through callbacks
 * that set a local before the coroutine resumes, and popups are awaited with WaitForClose.
 */
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Business;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using System;
using JsonFx.Json;
using Assets.Scripts.Components.CollectionChoice;
using Assets.Scripts.Components.AutoUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Assets.Scripts.Components.Settings;

namespace Assets.Scripts.Components.Settings
{

    public class AccountViewDesktopComponent : SettingsAutoUiView
    {
        public GameObject TokenAddedContainer;
        public GameObject TokenAddedPrefab;
        public Text AccountEmail;
        public Text ServerInfo;
        public Text CollectionInfo;

        /// <summary>
        /// Rows currently shown in TokenAddedContainer, in the order the server returned them.
        /// GetTokenRequest replaces the whole list, and the navigation methods read it, so it must
        /// stay in step with the instantiated rows.
        /// </summary>
        private List<TokenAddedComponent> _token = new List<TokenAddedComponent>();
        public GameObject TokenMobilePrefab;

        public Button StatisticsNasButton;
        [SerializeField]
        private Button ChangeMailButton;
        [SerializeField]
        private Button _deleteAccountButton;
        public Button DisconnectButton;
        public Button SaveButton;
        public Button AddTokenButton;
        public Text TokenErrorMessage;
        private SettingsComponent _parent;
        public GameObject TokenLoader;
        public Toggle AccountToggle;
        [SerializeField]
        private GameObject _changeEmailPopup;

        /// <summary>
        /// Translated messages for token activation results. MakeAnAddTokenRequest shows the Failed
        /// entry for any code not listed here.
        /// </summary>
        private Dictionary<ErrorCode, string> _activateTokenMsgDictionary;
        private Dictionary<ErrorCode, string> _getTokenMsgDictionary;

        /// <summary>
        /// Translated messages for token release results, keyed like the activation table. This
        /// stays null until Start has run InitMessages.
        /// </summary>
        public Dictionary<ErrorCode, string> ReleaseTokenMsgDictionary;

        /// <summary>
        /// The message tables are built before the first fetch is started. StartCoroutine runs
        /// GetTokenRequest up to its first yield, which turns the loader on before the error label
        /// is hidden.
        /// </summary>
        void Start()
        {
            InitMessages();
            StartCoroutine(GetTokenRequest());
            TokenErrorMessage.gameObject.SetActive(false);
        }


        void InitMessages()
        {
            // Each table has Failed as the shared fallback text "ActivateToken.Failed", so a
            // lookup on Failed always succeeds.
            _activateTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.BadCredentials, LocalizationComponent.TranslateText("ActivateToken.BadCredentials") },
                { ErrorCode.Success, LocalizationComponent.TranslateText("ActivateToken.None") },
                {ErrorCode.AlreadyInUse, LocalizationComponent.TranslateText("ActivateToken.AlreadyInUse")},
                {ErrorCode.TooMuchTry, LocalizationComponent.TranslateText("ActivateToken.TooMuchTry")},
                {ErrorCode.NotFound, LocalizationComponent.TranslateText("ActivateToken.NotFound")},
                {ErrorCode.Failed ,LocalizationComponent.TranslateText("ActivateToken.Failed")}
            };
            _getTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.Success, LocalizationComponent.TranslateText("GetToken.None") },
                {ErrorCode.Failed ,LocalizationComponent.TranslateText("ActivateToken.Failed")}
            };

            ReleaseTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.Success, LocalizationComponent.TranslateText("ReleaseToken.None") },
                {ErrorCode.NotFound, LocalizationComponent.TranslateText("ReleaseToken.NotFound")},
                {ErrorCode.Failed ,LocalizationComponent.TranslateText("ActivateToken.Failed")}
            };
        }

        public override Selectable GetFirstElement()
        {
            return ChangeMailButton;
        }

        /// <summary>
        /// Returns the first selectable of the last token row, or AddTokenButton when there are no
        /// rows. SaveButton's up link is built from this, so moving up from Save lands at the
        /// bottom of the list.
        /// </summary>
        public override Selectable GetLastElement()
        {
            var lastToken = _token.LastOrDefault();

            if(lastToken != null)
            {
                return lastToken.GetFirstElement();
            }
            else
            {
                return AddTokenButton;
            }

        }

        /// <summary>
        /// Fills the header texts from the current settings and configuration and keeps the parent
        /// settings component.
        /// </summary>
        public override void Init(SettingsComponent parent)
        {
            AccountEmail.text = RvolutionBusiness.Instance.Settings.Email;
            ServerInfo.text = RvolutionBusiness.Instance.Configuration.ServerName;
            CollectionInfo.text = RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias;
            _parent = parent;
        }


        public override void Save()
        {

        }

        /// <summary>
        /// Builds the explicit navigation graph for the fixed buttons. ChangeMail, Disconnect and
        /// DeleteAccount form the top row: up goes to SaveButton when it is active and to null
        /// otherwise, and down goes to the statistics button. Order matters, because later buttons
        /// copy left/right targets from the Navigation values already reassigned above them. For
        /// example, Statistics and AddToken take their right target from Disconnect's new value,
        /// which is _deleteAccountButton.
        /// </summary>
        public override void InitNavigation()
        {
            var firstTokenAdded = _token.FirstOrDefault();

            // A null target leaves that direction with no destination under explicit navigation.
            var lastActiveSelectable = SaveButton != null && SaveButton.IsActive() ? SaveButton : null;

            // Navigation is a struct, so reading ChangeMailButton.navigation.selectOnLeft copies
            // the previous left target before the new value replaces it.
            ChangeMailButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = lastActiveSelectable,
                selectOnDown = StatisticsNasButton,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton
            };

            DisconnectButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = lastActiveSelectable,
                selectOnDown = StatisticsNasButton,
                selectOnLeft = ChangeMailButton,
                selectOnRight = _deleteAccountButton
            };

            _deleteAccountButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = lastActiveSelectable,
                selectOnDown = StatisticsNasButton,
                selectOnLeft = DisconnectButton,
                selectOnRight = _deleteAccountButton.navigation.selectOnRight
            };

            StatisticsNasButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = ChangeMailButton,
                selectOnDown = AddTokenButton,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton.navigation.selectOnRight
            };

            var topToken = _token.FirstOrDefault();

            // Down from AddTokenButton leads into the first token row, or straight to SaveButton
            // when the list is empty.
            AddTokenButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = StatisticsNasButton,
                selectOnDown = topToken != null ? topToken.GetFirstElement() : lastActiveSelectable,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton.navigation.selectOnRight

            };

            if(SaveButton != null)
            {
                // Save wraps the cycle: up goes to the last token or AddTokenButton, and down goes
                // back to ChangeMailButton.
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = GetLastElement(),
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight
                };
            }


        }

        /// <summary>
        /// The token argument is null here, so the activation request goes out with an empty token
        /// string.
        /// </summary>
        public void AddTokenRequest()
        {
            StartCoroutine(MakeAnAddTokenRequest(null));
        }

        public void MakeAnAddTokenRequestCoroutine(string text)
        {
            StartCoroutine(MakeAnAddTokenRequest(text));
        }

        /// <summary>
        /// Sends an activation request for the given token. Success or failure is reported in
        /// TokenErrorMessage, and on success the list is refreshed from the server.
        /// </summary>
        public IEnumerator MakeAnAddTokenRequest(string text)
        {
            var token = "";
            var tokenType = "";

            if (!string.IsNullOrEmpty(text))
            {
                token = text;
            }

            var deviceId = RvolutionBusiness.GetDeviceId();
            ErrorCodeResult errorCodeToken = null;
            // The callback stores the result before the yield returns, so errorCodeToken is read
            // only after the request completes.
            yield return RvolutionCloudClient.ActivateToken(RvolutionBusiness.Instance.AuthKey, token,deviceId, k => errorCodeToken = k);

            if (errorCodeToken.ErrorCode != ErrorCode.Success)
            {
                Debug.Log("Something gone wrong on ActivateToken request.");
                TokenErrorMessage.color = Color.red;
                // Codes missing from the activation table, for example AlreadyInUse is present but
                // any other unlisted code is not, fall back to the Failed message.
                TokenErrorMessage.text = _activateTokenMsgDictionary.ContainsKey(errorCodeToken.ErrorCode) ? _activateTokenMsgDictionary[errorCodeToken.ErrorCode] : _activateTokenMsgDictionary[ErrorCode.Failed];
                TokenErrorMessage.gameObject.SetActive(true);
            }
            else
            {
                TokenErrorMessage.color = Color.green;
                TokenErrorMessage.text = _activateTokenMsgDictionary.ContainsKey(ErrorCode.Success) ? _activateTokenMsgDictionary[ErrorCode.Success] : _activateTokenMsgDictionary[ErrorCode.Failed];
                TokenErrorMessage.gameObject.SetActive(true);

                // A temporary row marked "Sending Request..." is added. The GetTokenRequest
                // started below destroys it when its fetch succeeds and rebuilds every row from
                // the server list.
                var newToken = GUIHelper.Instanciate(TokenAddedPrefab, TokenAddedContainer);
                newToken.GetComponent<TokenAddedComponent>().TokenText.text = token;
                newToken.GetComponent<TokenAddedComponent>().TokenType.text = tokenType;
                newToken.GetComponent<TokenAddedComponent>().StateText = "Sending Request...";

                StartCoroutine(GetTokenRequest());
            }
        }

        public void GetTokenRequestCoroutine()
        {
            StartCoroutine(GetTokenRequest());
        }

        /// <summary>
        /// Fetches the account's tokens and rebuilds the rows, with TokenLoader shown while the
        /// request is in flight.
        /// </summary>
        public IEnumerator GetTokenRequest()
        {
            TokenLoader.SetActive(true);

            TokensResult resultGetTokens = null;
            yield return RvolutionCloudClient.GetTokens(k => resultGetTokens = k);

            // On a missing or failed result, the existing rows and _token are left as they were
            // and only the loader is hidden.
            if (resultGetTokens == null || resultGetTokens.ErrorCode != ErrorCode.Success)
            {
                TokenLoader.SetActive(false);
                yield break;
            }

            // Destroy is deferred to the end of the frame by Unity, so the old rows disappear
            // after the new ones have been added to the same container.
            foreach (Transform child in TokenAddedContainer.transform)
            {
                Destroy(child.gameObject);
            }

            // Each row gets its position in the server list as index and this view as parent, so
            // the row can call back into this component.
            _token = new List<TokenAddedComponent>();
            int i = 0;
            foreach (var token in resultGetTokens.Tokens)
            {
                var component = GUIHelper.Instanciate(TokenAddedPrefab, TokenAddedContainer).GetComponent<TokenAddedComponent>();
                component.TokenText.text = token.Token;
                component.TokenType.text = string.IsNullOrEmpty(token.TokenType) ? string.Empty : token.TokenType;
                component.StateText = "";
                component.index = i;
                component.parent = this;
                i++;
                _token.Add(component);
            }

            // InitNavigation must run before InitTokensNavigation: it points AddTokenButton at the
            // first row, and the rows then link back up to AddTokenButton.
            InitNavigation();
            InitTokensNavigation();
            TokenLoader.SetActive(false);
        }

        public void AddTokenMobile()
        {
            StartCoroutine(ShowAddTokenCoroutine());
        }


        /// <summary>
        /// Opens the add-token popup. The popup's submit event sends whatever is typed in its input
        /// to MakeAnAddTokenRequest.
        /// </summary>
        IEnumerator ShowAddTokenCoroutine()
        {
            AddTokenComponent tokenComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<AddTokenComponent>("ContextualViews/PopupWindows/OutlinedAddTokenPopup",
                result => tokenComponent = result);

            // If the popup prefab could not be created, nothing else happens.
            if (tokenComponent == null)
            {
                yield break;
            }

            tokenComponent.SetTitle("AccountConfigView.NewToken");
            tokenComponent.SetMailTarget(RvolutionBusiness.Instance.Configuration.Email);
            tokenComponent.OnSubmitEvent += delegate { MakeAnAddTokenRequestCoroutine(tokenComponent.TokenInput.text); };
            tokenComponent.DisableChangeAccountButton();
        }

        public void GetInterfaceNas()
        {
            RvolutionBusiness.Instance.ShowRvolutionNasStats();
        }


        /// <summary>
        /// Chains the rows vertically. Each row's up target is AddTokenButton for the first row and
        /// the previous row's RevokeButton otherwise. Each row's InitNavigation is called once,
        /// after all of its targets are set: the previous row is finished when the next one is
        /// visited, and the last row is finished after the loop. An empty list leaves every row
        /// untouched.
        /// </summary>
        void InitTokensNavigation()
        {
            var i = 0;
            foreach (var token in _token)
            {
                token.onUp = i == 0 ? AddTokenButton : _token[i - 1].RevokeButton;

                if ((i - 1) >= 0)
                {
                    if (_token[i - 1] != null)
                    {
                        _token[i - 1].OnDown = token.RevokeButton;
                        _token[i - 1].OnLeft = AccountToggle;
                        _token[i - 1].InitNavigation();
                    }
                }

                i++;
            }

            // Down from the last row goes to SaveButton, closing the loop with SaveButton's up
            // link.
            if (_token.Any())
            {
                _token.LastOrDefault().OnLeft = AccountToggle;
                _token.LastOrDefault().OnDown = SaveButton;
                _token.LastOrDefault().InitNavigation();
            }

        }

        public void StartChangeEmailCoroutine()
        {
            StartCoroutine(ChangeEmailCoroutine());
        }

        /// <summary>
        /// Asks for a new email, sends a change request, and handles the outcome. The currently
        /// focused object is remembered so focus can be restored after the popups close.
        /// </summary>
        public IEnumerator ChangeEmailCoroutine()
        {
            var currentFocus = EventSystem.current.currentSelectedGameObject;
            var popup = InstanciateChangeEmailPopup();

            string newMail = null;
            // OnValidate runs only when the user confirms, so newMail stays null if the popup is
            // closed another way, and the method then stops.
            popup.OnValidate += result => newMail = result;
            yield return popup.WaitForClose();

            newMail = CheckMail(newMail);
            if (string.IsNullOrWhiteSpace(newMail))
            {
                yield break;
            }

            ErrorCodeResult errorCodeResult=null;
            yield return RvolutionCloudClient.ChangeMail(newMail, r => errorCodeResult = r);

            // Focus goes back to the object that was selected before the popup opened.
            currentFocus.GetComponent<Selectable>().Select();

            if(errorCodeResult !=null)
            {
                switch (errorCodeResult.ErrorCode)
                {
                    case ErrorCode.Success: UpdateMail(newMail); break;
                    // A change already pending for the account starts the PIN validation loop in
                    // place of an immediate update.
                    case ErrorCode.MailChangeAlreadyPending:
                        yield return AskPinCode(newMail, currentFocus);
                        break;
                    case ErrorCode.MailChangeAlreadyUsed: NotificatorComponent.Instance.Show("AccountConfigView.AlreadyPendingUser", NotificationType.Error); break;
                    case ErrorCode.MailChangeAlreadyExists: NotificatorComponent.Instance.Show("AccountConfigView.MailAlreadyExists", NotificationType.Error); break;
                    default: NotificatorComponent.Instance.Show("AccountConfigView.ErrorOccured", NotificationType.Error); break;
                }
            }
            else
            {
                NotificatorComponent.Instance.Show("AccountConfigView.ErrorOccured", NotificationType.Error);
            }
        }

        /// <summary>
        /// Repeats the PIN prompt while the attempt reports that it should be retried (server
        /// Failed or no response), and restores focus after each attempt.
        /// </summary>
        IEnumerator AskPinCode(string newMail, GameObject currentFocus)
        {
            var needToAsk = true;
            while (needToAsk)
            {
                yield return AskPinCode(newMail, r =>
                {
                    needToAsk = r;
                    currentFocus.GetComponent<Selectable>().Select();
                });
            }
        }

        SimpleInputFieldPopupComponent InstanciateChangeEmailPopup()
        {
            var popup = Instantiate(_changeEmailPopup, RvolutionController.Instance.PopupSection.transform).GetComponent<SimpleInputFieldPopupComponent>();
            popup.SetTitle("AccountConfigView.ChangeEmail");
            popup.SetPlaceholder("AccountConfigView.NewEmail");
            popup.Select();
            return popup;
        }

        /// <summary>
        /// Returns the lowercased address, or null after an error notice when it matches the stored
        /// configuration email exactly.
        /// </summary>
        string CheckMail(string newMail)
        {
            if (string.IsNullOrWhiteSpace(newMail))
            {
                return null;
            }

            var lower = newMail.ToLowerInvariant();
            if(lower.Equals(RvolutionBusiness.Instance.Configuration.Email))
            {
                NotificatorComponent.Instance.Show("AccountConfigView.InvalidEmail", NotificationType.Error);
                return null;
            }

            return lower;
        }

        /// <summary>
        /// Shows one PIN prompt and validates the code with the server. onResult gets true to ask
        /// again and false to stop. Stopping without success also cancels the pending change,
        /// except when validation succeeded.
        /// </summary>
        IEnumerator AskPinCode(string newMail, Action<bool> onResult)
        {
            string code = null;
            yield return ValidateNewMail(newMail, r => code = r);

            if (!string.IsNullOrWhiteSpace(code))
            {
                ValidationCodeResult validationCodeResult = null;
                yield return RvolutionCloudClient.ValidationCode(newMail, code, r => validationCodeResult = r);

                if (validationCodeResult != null)
                {
                    switch (validationCodeResult.ErrorCode)
                    {
                        case ErrorCode.Success:
                            UpdateMail(newMail);
                            onResult?.Invoke(false); 
                            break;
                        case ErrorCode.TooMuchTry:
                            NotificatorComponent.Instance.Show("ValidationCode.TooMuchTry", NotificationType.Error);
                            yield return CancelMailChange();
                            onResult?.Invoke(false);
                            break;
                        // A Failed answer retries the PIN without cancelling the pending change.
                        case ErrorCode.Failed: onResult?.Invoke(true); break;
                        default:
                            yield return CancelMailChange();
                            onResult?.Invoke(false); break;
                    }
                }
                else
                {
                    // No result from the server asks for the PIN again as well.
                    onResult?.Invoke(true);
                    NotificatorComponent.Instance.Show("Impossible de contacter le serveur", NotificationType.Error);
                }
            }
            else
            {
                // An empty code, from cancelling the PIN popup or a popup that could not be
                // created, ends the loop and cancels the pending change.
                onResult?.Invoke(false);
                yield return CancelMailChange();
            }
        }


        /// <summary>
        /// Moves the stored data from the old address to the new one, then persists the
        /// configuration and settings.
        /// </summary>
        void UpdateMail(string newMail)
        {
            NotificatorComponent.Instance.Show("ValidationCode.ChangeMailSuccess", NotificationType.Information);
            // Rebuilds KnowedUsers: the entry under the current email is re-keyed to newMail, and
            // any existing entry already keyed newMail is dropped so Add cannot hit a duplicate
            // key. For example, {old:A, new:B, x:C} becomes {new:A, x:C}. This must run before
            // Email is overwritten, since the loop compares against it.
            var knowedUsers = new Dictionary<string, string>();
            foreach (var knowedUser in RvolutionBusiness.Instance.Configuration.KnowedUsers)
            {
                if (knowedUser.Key == RvolutionBusiness.Instance.Configuration.Email)
                {
                    knowedUsers.Add(newMail, knowedUser.Value);
                }
                else if (knowedUser.Key != newMail)
                {
                    knowedUsers.Add(knowedUser.Key, knowedUser.Value);
                }
            }
            RvolutionBusiness.Instance.Configuration.KnowedUsers = knowedUsers;
            RvolutionBusiness.Instance.Configuration.Email = newMail;
            RvolutionBusiness.Instance.SaveConfiguration();
            RvolutionController.Instance.SaveSettings(true);
        }

        /// <summary>
        /// Shows the PIN popup and reports the entered code, or null on cancel, through OnResult.
        /// Each path also destroys the popup so WaitForClose can finish. If the popup cannot be
        /// created, OnResult is never called.
        /// </summary>
        IEnumerator ValidateNewMail(string newMail, Action<string> OnResult)
        {
            SimpleFlexiblePinCodeComponent pin = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup",
                result => pin = result);

            if (pin == null)
            {
                yield break;
            }

            pin.Init("ValidationCode.Title", "ValidationCode.Disclaimer", "Button.Cancel", (string code) => { OnResult?.Invoke(code); pin.DestroyThis(); });
            pin.OnCancel += delegate { OnResult?.Invoke(null); pin.DestroyThis(); };
            yield return pin.WaitForClose();
        }

        /// <summary>
        /// Notifies the user, then asks the server to cancel the pending email change. The server's
        /// answer is not inspected.
        /// </summary>
        IEnumerator CancelMailChange()
        {
            NotificatorComponent.Instance.Show("AccountConfigView.CancelChangeEmail", NotificationType.Error);

            ErrorCodeResult errorCodeResult=null;
            yield return RvolutionCloudClient.CancelChangeMail(r => errorCodeResult = r);
        }

        /// <summary>
        /// Clears the stored auth key, saves it, and reloads the current level, so the app restarts
        /// without a logged-in account.
        /// </summary>
        public void Disconnect()
        {
            RvolutionBusiness.Instance.Configuration.AuthKey = string.Empty;
            RvolutionBusiness.Instance.SaveConfiguration();
            Application.LoadLevel(Application.loadedLevel);
        }

        public void DeleteAccount()
        {
            StartCoroutine(DeleteAccountCoroutine());
        }

        /// <summary>
        /// Repeats the confirmation popup until the typed text matches the settings email exactly
        /// (case-sensitive). Closing a popup without submitting ends the loop without deleting
        /// anything.
        /// </summary>
        IEnumerator DeleteAccountCoroutine()
        {
            bool delete = false;

            while (!delete)
            {
                PopupInputFieldComponent deleteAccountPopup = null;
                bool deleteWanted = false;
                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupInputFieldComponent>("ContextualViews/PopupWindows/PopupInputFieldView",
                    result => deleteAccountPopup = result);

                if (deleteAccountPopup == null)
                {
                    yield break;
                }

                deleteAccountPopup.Title.text = LocalizationComponent.TranslateText("DeleteAccount.Title");
                deleteAccountPopup.PlaceHolder.text = LocalizationComponent.TranslateText("DeleteAccount.Placeholder");
                deleteAccountPopup.TargetField.text = "";
                deleteAccountPopup.Disclaimer.text = LocalizationComponent.TranslateText("DeleteAccount.Disclaimer");
                // deleteWanted marks that the user submitted. A wrong entry shows an error, and a
                // new popup appears after this one closes.
                deleteAccountPopup.OnSubmit.AddListener(delegate
                {
                    deleteWanted = true;
                    if (!string.IsNullOrWhiteSpace(deleteAccountPopup.TargetField.text) && deleteAccountPopup.TargetField.text == RvolutionBusiness.Instance.Settings.Email)
                    {
                        delete = true;

                    }
                    else
                    {
                        NotificatorComponent.Instance.Show("Error", NotificationType.Error);
                    }
                });

                yield return deleteAccountPopup.WaitForClose();

                if (!deleteWanted)
                {
                    break;
                }
            }

            // The delete request is sent only after a matching confirmation, and success or
            // failure is reported with a notification.
            if (delete)
            {
                ErrorCodeResult result = null;
                yield return RvolutionCloudClient.DeleteAccount(RvolutionBusiness.Instance.Settings.Email, k => result = k);
                if (result != null && result.ErrorCode == ErrorCode.Success)
                {
                    NotificatorComponent.Instance.Show("DeleteAccount.Confirmation", NotificationType.Information);
                }
                else
                {
                    NotificatorComponent.Instance.Show("Error", NotificationType.Error);
                }
            }
        }
    }
}

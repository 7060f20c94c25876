/*
 * Drives the connect screen. It wires the account, server and collection drop-downs to itself,
 * fills the account and server lists, and saves each selection to configuration. A change of
 * account or server refetches the collection list, and a change of collection saves its id and
 * alias. Init does the full setup only while _needRefresh is set, which is true at first and after
 * Reinit; otherwise it just restores focus. Opening any drop-down popup makes the screen
 * non-interactive until that popup closes. Connect and OfflineConnect set configuration flags and
 * hand off to Parent.Connect.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{
    public class ConnectComponent : MonoBehaviour
    {
        /// <summary>
        /// Receives the final Connect call with the chosen connection type.
        /// </summary>
        public AuthSequence Parent;

        public GameObject TokenMobilePrefab;

        public ConnectAccountDropDown AccountDropDown;
        public ConnectServerDropDown ServerDropDown;
        public ConnectCollectionDropDown CollectionDropDown;

        public Button ConnectButton;
        public Button OfflineButton;

        public CanvasGroup CanvasGroup;
        /// <summary>
        /// Set in Init to RvolutionController.Instance.Exit and invoked by the second cancel.
        /// </summary>
        public Action OnExit { get; set; }
        /// <summary>
        /// SelectedUser and SelectedServer are reset by each full Init and are then set by the
        /// selection-changed handlers.
        /// </summary>
        public UserResult SelectedUser { get; set; }
        public IpInfoResult SelectedServer { get; set; }
        public Collection SelectedCollection { get; set; }


        private ViewComponent _viewComponent;
        /// <summary>
        /// While this is true, Init does the full setup. Init clears it once the setup is done.
        /// </summary>
        private bool _needRefresh = true;
        /// <summary>
        /// MinValue makes the first cancel only warn, never exit.
        /// </summary>
        private DateTime _lastTimeCancelCalled = DateTime.MinValue;
        private ConnectAbstractDropBox _lastFocused;
        private float _lifetime = 0;
        private bool _firstCancel = false;

        /// <summary>
        /// A value that is not a UserResult gives a null user, so the following Fill stops early
        /// and leaves the collection list empty.
        /// </summary>
        private void AccountDropDown_SelectionChanged(object user)
        {
            SelectedUser = user as UserResult;
            StartCoroutine(CollectionDropDown.Fill()); // refetch collection
        }

        private void ServerDropDown_SelectionChanged(object server)
        {
            SelectedServer = server as IpInfoResult;
            // An unreachable server is still saved and Fill is still started. Fill then stops
            // early, so no collections are listed.
            if (SelectedServer != null && SelectedServer.IsJoinable == Compatibility.NotReachable)
            {
                string notJoinable = LocalizationComponent.TranslateText("Messages.ServerIsNotJoinable");
                NotificatorComponent.Instance.Show(
                    String.Format(notJoinable, SelectedServer.Name),
                    NotificationType.Error
                );
            }
            RvolutionBusiness.Instance.SaveServerInConfiguration(SelectedServer);
            StartCoroutine(CollectionDropDown.Fill()); // refetch collection
        }

        /// <summary>
        /// A null or non-Collection value is ignored, and the previously saved collection stays in
        /// configuration.
        /// </summary>
        private void CollectionDropDown_SelectionChanged(object obj)
        {
            SelectedCollection = obj as Collection;
            if (SelectedCollection == null)
                return;
            RvolutionBusiness.Instance.Configuration.LastCollectionUsed = SelectedCollection.Id;
            RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias = SelectedCollection.Alias;
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        public void InitCoroutine()
        {
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            if (_needRefresh)
            {
                HideConnectPopup();
                // Accounts are verified only when the internet is reported active.
                if (StatusMessage.NoInternetWarnerComponent.Instance.IsInternetActive)
                    yield return RvolutionBusiness.VerifyAccounts();

                _viewComponent = gameObject.GetComponent<ViewComponent>();
                OnExit = RvolutionController.Instance.Exit;
                // The listener is removed before being added, so after Reinit CancelCalled stays
                // registered only once.
                _viewComponent.OnCancel.RemoveListener(CancelCalled);
                // The listener is removed and then added again, so repeated full Init runs
                // register CancelCalled only once.
                _viewComponent.OnCancel.AddListener(CancelCalled);

                SelectedUser = null;
                SelectedServer = null;

                List<Selectable> elements = new List<Selectable>();

                elements.Add(InitAccountDropDown());
                elements.Add(InitServerDropDown());
                elements.Add(InitCollectionDropDown());

                // The handlers are assigned with '=', so a new Init replaces them rather than
                // stacking them.
                AccountDropDown.SelectionChanged = AccountDropDown_SelectionChanged;
                ServerDropDown.SelectionChanged = ServerDropDown_SelectionChanged;
                CollectionDropDown.SelectionChanged = CollectionDropDown_SelectionChanged;

                // Accounts are filled before servers, and the best server is chosen only after the
                // server list is filled.
                yield return AccountDropDown.Fill();
                yield return ServerDropDown.Fill();

                ServerDropDown.SelectBestServer();

                elements.Add(ConnectButton);
                // The offline button is shown only when PutInCache is set in configuration.
                OfflineButton.gameObject.SetActive(RvolutionBusiness.Instance.Configuration.PutInCache != null);
                if (RvolutionBusiness.Instance.Configuration.PutInCache != null)
                    elements.Add(OfflineButton);

                ShowConnectPopup();

                _needRefresh = false;
            }

            // This runs on every Init, including the ones that skip the full setup.
            SetDefaultSelectedElement();
            _viewComponent.FocusIn();

            // With no user selected, the login popup opens right away.
            if (SelectedUser == null)
                AccountDropDown.ShowLogInPopup();

            AuthSequence.Instance.IsAllowedToCancel = true;
        }

        /// <summary>
        /// Cancel does nothing in Integrator mode or when this view does not have focus. Otherwise
        /// a first cancel warns and starts a 4-second window, and a second cancel inside that
        /// window exits. Example: cancel at 0 s warns, cancel at 3 s exits, but a cancel at 5 s
        /// would warn again and restart the window.
        /// </summary>
        private void CancelCalled()
        {
            if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.Integrator)
                return;

            if (NavigationController.Instance.HasFocus(_viewComponent))
            {
                if (DateTime.UtcNow < _lastTimeCancelCalled.AddSeconds(4))
                {
                    OnExit();
                }
                else
                {
                    _lastTimeCancelCalled = DateTime.UtcNow;
                    NotificatorComponent.Instance.Show("Messages.ExitAppli", NotificationType.Information);
                }
            }
        }

        /// <summary>
        /// Each Init…DropDown method gives the drop-down this component, replaces its popup open
        /// and close events with new ones, and hooks those events to block and unblock the screen.
        /// It returns the drop-down's button.
        /// </summary>
        private Selectable InitAccountDropDown()
        {
            AccountDropDown.ConnectComponent = this;
            AccountDropDown.Popup.OnPopupOpen = new UnityEngine.Events.UnityEvent();
            AccountDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            AccountDropDown.Popup.OnPopupClose = new UnityEngine.Events.UnityEvent();
            AccountDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);
            AccountDropDown.Init();
            return AccountDropDown.GetComponent<Elements.DropdownElementComponent>().Button;
        }

        private Selectable InitServerDropDown()
        {
            ServerDropDown.ConnectComponent = this;
            ServerDropDown.Popup.OnPopupOpen = new UnityEngine.Events.UnityEvent();
            ServerDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            ServerDropDown.Popup.OnPopupClose = new UnityEngine.Events.UnityEvent();
            ServerDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);
            ServerDropDown.Init();
            return ServerDropDown.GetComponent<Elements.DropdownElementComponent>().Button;
        }

        private Selectable InitCollectionDropDown()
        {
            CollectionDropDown.ConnectComponent = this;
            CollectionDropDown.Popup.OnPopupOpen = new UnityEngine.Events.UnityEvent();
            CollectionDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            CollectionDropDown.Popup.OnPopupClose = new UnityEngine.Events.UnityEvent();
            CollectionDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);
            CollectionDropDown.Init();
            return CollectionDropDown.GetComponent<Elements.DropdownElementComponent>().Button;
        }

        private void HideConnectPopup()
        {
            CanvasGroup.interactable = false;
        }

        private void ShowConnectPopup()
        {
            CanvasGroup.alpha = 1f;
            CanvasGroup.interactable = true;
        }

        /// <summary>
        /// Chains the elements with explicit up and down links. With A, B and C: A's up is null and
        /// A's down is B; B's up is A and B's down is C; C's up is B and C keeps its own earlier
        /// down link.
        /// </summary>
        private void SetNavigation(List<Selectable> elements)
        {
            Selectable lastElement = null;
            foreach (var element in elements)
            {
                element.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = lastElement, selectOnDown = element.navigation.selectOnDown };

                if (lastElement != null)
                    lastElement.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = lastElement.navigation.selectOnUp, selectOnDown = element };

                lastElement = element;
            }
        }

        /// <summary>
        /// The Connect button is hidden when there is no internet. Focus goes to the first
        /// incomplete step, in the order account, server, collection. When all three are set, focus
        /// goes to Connect, or to nothing when offline. Example: a user is selected but the server
        /// is unreachable, so the server drop-down gets focus.
        /// </summary>
        public void SetDefaultSelectedElement()
        {
            ConnectButton.gameObject.SetActive(StatusMessage.NoInternetWarnerComponent.Instance.IsInternetActive);
            GameObject defaultObject = StatusMessage.NoInternetWarnerComponent.Instance.IsInternetActive ? ConnectButton.gameObject : null;

            if (AccountDropDown.IsEmpty() || SelectedUser == null)
                defaultObject = AccountDropDown.SelectableGameObject();
            else if (ServerDropDown.IsEmpty() || SelectedServer == null || SelectedServer.IsJoinable == Compatibility.NotReachable)
                defaultObject = ServerDropDown.SelectableGameObject();
            else if (CollectionDropDown.IsEmpty() || SelectedCollection == null)
                defaultObject = CollectionDropDown.SelectableGameObject();

            NavigationController.Instance.SetCurentlyActive(_viewComponent, defaultObject);
        }

        /// <summary>
        /// Offline mode and no forced server selection are saved before the offline connection is
        /// handed to Parent.
        /// </summary>
        public void OfflineConnect()
        {
            RvolutionBusiness.Instance.Configuration.IsOffline = true;
            RvolutionBusiness.Instance.Configuration.ForceSelectServer = false;
            RvolutionBusiness.Instance.SaveConfiguration();

            Parent.Connect(ConnectionType.Offline);
        }

        public void ShowRenameCollectionPopup(string targetName)
        {
            StartCoroutine(ShowRenameCollectionPopupCoroutine(targetName));
        }

        /// <summary>
        /// Opens a single-field naming popup. On submit, it renames targetName to the typed text.
        /// The rename coroutine is started on RvolutionController.Instance rather than on this
        /// component.
        /// </summary>
        private IEnumerator ShowRenameCollectionPopupCoroutine(string targetName)
        {
            Popups.SimpleNamer simpleNamerComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<Popups.SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle",
                delegate (Popups.SimpleNamer result)
                {
                    simpleNamerComponent = result;
                }
            );
            if (simpleNamerComponent == null)
                yield break;

            simpleNamerComponent.Title.text = "AddCollection.TitleRename";
            simpleNamerComponent.PlaceHolder.text = "AddCollection.placeholder";

            simpleNamerComponent.OnSubmit.AddListener(

                delegate
                {
                    RvolutionController.Instance.StartCoroutine(CollectionDropDown.OnRenameCollection(targetName, simpleNamerComponent.Input.text));
                });


        }

        public void DeleteCollection(string coll)
        {
            StartCoroutine(CollectionDropDown.DeleteCollectionCoroutine(coll));
        }

        public void DeleteUser(string account)
        {
            StartCoroutine(DeleteUserCoroutine(account));
        }

        /// <summary>
        /// Asks for confirmation before deleting the account, with No as the default selection.
        /// Only the Yes answer starts AccountDropDown.Delete.
        /// </summary>
        private IEnumerator DeleteUserCoroutine(string account)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                delegate (SimpleFlexibleQuestionPopupComponent result)
                {
                    confirmPop = result;
                }
            );
            if (confirmPop == null)
                yield break;

            var answers = new List<Models.Popups.SimpleFlexibleQuestionButtonModel>();
            answers.Add(new Models.Popups.SimpleFlexibleQuestionButtonModel
            {
                OnSelected = delegate { StartCoroutine(AccountDropDown.Delete(account)); },
                AnswerValue = "Button.Yes"
            });
            answers.Add(new Models.Popups.SimpleFlexibleQuestionButtonModel()
            {
                DefaultSelected = true,
                AnswerValue = "Button.No"
            });

            confirmPop.Init(answers.ToArray(), "Connect.DeleteUserConfirm", "Connect.DeleteUserDisclaimer", confirmPop.DestroyThis);
        }

        /// <summary>
        /// Switches to standard online mode and clears the static LastFocused. Configuration is
        /// saved after the hand-off to Parent.Connect.
        /// </summary>
        public void Connect()
        {
            RvolutionBusiness.Instance.Configuration.RvolutionBehaviourMode = RvolutionBehaviourModeEnum.Standard;
            ConnectAbstractDropBox.LastFocused = null;
            RvolutionBusiness.Instance.Configuration.IsOffline = false;
            RvolutionBusiness.Instance.Configuration.ForceSelectServer = false;

            Parent.Connect(ConnectionType.Auto);

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Only sets the flag, and the next Init call does the full setup again.
        /// </summary>
        public void Reinit()
        {
            _needRefresh = true;
        }
    }
}

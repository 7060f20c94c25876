/*
 * Fills and manages the collection drop-down on the connect screen. Fill authenticates the
 * selected user through VelmeLin.Auth and builds _collections from the returned collection infos,
 * or from one local placeholder when there are none. It then selects the last used entry and saves
 * the auth key, email and selection to configuration. Rename, delete and add all work on
 * _collections and the popup's items, so Fill must have run first. Entries of type ToInit exist
 * only locally, so no remote call is made for them. Adding an entry selects it and starts
 * ConnectComponent.Connect at once.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.Auth
{
    public class ConnectCollectionDropDown : ConnectAbstractDropBox
    {
        /// <summary>
        /// Result of the last VelmeLin.Auth call. It is cleared at the start of each Fill run that
        /// gets past the user and server checks, and it stays null if the call never reports back.
        /// </summary>
        private AuthResult _lastAuth;
        /// <summary>
        /// Maps a key to a collection: the info's Collection value for server entries, or the
        /// generated Id for ToInit entries. It is assigned only by a Fill run whose authentication
        /// succeeded, and it is kept unchanged when authentication fails.
        /// </summary>
        private Dictionary<string, Collection> _collections;

        /// <summary>
        /// Hands the per-frame work to the base drop-box.
        /// </summary>
        private void Update()
        {
            BaseUpdate();
        }

        /// <summary>
        /// Builds three tabs: choose (the default), rename and delete. The rename and delete tabs
        /// pass the chosen key to their OnSelectChoiceAction.
        /// </summary>
        public override void Init()
        {
            base.Init();

            Popup.Title = "Connect.Collection";
            Popup.MultiActionTabs = new MultiActionTab[]
            {
                new MultiActionTab
                {
                    Header = "Connect.ChooseCollection",
                    Icon = "ContextualViews/icons/256x256/change-collection",
                    IsChoicesVisible = true,
                    IsDefaultTab = true
                },
                new MultiActionTab
                {
                    Header = "Connect.RenameCollection",
                    Icon = "ContextualViews/icons/256x256/rename-collection",
                    IsChoicesVisible = true,
                    OnSelectChoiceAction = RvolutionController.Instance.AuthSequence.ConnectComponent.ShowRenameCollectionPopup
                },
                new MultiActionTab
                {
                    Header = "Connect.DeleteCollection",
                    Icon = "ContextualViews/icons/256x256/delete-collection",
                    IsChoicesVisible = true,
                    OnSelectChoiceAction = AskDeleteCollection
                }
            };

            // The Add button's visibility is a delegate, so it is checked against the current
            // _lastAuth each time rather than once at Init.
            Popup.MultiActionTabs[0].ActionElements = new[] {
                new UiElement()
                {
                    Type = UiElementTypes.Button,
                    Caption = "Connect.AddCollection",
                    Icon = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24",
                    OnClickAction = delegate { CreateCollectionAutomatic(); },
                    IsVisible = delegate { return IsAddCollectionVisible(); }
                }
            };
        }

        /// <summary>
        /// Admins and testers can always add. Other users can add only with a registered player
        /// token and fewer than 3 collections: with 2 collections this returns true, with 3 it
        /// returns false. It returns false before any successful Fill.
        /// </summary>
        private bool IsAddCollectionVisible()
        {
            if (_lastAuth == null || _lastAuth.CollectionInfos == null)
            {
                return false;
            }
            return RvolutionBusiness.Instance.IsCurrentUserAdminOrTester
                || (_lastAuth.IsAnyRvolutionPlayerTokenRegistered && _lastAuth.CollectionInfos.Length < 3); // Can add up to 3
        }

        private void AskDeleteCollection(string collection)
        {
            StartCoroutine(AskDeleteCollectionCoroutine(collection));
        }

        /// <summary>
        /// Opens a confirmation popup with two answers. Only the confirm answer has an action,
        /// which routes through ConnectComponent.DeleteCollection back to
        /// DeleteCollectionCoroutine. Cancel is marked as the default selection. Nothing happens if
        /// the popup could not be created.
        /// </summary>
        private IEnumerator AskDeleteCollectionCoroutine(string collection)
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
                OnSelected = delegate { RvolutionController.Instance.AuthSequence.ConnectComponent.DeleteCollection(collection); },
                AnswerValue = "Connect.DeleteCollectionConfirmSure"
            });
            answers.Add(new Models.Popups.SimpleFlexibleQuestionButtonModel()
            {
                DefaultSelected = true,
                AnswerValue = "Button.Cancel"
            });

            confirmPop.Init(answers.ToArray(), "Connect.DeleteCollectionConfirm", "Connect.DeleteCollectionConfirmDisclaimer", confirmPop.DestroyThis);
        }

        /// <summary>
        /// The popup is cleared and both buttons are disabled first. Each early exit therefore
        /// leaves an empty, non-interactive selection, and only a successful pick further down
        /// enables them again.
        /// </summary>
        public override IEnumerator Fill()
        {
            Popup.Clear();
            Popup.SetSelectedKey(null, true);
            DropDown.Button.interactable = false;
            ConnectComponent.ConnectButton.interactable = false;

            if (ConnectComponent.SelectedUser == null)
            {
                yield break;
            }

            // An unreachable server ends Fill here, before any network call, and the CanvasGroup
            // is left as it is.
            if (ConnectComponent.SelectedServer == null || ConnectComponent.SelectedServer.IsJoinable == Business.Results.Compatibility.NotReachable)
            {
                yield break;
            }

            // Input is blocked for the whole screen while the auth request is pending.
            ConnectComponent.CanvasGroup.interactable = false;
            _lastAuth = null;

            // Remote collections
            yield return VelmeLin.Auth(
                ConnectComponent.SelectedUser.Email,
                ConnectComponent.SelectedUser.AuthKey,
                delegate (AuthResult result)
                {
                    _lastAuth = result;
                }
            );
            // On failure the screen becomes interactive again, but the buttons stay disabled and
            // _collections keeps its previous content.
            if (_lastAuth == null || _lastAuth.Products == null || _lastAuth.ErrorCode != ErrorCode.Success)
            {
                ConnectComponent.CanvasGroup.interactable = true;
                yield break;
            }

            RvolutionBusiness.Instance.RoleNames = _lastAuth.RoleNames;
            RvolutionBusiness.Instance.IsAnyRvolutionPlayerTokenRegistered = _lastAuth.IsAnyRvolutionPlayerTokenRegistered;

            _collections = new Dictionary<string, Collection>();
            if (_lastAuth.CollectionInfos != null && _lastAuth.CollectionInfos.Length > 0)
            {
                // Admins, testers and token holders see every collection, sorted by alias. Anyone
                // else sees only the first info, in server order.
                if (RvolutionBusiness.Instance.IsCurrentUserAdminOrTester || _lastAuth.IsAnyRvolutionPlayerTokenRegistered)
                {
                    foreach (var c in _lastAuth.CollectionInfos.OrderBy(k => k.Alias))
                    {
                        _collections.Add(c.Collection, Collection.From(c));
                    }
                }
                else
                {
                    var c = _lastAuth.CollectionInfos.First();
                    _collections.Add(c.Collection, Collection.From(c));
                }
            }
            else
            {
                // With no server collections, a single local ToInit placeholder with a fresh GUID
                // is offered.
                var coll = new Collection()
                {
                    Alias = LocalizationComponent.TranslateText("AuthView.NewCollection"),
                    Id = Guid.NewGuid().ToString(),
                    Type = CollectionInitType.ToInit
                };
                _collections.Add(coll.Id, coll);
            }

            // Init selected one
            Popup.Fill(_collections, null);

            // Looks for the entry whose Id equals the saved LastCollectionUsed. If the saved id is
            // not among them, the first non-null entry in dictionary order is used instead.
            string selectedOne = _collections.Select(k => new { k = k, collection = k.Value }).Where(a => a.collection != null && a.collection.Id == RvolutionBusiness.Instance.Configuration.LastCollectionUsed).Select(a => a.k.Key).FirstOrDefault();
            if (selectedOne == null)
            {
                selectedOne = _collections.Select(k => new { k = k, collection = k.Value }).Where(a => a.collection != null).Select(a => a.k.Key).FirstOrDefault();
            }
            if (selectedOne != null)
            {
                Popup.SetSelectedKey(selectedOne, true);
                DropDown.Button.interactable = true;
                ConnectComponent.ConnectButton.interactable = true;
            }
            
            // Configuration is saved even when nothing was selected, and in that case
            // LastCollectionUsed is stored as null.
            RvolutionBusiness.Instance.Configuration.AuthKey = _lastAuth.Key.ToString();
            RvolutionBusiness.Instance.Configuration.Email = ConnectComponent.SelectedUser.Email;
            RvolutionBusiness.Instance.Configuration.LastCollectionUsed = selectedOne;
            RvolutionBusiness.Instance.SaveConfiguration();

            ConnectComponent.CanvasGroup.interactable = true;
            ConnectComponent.SetDefaultSelectedElement();
        }

        /// <summary>
        /// Sends the rename to the server unless the collection is still to be created (ToInit);
        /// that one is renamed locally only. The local alias changes even when the remote call fails.
        /// </summary>
        public IEnumerator OnRenameCollection(string targetCollection, string newCollectionName)
        {
            // A key that is not in _collections ends with the error notification and leaves the
            // alias unchanged.
            Collection coll = null;
            _collections.TryGetValue(targetCollection, out coll);
            if (coll == null)
            {
                NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionNotRenamed"), NotificationType.Error);
                yield break;
            }

            if (coll.Type != CollectionInitType.ToInit)
            {
                ErrorCodeResult errorCode = null;
                yield return StartCoroutine(VelmeLin.RenameCollection(targetCollection, newCollectionName, delegate (ErrorCodeResult result)
                {
                    errorCode = result;
                }));

                if (errorCode != null && errorCode.ErrorCode == ErrorCode.Success)
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionRenamed"), NotificationType.Information);
                else
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionNotRenamed"), NotificationType.Error);

            }
            coll.Alias = newCollectionName;
            // The popup is reloaded so the changed alias is shown in the list.
            ReloadPopup();
        }

        /// <summary>
        /// For a collection the server has (not ToInit) the remote copy and the user's local folder
        /// are removed, then the list is refetched. A ToInit entry is only dropped from the list, and
        /// the list is refetched when it becomes empty so a placeholder reappears.
        /// </summary>
        public IEnumerator DeleteCollectionCoroutine(string coll)
        {
            Collection collection = null;
            _collections.TryGetValue(coll, out collection);
            if (collection == null)
            {
                NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionNotDeleted"), NotificationType.Error);
                yield break;
            }

            if (collection.Type != CollectionInitType.ToInit)
            {
                ErrorCodeResult errorCode = null;
                yield return VelmeLin.RemoveCollection(coll, delegate (ErrorCodeResult result)
                {
                    errorCode = result;
                }); // remote delete

                try
                {
                    // The folder path is built from the current AuthKey, not from the collection.
                    // The whole user folder is deleted recursively, not just this collection's
                    // data.
                    var userPath = BusinessPath.Instance.GetUserPath(RvolutionBusiness.Instance.AuthKey);
                    if (System.IO.Directory.Exists(userPath))
                        System.IO.Directory.Delete(userPath, true); // local backup remove
                }
                catch
                {
                    errorCode.ErrorCode = ErrorCode.InvalidPath;
                }

                if (errorCode != null && errorCode.ErrorCode == ErrorCode.Success)
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionDeleted"), NotificationType.Information);
                else
                {
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.CollectionNotDeleted"), NotificationType.Error);
                    // On failure the list is not refetched, so it still shows the collection.
                    yield break;
                }

                // Fill is started as its own coroutine and is not awaited here.
                StartCoroutine(Fill());
            }
            else
            {
                // The entry is removed from both the popup items and _collections, using Id, which
                // is the key for ToInit entries.
                Popup.Items.Remove(collection.Id);
                _collections.Remove(collection.Id);
                if (_collections.Any())
                {
                    ReloadPopup();
                }
                else
                {
                    StartCoroutine(Fill());
                }
            }
        }

        /// <summary>
        /// Builds the first free numbered name, starting at 2. If an alias with suffix 2 exists, it
        /// tries 3, and so on. Only exact alias matches count.
        /// </summary>
        private void CreateCollectionAutomatic()
        {
            int countAdding = 2;
            string collectionName = LocalizationComponent.TranslateText("AuthView.NewCollection") + " ";

            while (_collections.Where(k => k.Value.Alias == collectionName + countAdding.ToString("")).Any())
                countAdding++;

            collectionName = collectionName + countAdding.ToString("");

            StartCoroutine(OnAddCollection(collectionName));
        }

        /// <summary>
        /// The new entry is added as ToInit to both _collections and the popup items and selected.
        /// The popup is closed, and connecting starts right away with it selected.
        /// </summary>
        private IEnumerator OnAddCollection(string newCollectionName)
        {
            var c = new Collection()
            {
                Alias = newCollectionName,
                Id = Guid.NewGuid().ToString(),
                Type = CollectionInitType.ToInit
            };
            _collections.Add(c.Id, c);
            Popup.Items.Add(c.Id, c);
            Popup.SetSelectedKey(c.Id, true);
            Popup.Close();

            ConnectComponent.Connect();
            yield break;
        }
    }
}

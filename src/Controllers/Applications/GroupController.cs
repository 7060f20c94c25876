/*
 * Drives the grouping workflows for a selected Button: adding it to an existing or new group,
 * removing it from a group, renaming a group and playing a group as a playlist. Each entry point
 * runs a coroutine on the RvolutionController singleton. That coroutine calls a VelmeLin service
 * method whose callback captures the result, shows a notification, and on success yields
 * ApplyButtonRefresh with the buttons the server returned. Popups are instantiated through
 * Prefabs, and user answers come back through event handlers that start further coroutines. The
 * last group used is kept in RvolutionBusiness.PreviousGroupSelected, so the choice list can offer
 * it right after the "new" entry.
 */
using System.Collections;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Helpers;
using UnityEngine;
using Assets.Scripts.Models.Playback;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Applications
{
    public class GroupController
    {
        private RvolutionController ParentController;
        /// <summary>
        /// Holds the overlay given to the constructor until a coroutine replaces it with the
        /// loading overlay it has just instantiated. That coroutine then destroys the overlay's
        /// game object through this field once its service call returns.
        /// </summary>
        private LoadingOverlayComponent _overlay;

        public GroupController(RvolutionController rvolutionController, LoadingOverlayComponent overlay)
        {
            ParentController = rvolutionController;
            _overlay = overlay;
        }

        /// <summary>
        /// Fetches the activated groups for selected.Id, sorts them by title and shows a choice
        /// popup built from GetGroupingOptionsAvailable. The coroutine only finishes when that
        /// popup closes. If the fetch fails, an error notification is shown and no popup opens.
        /// </summary>
        public IEnumerator GroupSelectedCoroutine(Button selected)
        {
            AllGroupResult allGroupResult = null;
            // The local stays null if the callback never runs, which the following check treats
            // the same as an error code.
            yield return VelmeLin.GetAllActivatedGroups(selected.Id, (result) => allGroupResult = result);

            if (allGroupResult == null || allGroupResult.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.GetAllGroupsFailure", NotificationType.Error);
                yield break;
            }

            if (allGroupResult.ListGroup != null && allGroupResult.ListGroup.Length > 1)
            {
                // The comparison uses the invariant culture and ignores case and width. For
                // example, titles "beta", "Alpha", "alpha2" sort to "Alpha", "alpha2", "beta".
                // Sorting is skipped for zero or one group, since there is nothing to reorder.
                var sc = StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreWidth);
                allGroupResult.ListGroup = allGroupResult.ListGroup.OrderBy(b => b.Title, sc).ToArray();
            }

            var groupOptions = GetGroupingOptionsAvailable(allGroupResult);
            OutlinedChoicesPopupComponent outlinedChoicesPopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/FoldersManager/OutlinedChoicesPopup", (OutlinedChoicesPopupComponent component) => outlinedChoicesPopupComponent = component);

            // The popup receives only the display labels, in the dictionary's insertion order. The
            // keys stay in groupOptions for the reverse lookup on confirm.
            outlinedChoicesPopupComponent.Init(
                "Groups.ChooseTargetGroup"
                , groupOptions.Values.ToList()
                , null
            );

            // OnConfirm hands back the chosen label, not the key, so the key is recovered by
            // taking the first entry whose value equals that label. Two groups with identical
            // titles therefore resolve to a single one of them.
            outlinedChoicesPopupComponent.OnConfirm += (k) =>
            {
                OnGroupTargetSelected(selected, groupOptions.Where(v => v.Value == k).First().Key, k);
            };
            yield return outlinedChoicesPopupComponent.WaitForClose();
        }

        /// <summary>
        /// The key "new" starts the naming flow for a fresh group. Any other key is a Guid string
        /// produced by GetGroupingOptionsAvailable and is parsed back here. It is remembered as the
        /// previous group before the add request starts.
        /// </summary>
        private void OnGroupTargetSelected(Button button, string keySelected, string valueSelected)
        {
            if (keySelected == "new")
            {
                RvolutionController.Instance.StartCoroutine(NameGroup(button));
                return;
            }

            RvolutionBusiness.Instance.PreviousGroupSelected = new Group { Id = new Guid(keySelected), Title = valueSelected };
            RvolutionController.Instance.StartCoroutine(AddToExistingGroupCoroutine(button, new Guid(keySelected), valueSelected));
        }

        /// <summary>
        /// Builds a key-to-label map in display order: "new" first, then the previous group if it
        /// is still in the list, then the remaining groups in their sorted order with the previous
        /// one skipped. Example: sorted groups A, B, C with previous group B give new, B, A, C. A
        /// null or empty list yields only the "new" entry.
        /// </summary>
        private Dictionary<string, string> GetGroupingOptionsAvailable(AllGroupResult allGroupResult)
        {
            var groupOptions = new Dictionary<string, string>
            {
                { "new", "Groups.AddNew" }
            };

            if (allGroupResult.ListGroup != null && allGroupResult.ListGroup.Any())
            {
                var previousGroup = RvolutionBusiness.Instance.PreviousGroupSelected;
                if (previousGroup != null && allGroupResult.ListGroup.Any(k => k.Id == previousGroup.Id))
                {
                    // The label comes from the stored previous group, not from the server's
                    // current title for that Id.
                    groupOptions.Add(previousGroup.Id.ToString(), previousGroup.Title);
                } 
                
                foreach(var group in allGroupResult.ListGroup)
                {
                    if (previousGroup == null || group.Id != previousGroup.Id)
                    {
                        groupOptions.Add(group.Id.ToString(), group.Title);
                    }
                }
            }
       
            return groupOptions;
        }

        /// <summary>
        /// Shows a loading overlay, asks the service to add selected.Id to groupId, then removes
        /// the overlay and reports the outcome. On success it refreshes the affected buttons and
        /// preloads the selected button's background.
        /// </summary>
        private IEnumerator AddToExistingGroupCoroutine(Button selected, Guid groupId, string groupName)
        {
            PutGroupResult addToGroupResult = null;
            LoadingOverlayComponent overlay = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                        <LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
                        (LoadingOverlayComponent result) => overlay = result
                    );

            // If the overlay cannot be instantiated, no request is sent and no message is shown.
            if (overlay == null)
                yield break;

            _overlay = overlay;

            yield return VelmeLin.AddToGroup(groupId, selected.Id, (result) => addToGroupResult = result);

            // The overlay is destroyed before the result is inspected, so it disappears on both
            // success and failure.
            UnityEngine.Object.Destroy(_overlay.gameObject);
            if (addToGroupResult != null && addToGroupResult.ErrorCode == ErrorCode.Success)
            {
                // The translated success text is used as a format string with the group name
                // substituted at {0}.
                NotificatorComponent.Instance.Show(String.Format(LocalizationComponent.TranslateText("Messages.AddToExistingGroupSuccess"), groupName), Business.NotificationType.Information);
                yield return RvolutionController.Instance.ApplyButtonRefresh(addToGroupResult.ButtonsToRefresh);

                RvolutionController.Instance.PreloadBackgroundData(selected.Background);
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.AddToExistingGroupFailure", NotificationType.Error);
            }
        }

        /// <summary>
        /// Looks up a saga name for selected.Id behind a loading overlay, then opens a single-field
        /// input popup prefilled with that name when one is found. The coroutine ends once the
        /// submit listener is attached. Submitting passes the typed text to CreateAndAddToGroup.
        /// </summary>
        private IEnumerator NameGroup(Button selected)
        {
            SagaNameResult getSagaNameResult = null;
            string saganame = string.Empty;

            LoadingOverlayComponent overlay = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                        <LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
                        (LoadingOverlayComponent result) => overlay = result
                    );

            if (overlay == null)
                yield break;

            _overlay = overlay;

            // check if first button in playlist is already named
            yield return VelmeLin.GetSagaName(selected.Id, (result) => getSagaNameResult = result);

            UnityEngine.Object.Destroy(_overlay.gameObject);

            // On a failed lookup saganame stays empty, so the input field keeps its placeholder
            // only.
            if (getSagaNameResult != null && getSagaNameResult.ErrorCode == ErrorCode.Success)
            {
                saganame = getSagaNameResult.SagaName;
            }

            SimpleNamer simpleNamerComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                       <SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle",
                       (SimpleNamer result) => simpleNamerComponent = result
                   );

            if (simpleNamerComponent == null)
                yield break;

            simpleNamerComponent.Title.text = LocalizationComponent.TranslateText("Groups.NewGroup");
            simpleNamerComponent.PlaceHolder.text = LocalizationComponent.TranslateText("Groups.NewGroupPlaceHolder");

            if (!string.IsNullOrEmpty(saganame))
            {
                simpleNamerComponent.Input.text = saganame;
            }

            simpleNamerComponent.OnSubmit.AddListener(() =>
            {
                CreateAndAddToGroup(simpleNamerComponent.Input.text, selected);
            });
        }

        /// <summary>
        /// Lets the submit listener, which is a plain delegate, start the creation coroutine on the
        /// controller.
        /// </summary>
        private void CreateAndAddToGroup(string groupName, Button selected)
        {
            RvolutionController.Instance.StartCoroutine(CreateAndAddToGroupCoroutine(groupName, selected));
        }

        /// <summary>
        /// Reports through OnResult(group, error): (null, true) when the group list cannot be
        /// fetched, after showing an error; (match, false) when a title equals groupName; (null,
        /// false) otherwise. When several groups share the name, the last one in the list wins.
        /// </summary>
        private IEnumerator CheckIfGroupAlreadyExists(string groupName, Button selected, Action<Group, bool> OnResult)
        {
            AllGroupResult allGroupResult = null;
            yield return VelmeLin.GetAllGroups(selected.Id, (result) => allGroupResult = result);

            if (allGroupResult == null || allGroupResult.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.GetAllGroupsFailure", Business.NotificationType.Error);
                OnResult(null, true);
                yield break;
            }

            Group groupFound = null;
            if (allGroupResult.ListGroup != null)
            {
                foreach (var group in allGroupResult.ListGroup)
                {
                    // string.Equals here is an ordinal, case-sensitive comparison, so "Films" does
                    // not match "films".
                    if (group.Title.Equals(groupName))
                    {
                        groupFound = group;
                    }
                }
            }

            if (groupFound != null)
            {
                OnResult(groupFound, false);
                yield break;
            }

            OnResult(null, false);
        }

        /// <summary>
        /// First checks whether a group with this exact name already exists. If it does, the button
        /// is added to that group instead of creating a duplicate. On a lookup error the coroutine
        /// stops, because the message was already shown. Otherwise it creates the group behind a
        /// loading overlay and remembers it as the previous group.
        /// </summary>
        private IEnumerator CreateAndAddToGroupCoroutine(string groupName, Button selected)
        {
            Group group = null;
            bool error = false;
            yield return CheckIfGroupAlreadyExists(groupName, selected, (groupFound, errorParam) =>
            {
                group = groupFound;
                error = errorParam;
            });

            if (group != null)
            {
                // This is started as a separate coroutine rather than yielded, so the current
                // coroutine exits immediately through the check below.
                RvolutionController.Instance.StartCoroutine(AddToExistingGroupCoroutine(selected, group.Id, groupName));
            }

            if (error || group != null)
            {
                yield break;
            }

            PutGroupResult putGroupResult = null;
            LoadingOverlayComponent overlay = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                       <LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
                       (LoadingOverlayComponent result) => overlay = result
                   );

            if (overlay == null)
            {
                yield break;
            }       

            _overlay = overlay;

            yield return VelmeLin.CreateGroup(groupName, selected.Id, (result) => putGroupResult = result);

            UnityEngine.Object.Destroy(_overlay.gameObject);

            if (putGroupResult != null && putGroupResult.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.CreateGroupSuccess", Business.NotificationType.Information);
                // The server-assigned GroupId is stored, so the next choice popup lists this group
                // right after "new".
                RvolutionBusiness.Instance.PreviousGroupSelected = new Group { Id = putGroupResult.GroupId, Title = groupName};
                yield return RvolutionController.Instance.ApplyButtonRefresh(putGroupResult.ButtonsToRefresh);
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.CreateGroupFailure", NotificationType.Error);
            }
        }

        public void DeleteSelectedFromGroup(Button button)
        {
            RvolutionController.Instance.StartCoroutine(DeleteSelectedFromGroupCoroutine(button));
        }

        /// <summary>
        /// Sends the Id of the last menu component as the group to remove button.Id from. The
        /// notification and refresh follow the same pattern as the other service calls.
        /// </summary>
        public IEnumerator DeleteSelectedFromGroupCoroutine(Button button)
        {
            Guid mainMenuId = MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Id;
            PutGroupResult removeFromGroupResult = null;

            yield return VelmeLin.RemoveFromGroup(mainMenuId, button.Id, (result) => removeFromGroupResult = result);

            if (removeFromGroupResult != null && removeFromGroupResult.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.DeleteSelectedFromGroupSuccess", Business.NotificationType.Information);
                yield return RvolutionController.Instance.ApplyButtonRefresh(removeFromGroupResult.ButtonsToRefresh);
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.DeleteSelectedFromGroupFailure", NotificationType.Error);
            }
        }

        public void UpdateSelectedGroup(Button button)
        {
            RvolutionController.Instance.StartCoroutine(RenameGroupCoroutine(button));
        }

        /// <summary>
        /// Opens the input popup prefilled with the button's current text. On submit it starts
        /// UpdateSelectedGroupCoroutine with the typed name. The coroutine itself ends once the
        /// listener is attached.
        /// </summary>
        public IEnumerator RenameGroupCoroutine(Button button)
        {
            SimpleNamer simpleNamerComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                       <SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle",
                       (SimpleNamer result) => simpleNamerComponent = result
                   );

            if (simpleNamerComponent == null)
                yield break;

            simpleNamerComponent.Title.text = "Groups.RenameGroup";
            simpleNamerComponent.PlaceHolder.text = "Groups.NewGroupPlaceHolder";
            simpleNamerComponent.Input.text = button.Text;

            simpleNamerComponent.OnSubmit.AddListener(() =>
            {
                RvolutionController.Instance.StartCoroutine(UpdateSelectedGroupCoroutine(simpleNamerComponent.Input.text, button));
            });
        }

        /// <summary>
        /// Sends button.Id with the new title to UpdateGroup, then notifies and refreshes the
        /// returned buttons on success.
        /// </summary>
        private IEnumerator UpdateSelectedGroupCoroutine(string groupName, Button button)
        {
            PutGroupResult putTitleResult = null;

            yield return VelmeLin.UpdateGroup(button.Id, groupName, (result) => putTitleResult = result);

            if (putTitleResult != null && putTitleResult.ErrorCode == ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.RenameGroupSuccess", NotificationType.Information);
                yield return RvolutionController.Instance.ApplyButtonRefresh(putTitleResult.ButtonsToRefresh);
            }
            else
            {
                NotificatorComponent.Instance.Show("Messages.RenameGroupFailure", NotificationType.Error);
            }
        }

        public void PlayGroupPlaylist(Button selected)
        {
            RvolutionController.Instance.StartCoroutine(PlayGroupPlaylistCoroutine(selected));
        }

        /// <summary>
        /// Reads the random and looping settings, then builds the playlist. When the current menu
        /// has the RecentlyPlayedPlaylist code, it reuses that menu's CurrentOrdering. Otherwise it
        /// fetches the selected group's menu, honouring parental control, and sorts and filters its
        /// buttons.
        /// </summary>
        private IEnumerator PlayGroupPlaylistCoroutine(Button selected)
        {
            GroupPlaylist playlist = null;

            bool isRandom = RvolutionBusiness.Instance.Settings.IsGroupPlaylistRandom;
            bool isLooping = RvolutionBusiness.Instance.Settings.IsGroupPlaylistLooping;

            // Si le menu actuel est celui sélectionné au moment de jouer une playlist , on conserve le même ordonnancement utilisé
            if (MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.RecentlyPlayedPlaylist)
            {
                playlist = new GroupPlaylist(MenuManagerComponent.Instance.LastMenuComponent.CurrentOrdering, isLooping, isRandom);
            }
            else
            {
                MenuResult result = null;
                yield return VelmeLin.GetMenu(selected.Id, MenuType.CustomMenu, RvolutionBusiness.Instance.IsParentalControlActive, (k) => result = k);

                // A failed fetch or a menu without buttons ends the coroutine silently, with no
                // notification.
                if (result == null || result.ErrorCode != ErrorCode.Success || result.Menu.Buttons == null)
                {
                    yield break;
                }

                playlist = new GroupPlaylist(FilteringAndSortingHelper.SortAndFilterButtonsFromServerMenu(result.Menu), isLooping, isRandom);
            }

            // An empty playlist opens no overlay.
            if (!playlist.MediasToPlay.Any())
            {
                yield break;
            }

            yield return ShowPlayOverlayGroupPlaylist(playlist);
        }

        /// <summary>
        /// Instantiates the play overlay and hands it the playlist and the last menu component as
        /// its parent.
        /// </summary>
        private IEnumerator ShowPlayOverlayGroupPlaylist(GroupPlaylist playlist)
        {
            SynopsisVideoLauncherComponent playOverlay = null;

            // If a launcher already exists under PopupSection, no second play overlay is opened.
            if (RvolutionController.Instance.PopupSection.GetComponentInChildren<SynopsisVideoLauncherComponent>() != null)
                yield break;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid
                       <SynopsisVideoLauncherComponent>("ContextualViews/PlayOverlay/SynopsisMedia",
                       (SynopsisVideoLauncherComponent result) => playOverlay = result
                   );

            if (playOverlay == null)
                yield break;

            playOverlay.GroupPlaylist = playlist;
            playOverlay.Parent = MenuManagerComponent.Instance.LastMenuComponent;
        }
    }
}

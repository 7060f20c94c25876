/*
 * Base MonoBehaviour for the contextual menu bars: each concrete bar implements Toogle and
 * OnClose, and this class supplies the actions that the bar's entries invoke. Almost every action
 * first hides the bar through Close, then hands off to a singleton controller or helper, most
 * often RvolutionController.Instance. Actions that target an item pass the one the menu was opened
 * on, read from Context.Source, which only subclasses assign. The Is... queries give the bar's
 * toggle states: filter queries read the disabled-filter list of MenuManagerComponent's last menu,
 * and playlist queries read the business settings. The matching ...Changed handlers write those
 * states back, either through OnFilterChanged or by updating settings and saving them.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Close calls OnClose only while IsVisible is true, so a subclass that shows and hides the bar
    /// has to keep IsVisible in step with it. Most actions also read Context, so a subclass should
    /// set Context before its entries can run.
    /// </summary>
    public abstract class AbstractContextualBarComponent : MonoBehaviour
    {
        /// <summary>
        /// Opens or closes the bar. ctxHolder defaults to null and contextualOnly to false, and
        /// each subclass decides what they mean.
        /// </summary>
        public abstract void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false);
        /// <summary>
        /// Close always passes forceClose as true; the effect of the flag is left to each subclass.
        /// </summary>
        public abstract void OnClose(bool forceClose = false);

        public bool IsVisible { get; set; }

        /// <summary>
        /// When the bar is already hidden, nothing happens, so every action below can call this
        /// without checking visibility first.
        /// </summary>
        public void Close()
        {
            if(IsVisible)
            {
                OnClose(true);
            }
        }

        #region Common

        /// <summary>
        /// SetOpenable stores this flag and IsOpenable returns it; no other member of this class
        /// reads it.
        /// </summary>
        private bool _openable = false;

        public bool IsOpenable()
        {
            return _openable;
        }

        public void SetOpenable(bool value)
        { 
            _openable = value;
        }

        #endregion

        #region Context

        /// <summary>
        /// The menu context the bar was opened for. Actions cast its Source with as, so a source of
        /// an unexpected type gives null instead of throwing.
        /// </summary>
        public MenuBarContext Context { get; protected set; }

        #endregion

        #region Common

        public void ShowCurrentTasks()
        {
            Close();
            RvolutionController.Instance.NotificatorShow();
        }

        public void SwapServer()
        {
            RvolutionController.Instance.SwapCollection();
            Close();
        }

        public void ShowRemoteHelper()
        {
            Close();
            // The coroutine is started on RootController, so its lifetime follows RootController
            // rather than this component.
            RootController.Instance.StartCoroutine(RootController.Instance.ShowRemoteHelper());
        }

        public void Disconnect()
        {
            // Unlike the other actions, this one does not close the bar first.
            RvolutionController.Instance.GoToLogin();
        }

        public void StartScas()
        {
            RvolutionController.Instance.Scan(false, false);
            Close();
        }

        public void ShowSortOptions()
        {
            Close();
            // The coroutine runs on this component rather than on RootController, so Unity stops
            // it if this component is destroyed or its GameObject is deactivated.
            base.StartCoroutine(RvolutionController.Instance.ShowSortPopup());
        }

        #endregion

        #region Selected

        /// <summary>
        /// Pattern for the ...Selected actions that follow: close the bar, cast Context.Source to
        /// Button, and forward to the controller only when the cast succeeds. A null or non-Button
        /// source makes the action do nothing.
        /// </summary>
        public void EditSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.EditSelected(button);
            }
        }

        public void ReScrapSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ReScrapSelected(button);
            }
        }
        public void ForceMediaInfo()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ForceMediaInfo(button);
            }
        }

        public void ReScrapToEmptySelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ReScrapToEmptySelected(button);
            }
        }

        public void SetPictureSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.SetPictureSelected(button);
            }
        }

        public void GroupSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.GroupSelected(button);
            }
        }

        public void DownloadSubtitleSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.DownloadSubtitlesSelected(button);
            }
        }

        public void LaunchTrailerSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.LaunchSelectedTrailer(button);
            }
        }

        public void PlaySelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.PlaySelected(button);
            }
        }

        public void DeleteSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.DeleteSelected(button);
            }
        }

        public void DeletePersonalSoundtrackForSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.DeletePersonalSoundtrack(button);
            }
        }

        /// <summary>
        /// The three seen-state actions differ only in the SeenState they pass: Seen, Ongoing or
        /// NotSeen.
        /// </summary>
        public void SeenSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ChangeSeenState(button, SeenState.Seen);
            }
        }

        public void OnGoingSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ChangeSeenState(button, SeenState.Ongoing);
            }
        }

        public void UnseenSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ChangeSeenState(button, SeenState.NotSeen);
            }
        }

        /// <summary>
        /// Toggle callback: isAllowed is the new toggle value, and it is applied to the context
        /// item after the bar closes.
        /// </summary>
        public void AllowForChildrenValueChanged(bool isAllowed)
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.UpdateAllowForChildrenValue(button, isAllowed);
            }
        }

        /// <summary>
        /// Reads the flag straight from the cast, so Context.Source is expected to be a Button; any
        /// other source makes this access throw.
        /// </summary>
        public bool IsAllowedForChildren()
        {
            return (Context.Source as Button).IsAllowedForChildren;
        }
        public void IsAnimatedBackgroundEnabledValueChanged(bool isAllowed)
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.UpdateIsAnimatedBackgroundEnabledValue(button, isAllowed);
            }
        }

        /// <summary>
        /// Has the same expectation on Context.Source as IsAllowedForChildren.
        /// </summary>
        public bool IsAnimatedBackgroundEnabled()
        {
            return (Context.Source as Button).IsAnimatedBackgroundEnabled;
        }

        /// <summary>
        /// Unlike most actions, this does not close the bar.
        /// </summary>
        public void PutInCache()
        {
            RvolutionController.Instance.PutEverythingInCache();
        }

        /// <summary>
        /// The logic is inverted: community scenes count as shown when the OnlyFromUser filter is
        /// disabled. Example: if the disabled list contains "OnlyFromUser", IsFilterOn returns
        /// false and this returns true; otherwise it returns false.
        /// </summary>
        public bool IsFavouriteScenesFromCommunity()
        {
            return !IsFilterOn(FavouriteSceneFilterEnum.OnlyFromUser.ToString());
        }
              
        /// <summary>
        /// Filter keys are the enum member names as strings, so SeenState.Seen is looked up as
        /// "Seen".
        /// </summary>
        public bool IsSeenOn()
        {
            return IsFilterOn(SeenState.Seen.ToString());
        }

        public bool IsUnSeenOn()
        {
            return IsFilterOn(SeenState.NotSeen.ToString());
        }

        public bool IsOnGoingOn()
        {
            return IsFilterOn(SeenState.Ongoing.ToString());
        }

        public void PlayGroupPlaylist()
        {
            // The source is read before the bar closes, and the cast result is passed to
            // GroupController exactly as it is.
            var button = Context.Source as Button;
            Close();
            RvolutionController.Instance.GroupController.PlayGroupPlaylist(button);

        }

        /// <summary>
        /// Toggle callback: stores the new value in settings and persists it at once through
        /// SaveSettings(false). IsGroupPlaylistRandom reads the same setting back.
        /// </summary>
        public void GroupPlaylistRandomChanged(bool isOn)
        {
            RvolutionBusiness.Instance.Settings.IsGroupPlaylistRandom = isOn;
            RvolutionController.Instance.SaveSettings(false);
        }

        /// <summary>
        /// Works the same way as GroupPlaylistRandomChanged, using the looping setting that
        /// IsGroupPlaylistLoop reads.
        /// </summary>
        public void GroupPlaylistLoopingChanged(bool isOn)
        {
            RvolutionBusiness.Instance.Settings.IsGroupPlaylistLooping = isOn;
            RvolutionController.Instance.SaveSettings(false);
        }

        public bool IsGroupPlaylistLoop()
        {
            return RvolutionBusiness.Instance.Settings.IsGroupPlaylistLooping;
        }

        public bool IsGroupPlaylistRandom()
        {
            return RvolutionBusiness.Instance.Settings.IsGroupPlaylistRandom;
        }

        public bool IsCustomVideoOn()
        {
            return IsFilterOn(ButtonType.Custom.ToString());
        }

        /// <summary>
        /// A filter is on when its name is absent from the last menu's disabled-filter list. With
        /// no last menu, every filter counts as on. Example: a disabled list of ["Seen"] gives
        /// false for "Seen" and true for "NotSeen" and "Ongoing".
        /// </summary>
        private bool IsFilterOn(string filter)
        {
            var baseMenuComponent = MenuManagerComponent.Instance.LastMenuComponent;
            if (baseMenuComponent == null) return true;
            return !baseMenuComponent.GetDisabledFilters().Contains(filter);
        }

        public void ShowCollectionStat()
        {
            Close();
            RvolutionController.Instance.ShowCollectionStat();
        }

        public void ShowCacheManager()
        {
            Close();
            RvolutionController.Instance.ShowCacheManager();
        }


        public void ShowButtonAppearanceManager()
        {
            Close();
            RvolutionController.Instance.ShowButtonAppearanceManager();
        }

        public void ShowFoldersManager()
        {
            Close();
            RvolutionController.Instance.ShowFoldersManager();
        }

        public void UpdateGroup()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.GroupController.UpdateSelectedGroup(button);
            }
        }

        public void DeletefromGroup()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.GroupController.DeleteSelectedFromGroup(button);
            }
        }

        public void OfflineBackup()
        {
            Close();
            RvolutionController.Instance.ShowOfflineDialog();
        }

        public void UpdateRvolution()
        {
            Close();
            RootController.Instance.StartCoroutine(UpdateHelper.Instance.CheckUpdateCoroutine());
        }

        /// <summary>
        /// EnableChildMode and DisableChildMode both call SwitchChildrenMode, passing true and
        /// false respectively.
        /// </summary>
        public void EnableChildMode()
        {
            Close();
            RvolutionController.Instance.SwitchChildrenMode(true);
        }

        public void DisableChildMode()
        {
            Close();
            RvolutionController.Instance.SwitchChildrenMode(false);
        }

        public void ShowNasStats()
        {
            RvolutionController.Instance.ShowRvolutionNasStats();
            Close();
        }

        public void ShowSubscription()
        {
            RvolutionController.Instance.ShowSubscriptionPopup();
            Close();
        }

        /// <summary>
        /// The search text defaults to empty and is forwarded unchanged after the bar closes.
        /// </summary>
        public void SearchCoroutine(string search = "")
        {
            Close();
            RvolutionController.Instance.SearchCoroutine(search);
        }

        /// <summary>
        /// Toggle callback for the Seen filter; it does nothing when no RvolutionController
        /// instance exists. The last argument is false here and in the other filter callbacks, and
        /// true only for the favourite-scenes filter.
        /// </summary>
        public void SeenValueChanged(bool isOn)
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnFilterChanged(SeenState.Seen.ToString(), isOn, false);
            }
        }

        public void UnseenValueChanged(bool isOn)
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnFilterChanged(SeenState.NotSeen.ToString(), isOn, false);
            }
        }

        public void OngoingValueChanged(bool isOn)
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnFilterChanged(SeenState.Ongoing.ToString(), isOn, false);
            }
        }

        public void CustomVideoValueChanged(bool isOn)
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnFilterChanged(ButtonType.Custom.ToString(), isOn, false);
            }
        }

        /// <summary>
        /// isOn means community scenes are shown, while the filter key is OnlyFromUser, so the
        /// value is negated: switching the toggle on passes false for OnlyFromUser.
        /// </summary>
        public void FavouriteScenesFromCommunityChanged(bool isOn)
        {
            if (RvolutionController.Instance != null)
            {
                RvolutionController.Instance.OnFilterChanged(FavouriteSceneFilterEnum.OnlyFromUser.ToString(), !isOn, true);
            }
        }

        public void CreateCategory()
        {
            Close();
            RvolutionController.Instance.CategoryHelper.CreateCategory();
        }

        /// <summary>
        /// From here on, the category actions pass the cast result to CategoryHelper with no null
        /// check.
        /// </summary>
        public void EditCategory()
        {
            Close();
            var button = Context.Source as Button;          
            RvolutionController.Instance.CategoryHelper.EditCategory(button);
        }

        public void MoveCategory()
        {
            Close();
            var button = Context.Source as Button;
            RvolutionController.Instance.CategoryHelper.MoveCategory(button);
        }

        public void DeleteCategory()
        {
            Close();
            var button = Context.Source as Button;
            // Only the item's Id is passed on, and it is read directly, so the source is expected
            // to be a Button.
            RvolutionController.Instance.CategoryHelper.DeleteCategory(button.Id);
        }

        public void CategoryToVideoTypeToggle()
        {
            Close();
            var button = Context.Source as Button;
            // Passes the item's current IsVideoType value together with its Id.
            RvolutionController.Instance.CategoryHelper.CategoryToVideoTypeToggle(button.Id, button.IsVideoType);
        }

        public void ResetCategories()
        {
            Close();
            RvolutionController.Instance.CategoryHelper.ResetCategories();
        }

        public void EditCategoryLinks()
        {
            Close();
            var button = Context.Source as Button;

            RvolutionController.Instance.CategoryHelper.EditCategoryLinks(button);
        }

        #endregion


        #region multiple selection

        public void MultipleAddToCategory()
        {
            Close();
            var button = Context.Source as Button;
            RvolutionController.Instance.MultipleSelectionHelper.AddToCategory(button);
        }

        public void MultipleRemoveFromCategory()
        {
            Close();
            var button = Context.Source as Button;
            RvolutionController.Instance.MultipleSelectionHelper.RemoveFromCategory(button);
        }

        /// <summary>
        /// The target group id is the context button's Id, except when the last menu is
        /// ModuleDetail; then that menu model's Id is used instead. button.Id is read before the
        /// check, so a Button source is expected even on ModuleDetail.
        /// </summary>
        public void MultipleAddToGroup()
        {
            Close();
            var button = Context.Source as Button;
            var id = button.Id;

            // Reads LastMenuComponent without the null check that IsFilterOn performs, so a last
            // menu is expected to exist.
            if (MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.ModuleDetail)
            {
                id = MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Id;
            }

            RvolutionController.Instance.MultipleSelectionHelper.AddToGroup(id);
        }

        /// <summary>
        /// Picks the group id the same way as MultipleAddToGroup.
        /// </summary>
        public void MultipleRemoveFromGroup()
        {
            Close();
            var button = Context.Source as Button;
            var id = button.Id;

            if (MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.ModuleDetail)
            {
                id = MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Id;
            }

            RvolutionController.Instance.MultipleSelectionHelper.RemoveFromGroup(id);
        }

        /// <summary>
        /// The four bulk operations differ only in the MenuTypeMultipleSelection value they pass.
        /// They take no item from Context.
        /// </summary>
        public void MultipleAddForChildrenOperation()
        {
            Close();
            RvolutionController.Instance.MultipleSelectionHelper.MultipleOperation(MenuTypeMultipleSelection.AddForChildren);
        }

        public void MultipleRemoveForChildrenOperation()
        {
            Close();
            RvolutionController.Instance.MultipleSelectionHelper.MultipleOperation(MenuTypeMultipleSelection.RemoveForChildren);
        }

        public void MultipleSetStateAsSeenOperation()
        {
            Close();
            RvolutionController.Instance.MultipleSelectionHelper.MultipleOperation(MenuTypeMultipleSelection.StateAsSeen);
        }

        public void MultipleSetStateAsUnseenOperation()
        {
            Close();
            RvolutionController.Instance.MultipleSelectionHelper.MultipleOperation(MenuTypeMultipleSelection.StateAsUnseen);
        }
        #endregion 

        #region Module

        public void SelectShowcasedModule()
        {
            Close();            
            ModulesComponent.Instance.ShowListModulesCanBeInShowcase();
        }

        public void AddModule()
        {
            Close();
            ModulesComponent.Instance.ShowDisabledModulesAvailable(); 
        }

        public void DisableModule()
        {
            Close();
            // Module actions cast the source to ModuleButton rather than Button; if the cast
            // fails, its null result is passed on as is.
            var module = Context.Source as ModuleButton;
            ModulesComponent.Instance.DisableSelectedModule(module);
        }

        public void MoveModule()
        {
            Close();
            // Acts on whichever module the order manager treats as current, not on Context.Source.
            ModulesComponent.Instance.ModuleOrderManagerComponent.StartMovingCurrentModule();
        }

        public void ResetModules()
        {
            Close();        
            ModulesComponent.Instance.ResetModules();
        }
        #endregion Module

        #region Scas Error
        public void DeleteFromNextModule()
        {
            Close();
            var button = Context.Source as Button;
            RvolutionController.Instance.DeleteFromNextModule(button);
        }

        #endregion Scas Error


        public void ShowSettings()
        {
            // Opens settings before closing the bar, the reverse of the order most actions use.
            RvolutionController.Instance.ShowSettings();
            Close();
        }

        public void ScasErorLoaderShow()
        {
            Close();
            RvolutionController.Instance.ScasErorLoaderShow();
        }

        public void ShowSoundtrackHelperWindow()
        {
            Close();

            var button = Context.Source as Button;
            RvolutionController.Instance.ShowSoundtrackHelperWindow(button);
        }

        #region Favourite scenes


        /// <summary>
        /// Most favourite-scene actions cast the source to FavouriteSceneButton and skip the call
        /// when the cast fails. ShowFavouriteScenesFromItem casts to Button instead.
        /// </summary>
        public void PlayFavouriteScene()
        {
            Close();
            var button = Context.Source as FavouriteSceneButton;
            if (button != null)
            {
                RvolutionController.Instance.PlayFavouriteScene(button);
            }
            
        }       

        public void CreateFavouriteScene()
        {
            Close();
            // Creating a scene does not read Context.Source.
            RvolutionController.Instance.CreateFavouriteScene();
        }

        public void AssociateFavouriteScene()
        {
            Close();
            var button = Context.Source as FavouriteSceneButton;
            if (button != null)
            {
                RvolutionController.Instance.AssociateFavouriteScene(button);
            }
        }

        public void DeleteFavouriteScene()
        {
            Close();
            var button = Context.Source as FavouriteSceneButton;   
            if (button != null)
            {
                RvolutionController.Instance.DeleteFavouriteScene(button);
            }
        }

        public void ShowFavouriteScenesFromItem()
        {
            Close();

            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.ShowFavouriteScenesFromItem(button);
            }
        }

        public void RenameFavouriteScene()
        {
            Close();

            var button = Context.Source as FavouriteSceneButton;
            if (button != null)
            {
                RvolutionController.Instance.RenameFavouriteScene(button);
            }
        }

        #endregion

        #region Options that no panel lists

        public void SetThisAsGroupPicture()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.SetThisButtonAsGroupPicture(button);
            }
        }

        public void SetPictureFromSagaSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                RvolutionController.Instance.SetPictureFromSagaSelected(button);
            }
        }

        public void ShowYoutubeBonus()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
            {
                // Opens the bonus menu through MenuManagerComponent rather than through
                // RvolutionController.
                MenuManagerComponent.Instance.InitBonusMenu(button);
            }
        }

        public void ContactSupport()
        {
            Close();
            // The result callback is empty, so the request's outcome is not handled here.
            RootController.Instance.StartCoroutine(RvolutionCloudClient.ContactSupport(result => { }));
        }

        public void ShowAbout()
        {
            Close();
            // Loads a popup from the given resource path on RootController. The empty callback
            // means the created view is not used afterwards. The next three methods follow the
            // same pattern with other paths and component types.
            RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<About.AboutComponent>("ContextualViews/About/AboutView", view => { }));
        }

        public void ShowRestrictMode()
        {
            Close();
            RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<RestrictMode.RestrictModeComponent>("ContextualViews/RestrictMode/RestrictModeView", view => { }));
        }

        public void ShowNotificationsCenter()
        {
            Close();
            RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<NotificationsCenterComponent>("ContextualViews/NotificationsCenter/NotificationsCenterView", view => { }));
        }

        public void LaunchBlindTestPicture()
        {
            Close();
            RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciatePopupComponentWithGrid<Game.BlindTestPictureComponent>("ContextualViews/Games/BlindTestPicture", view => { }));
        }

        #endregion
    }
}

/*
 * Abstract base for a Unity menu screen: Start runs a fixed startup sequence of theme settings,
 * subclass init, naming, sort and filter, first refresh, fade-in and first focus. Refresh requests
 * for the whole menu, the sort bar or single buttons only set a flag or queue the button while
 * another view is active, and run at once only when this menu's View is NavigationController's
 * current active view. Deferred work runs when OnPreviousMenuFocused names this menu, through
 * RefreshMenuIfRequiredCoroutine, where a pending server request outranks a full refresh, which
 * outranks sort-bar and per-button updates. CurrentOrdering is rebuilt from MenuModel.Buttons
 * using SortMethod and the disabled filters, which can be read from and written to
 * FilteringAndSortingHelper's per-menu-name dictionary. Subclasses supply the view-specific work
 * through the abstract coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.SortBarScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// Start fetches ViewComponent with GetComponent and subscribes to its OnPlay at once, so this
    /// attribute keeps that lookup from coming back empty.
    /// </summary>
    [RequireComponent(typeof(ViewComponent))]
    public abstract class BaseMenuComponent : MonoBehaviour, IPointerEnterHandler
    {
        #region Prefab Fields

        public GameObject IsEmpty;
        public GameObject StagePrefab;

        #endregion

        #region Properties

        /// <summary>
        /// Start sets this to MenuManagerComponent.Menus.Count - 1 at the moment it runs;
        /// FadeInCoroutine passes it to SetActiveMenus, and index 0 makes it mark the Home module
        /// as last clicked.
        /// </summary>
        public int MenuIndex;
        public MenuType MenuType;
        public string MenuLetter;

        /// <summary>
        /// Raised once at the end of Start and at the end of each refresh in
        /// RefreshMenuIfRequiredCoroutine's third branch; the server-request and go-back branches
        /// do not raise it.
        /// </summary>
        public event Action OnMenuHasBeenRefreshed;

        #endregion

        #region Fields

        protected bool _needStageDirector = false;
        public SortBarComponent SortBarComponent;
        /// <summary>
        /// Set by AskToRefreshSortBar; cleared after OnRefreshSortBar runs, or by a full refresh,
        /// which replaces the sort-bar update.
        /// </summary>
        bool SortBarNeedToRefresh;

        public Rvolution.Api.Common.Menu MenuModel { get; set; }

        public ViewComponent View { get; private set; }

        public bool IsMenuEmpty()
        {
            // True when MenuModel is null, when it has no button list, or when that list is empty.
            return MenuModel?.Buttons == null || !MenuModel.Buttons.Any();
        }

        /// <summary>
        /// When a subclass returns true, a deferred refresh of an empty menu calls GoToPreviousMenu
        /// instead of redrawing.
        /// </summary>
        public virtual bool GoBackIfEmptyIsAllowed
        {
            get { return false; }
        }

        #endregion

        #region Private fields

        /// <summary>
        ///  Indique si le menu doit se refresh. De base, les refresh static de réseau (GetEntryMenus) déclenche un refresh même si le menu n'est pas
        ///  focus, du coup ça génère pas mal de lag/freez. Ce booléan signifie qu'on a reçu un appel réseau mais qu'il faut attendre que le menu soit
        ///  focus pour le faire.
        /// </summary>
        bool _needToRefreshMenu;

        /// <summary>
        /// Checked first by RefreshMenuIfRequiredCoroutine, so a pending server request runs before
        /// any other pending refresh work.
        /// </summary>
        bool _needToAskMenuFromServer;

        #endregion

        /// <summary>
        /// Indicate if loading of the menu is finished or not.
        /// </summary>
        public int ProcessCount;

        /// <summary>
        /// WaitReady polls this each frame, with a timeout.
        /// </summary>
        public bool IsReady
        {
            get { return ProcessCount == 0; }
        }

        #region Sort & Filter

        /// <summary>
        /// Result of SortAndFilterButtons; Update treats an empty list as a menu with nothing to
        /// select and moves selection to the modules bar.
        /// </summary>
        public List<Button> CurrentOrdering { get; private set; } = new List<Button>();

        string _sortMethod;
        /// <summary>
        /// Getter order: null when ordering is not allowed; otherwise the saved entry for the menu
        /// name wins when saving is not Never, overwriting the cached value on every read;
        /// otherwise the cached value; otherwise the menu's default sort, which is then cached.
        /// Example: with Never and no earlier set, the first read stores and returns
        /// GetDefaultSortFromMenu(MenuModel).
        /// </summary>
        public string SortMethod
        {
            get
            {
                if (!CanOrderButtons)
                {
                    return null;
                }

                if (CanMenuHaveSavedSorts()
                        && RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.Never.ToString()
                        && FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ContainsKey(MenuModel.Name.ToString()))
                {
                    _sortMethod = FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()].Sort;
                }

                if (_sortMethod == null)
                {
                    _sortMethod = FilteringAndSortingHelper.GetDefaultSortFromMenu(MenuModel);
                }

                return _sortMethod;
            }
            // Ignored when ordering is not allowed. The value is always cached locally, but it is
            // persisted only if an entry for this menu name already exists; no entry is ever
            // created here. With Always it is also sent to the server.
            set
            {
                if (!CanOrderButtons)
                {
                    return;
                }

                _sortMethod = value;

                if (!CanMenuHaveSavedSorts()
                    || !FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ContainsKey(MenuModel.Name.ToString()))
                    return;

                if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.Never.ToString())
                {
                    FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()].Sort = _sortMethod = value;
                }

                if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters == SaveMenusSortAndFiltersEnum.Always.ToString())
                {
                    StartCoroutine(VelmeLin.SetMenuSortAndFilters(MenuModel.Name, FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()]));
                }
            }
        }

        List<string> _disabledFilters;
        /// <summary>
        /// Returns a new empty list, without caching it, when filtering is not allowed. When saving
        /// is not Never and an entry exists, the cached field takes that entry's list object
        /// itself, so later EnableFilter and DisableFilter calls change the saved list in place.
        /// Unlike SortMethod, this read does not check CanMenuHaveSavedSorts.
        /// </summary>
        public List<string> GetDisabledFilters()
        {
            if (!CanFilterButtons)
            {
                return new List<string>();
            }

            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.Never.ToString()
                && FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ContainsKey(MenuModel.Name.ToString()))
            {
                _disabledFilters = FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()].DisabledFilters;
            }

            if (_disabledFilters == null)
            {
                _disabledFilters = new List<string>();
            }

            return _disabledFilters;
        }

        #endregion

        #region global synopsis

        /// <summary>
        /// Optional component on the same GameObject; may be null, and every refresh path checks it
        /// before use.
        /// </summary>
        protected GlobalSynopsisComponent GlobalSynopsisComponent { get; private set; }

        #endregion

        #region Background

        protected MenuSettings _menuSettings;
        private Sprite _backgroundSprite;
        public Sprite BackgroundSprite
        {
            // With no sprite assigned, each read asks RvolutionVideoThemeManager again for the
            // background of MenuModel.Code; that result is not stored.
            get => _backgroundSprite == null ? RvolutionVideoThemeManager.GetBackground(MenuModel.Code.ToString(), false) : _backgroundSprite;
            set => _backgroundSprite = value;
        }
        [SerializeField] protected Sprite _overlayImage;
        /// <summary>
        /// Used by FadeInCoroutine only when HasATransparentBackground is true.
        /// </summary>
        protected virtual Sprite OverlayImage => _overlayImage;

        #endregion

        #region Virtual Abstract Propreties

        /// <summary>
        /// When false, FadeOutCoroutine stops after deactivating the stages and never destroys the
        /// GameObject, even when needToDestroyMenu is true.
        /// </summary>
        public virtual bool DestroyOnFadeOut => true;
        public virtual bool HasATransparentBackground => true;
        public abstract bool CanOrderButtons { get; }
        public abstract bool CanFilterButtons { get; }
        public virtual WatermarkMode WatermarkMode { get => WatermarkMode.Complete; }

        #endregion


        #region MonoBehaviour Implementation

        /// <summary>
        /// Subscribing in Awake means both events reach this menu even before Start finishes;
        /// OnDestroy removes both handlers.
        /// </summary>
        void Awake()
        {

            MenuObservable.Instance.OnPreviousMenuFocused += CheckIfMenuMustRefresh;
            RefreshButtonObservable.Instance.OnTopCoverChanged += AskRefreshButton;
        }

        /// <summary>
        /// Unity runs this IEnumerator Start as a coroutine, and the MenuProcess scope spans every
        /// yield until the first focus is given. Settings load before init because
        /// UpdateGameObjectName may read _menuSettings, and SortAndFilterButtons runs before
        /// OnRefreshMenuCoroutine so the subclass draws from a filled CurrentOrdering.
        /// </summary>
        IEnumerator Start()
        {
            using (new MenuProcess(this))
            {
                GlobalSynopsisComponent = GetComponent<GlobalSynopsisComponent>();
                View = GetComponent<ViewComponent>();

                View.OnPlay.AddListener(OnPlayPress);

                //Assign the index for navigation
                MenuIndex = MenuManagerComponent.Instance.Menus.Count - 1;
                GetMenuSettings();

                yield return InitMenuCoroutine();

                UpdateGameObjectName();

                SortAndFilterButtons();

                yield return OnRefreshMenuCoroutine();

                if (GlobalSynopsisComponent != null)
                {
                    yield return GlobalSynopsisComponent.RefreshMenuValues();
                }

                // Subscribed just before the first invoke so the initial refresh also launches the
                // soundtrack; Start runs once, so the handler is added once.
                OnMenuHasBeenRefreshed += CheckForSoundtrack;
                OnMenuHasBeenRefreshed?.Invoke();

                yield return FadeInCoroutine();

                GiveFirstFocus();
            }
        }

        #endregion

        #region Soundtrack

        private void CheckForSoundtrack()
        {
            RvolutionController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack();
        }
        #endregion


        #region Components callbacks

        public void OnPlayPress()
        {
            // The selected button comes from the subclass and may be whatever it returns,
            // including null.
            RvolutionController.Instance.PlaySelected(GetCurrentlySelectedButton());
        }

        void UpdateGameObjectName()
        {
            // Example: a MenuData menu becomes "Menu_MenuData_<Id>". Other codes use the theme's
            // layout type, which GetMenuSettings never loads for MenuData menus, so this branch
            // avoids reading _menuSettings for them.
            if (MenuModel.Code == MenuCode.MenuData)
            {
                gameObject.name = string.Format("Menu_{0}_{1}", MenuModel.Code, MenuModel.Id);
            }
            else
            {
                gameObject.name = string.Format("Menu_{0}_{1}", _menuSettings.MenuLayoutType, MenuModel.Id);
            }

        }

        #endregion

        #region Abstract methodes

        public abstract Button GetCurrentlySelectedButton();
        public abstract bool IsSortBarAllowed();

        protected abstract IEnumerator InitMenuCoroutine();
        protected abstract IEnumerator OnFadeInCoroutine();
        protected abstract IEnumerator OnActionBeforeFadeOutCoroutine();
        protected abstract IEnumerator OnFadeOutCoroutine();
        protected abstract IEnumerator OnMenuRequestFromServer();
        protected abstract IEnumerator OnRefreshMenuCoroutine();
        protected abstract IEnumerator OnRefreshButtonCoroutine(Button btn);
        public virtual void GiveFirstFocus()
        {

        }

        public abstract void SetActive(bool value);

        public Selectable GetMenuEntranceSelectable()
        {
            return GetEntranceSelectable();
        }
        protected abstract Selectable GetEntranceSelectable();

        protected abstract StageComponent[] GetMenuStages();

        public abstract bool SimulateClickOnButton(Guid buttonId);

        #endregion

        #region Coroutines

        /// <summary>
        /// Accepts a null or empty stage array and skips null entries; activated stages are also
        /// marked dirty, deactivated ones are not.
        /// </summary>
        private void ChangeStageComponentsStatus(bool status)
        {
            var stages = GetMenuStages();
            if (stages == null || stages.Length == 0)
            {
                return;
            }

            foreach (var stageComponent in stages)
            {
                if (stageComponent == null)
                {
                    continue;
                }

                stageComponent.gameObject.SetActive(status);
                if (status) stageComponent.SetDirty(true);
            }
        }

        /// <summary>
        /// Set a Overlay and when the Menu wants is animation it through this function.
        /// </summary>
        /// <returns></returns>
        public IEnumerator FadeInCoroutine()
        {
            // Stages are activated and handed to the StageDirector first, then the coroutine waits
            // with no timeout until every non-null stage reports IsReady before touching the
            // modules bar, the overlay and the subclass fade-in.
            using (new MenuProcess(this))
            {
                ChangeStageComponentsStatus(true);

                RvolutionController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
                yield return new WaitUntil(() => GetMenuStages().All(k => k == null || k.IsReady));

                if (MenuIndex == 0)
                {
                    // First needs a module whose text is "Module.Home"; with none, it throws.
                    ModulesComponent.Instance.LastModuleClicked = ModulesComponent.Instance.ScrollModules.GetModels().First(k => k.Module.Text == "Module.Home").Module.Id;
                }
                ModulesComponent.Instance.UnfocusAllModule();

                if (HasATransparentBackground)
                {
                    // With no overlay sprite, the overlay manager receives the name "None" and a
                    // null image.
                    RvolutionController.Instance.OverlayManager.SetImage(OverlayImage ? OverlayImage.name : "None", OverlayImage ? OverlayImage : null);
                }

                yield return OnFadeInCoroutine();

                // _isUnloading is true only while FadeOutCoroutine runs the subclass fade-out
                // steps, so a fade-in overlapping that window does not make this menu the active
                // one.
                if (!_isUnloading) MenuManagerComponent.Instance.SetActiveMenus(MenuIndex);

                MenuObservable.Instance.OnNewMenuFocused?.Invoke(this);
                WatermarkComponent.Instance.SwitchToMode(WatermarkMode);
            }
        }

        protected bool _isUnloading;
        /// <summary>
        /// Order: reset backgrounds, run the subclass pre-fade-out and fade-out steps while
        /// _isUnloading is true, deactivate stages, then destroy only when both DestroyOnFadeOut
        /// and needToDestroyMenu allow it.
        /// </summary>
        public IEnumerator FadeOutCoroutine(bool needToDestroyMenu = false)
        {
            if (HasATransparentBackground)
            {
                //Reset backgrounds to default
                RvolutionController.Instance.BackgroundManager.ResetBackgroundsToDefault();
            }

            _isUnloading = true;
            yield return OnActionBeforeFadeOutCoroutine();
            yield return OnFadeOutCoroutine();
            _isUnloading = false;

            ChangeStageComponentsStatus(false);

            if (!DestroyOnFadeOut)
                yield break;

            if (needToDestroyMenu && gameObject != null)
            {
                Destroy(gameObject);
            }

        }

        /// <summary>
        /// The flag is always set; the server request, which clears it, runs now only if this
        /// menu's view is active. Otherwise it is deferred to RefreshMenuIfRequiredCoroutine,
        /// which runs when the menu regains focus.
        /// </summary>
        public IEnumerator AskMenuFromServerCoroutine()
        {
            _needToAskMenuFromServer = true;
            if (NavigationController.Instance.CurrentActiveView == View)
                yield return AskMenuFromServerIfRequiredCoroutine();
        }

        /// <summary>
        /// AskToRefreshMenuCoroutine then sets _needToRefreshMenu; because the server flag was
        /// cleared at the start, the refresh it triggers takes the full-refresh branch instead of
        /// asking the server again.
        /// </summary>
        public IEnumerator AskMenuFromServerIfRequiredCoroutine()
        {
            // This request answers a pending one, so the refresh that follows does not ask again.
            _needToAskMenuFromServer = false;
            using (new MenuProcess(this))
            {
                //On menu's refresh, paged menus will try to add elements to
                //CurrentOrdering, that's why it needs to be cleared!
                CurrentOrdering = new List<Button>();

                yield return OnMenuRequestFromServer();
                UpdateGameObjectName();
                yield return AskToRefreshMenuCoroutine();
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change how a full refresh is requested; the base version
        /// defers it while another view is active.
        /// </summary>
        public virtual IEnumerator AskToRefreshMenuCoroutine()
        {
            _needToRefreshMenu = true;
            if (NavigationController.Instance.CurrentActiveView == View)
                yield return RefreshMenuIfRequiredCoroutine();
        }

        /// <summary>
        /// While another view is active the button is queued once, checked with Contains, and
        /// redrawn later by RefreshButtonsIfRequiredCoroutine.
        /// </summary>
        public IEnumerator AskToRefreshButtonCoroutine(Button button)
        {
            if (NavigationController.Instance.CurrentActiveView == View)
                yield return OnRefreshButtonCoroutine(button);
            else
            {
                if (!_buttonsToRefresh.Contains(button))
                    _buttonsToRefresh.Add(button);
            }
        }
        #endregion

        #region Sort & Filter Implementation

        /// <summary>
        /// Drained by RefreshButtonsIfRequiredCoroutine; a full refresh clears it without redrawing
        /// the buttons one by one.
        /// </summary>
        readonly List<Button> _buttonsToRefresh = new List<Button>();
        /// <summary>
        /// Runs every frame. When this menu is the active view and has no buttons to show, a
        /// selection that is empty or sits on a TriggerLeft or TriggerRight object is moved to the
        /// modules bar's entrance trigger. Subclasses add per-frame work through OnUpdate, not by
        /// hiding Update.
        /// </summary>
        protected void Update()
        {
            if (View == NavigationController.Instance?.CurrentActiveView && !CurrentOrdering.Any())
            {
                if (EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.tag == "TriggerLeft" || EventSystem.current.currentSelectedGameObject.tag == "TriggerRight")
                {
                    EventSystem.current.SetSelectedGameObject(ModulesComponent.Instance.ScrollModules.EntranceListTrigger.Selectable.gameObject);
                }
            }
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {}

        /// <summary>
        /// Sort and Filter the Button next time We refresh the Menu. Don't refresh the menu
        /// </summary>
        public void SortAndFilterButtons()
        {
            // A null button list leaves CurrentOrdering as it was. Otherwise the buttons are
            // sorted (or copied in model order when ordering is not allowed), then filtered, so
            // filters always apply to the sorted list.
            if (MenuModel.Buttons == null)
            {
                return;
            }
            if (CanOrderButtons)
            {
                CurrentOrdering = FilteringAndSortingHelper.SortButtons(MenuModel.Buttons, SortMethod);
            }
            else
            {
                CurrentOrdering = MenuModel.Buttons.ToList();
            }

            if (CanFilterButtons)
            {
                CurrentOrdering = FilteringAndSortingHelper.FilterButtons(CurrentOrdering, GetDisabledFilters());
            }
        }

        /// <summary>
        /// Handler for RefreshButtonObservable.OnTopCoverChanged; the coroutine decides whether to
        /// redraw now or queue.
        /// </summary>
        private void AskRefreshButton(Button button)
        {
            StartCoroutine(AskToRefreshButtonCoroutine(button));
        }

        public void AskToRefreshSortBar()
        {
            SortBarNeedToRefresh = true;

            if (NavigationController.Instance.CurrentActiveView == View)
                StartCoroutine(RefreshMenuIfRequiredCoroutine());
        }

        /// <summary>
        /// OnPreviousMenuFocused reaches every live menu; only the menu it names runs its pending
        /// refresh.
        /// </summary>
        private void CheckIfMenuMustRefresh(BaseMenuComponent menuComponent)
        {
            if (menuComponent == null || menuComponent != this)
            {
                return;
            }

            StartCoroutine(RefreshMenuIfRequiredCoroutine());
        }

        /// <summary>
        /// Exactly one of three branches runs: a pending server request; going back when the menu
        /// is empty and that is allowed; or the local refresh, which is either a full redraw or a
        /// sort-bar and queued-button update.
        /// </summary>
        IEnumerator RefreshMenuIfRequiredCoroutine()
        {
            if (_needToAskMenuFromServer)
            {
                yield return AskMenuFromServerIfRequiredCoroutine();
            }
            else if (GoBackIfEmptyIsAllowed && IsMenuEmpty())
            {
                MenuManagerComponent.Instance.GoToPreviousMenu();
            }
            else
            {
                using (new MenuProcess(this))
                {
                    // Runs even with nothing pending, so regaining focus always reactivates the
                    // stages and re-sorts CurrentOrdering, for example after a SortMethod change.
                    ChangeStageComponentsStatus(true);
                    SortAndFilterButtons();

                    // A full refresh supersedes the smaller updates, so the sort-bar flag and the
                    // button queue are cleared with it.
                    if (_needToRefreshMenu)
                    {
                        ModulesComponent.Instance.UpdateNavigation();
                        yield return OnRefreshMenuCoroutine();
                        if (GlobalSynopsisComponent != null)
                        {
                            yield return GlobalSynopsisComponent.RefreshMenuValues();
                        }

                        _needToRefreshMenu = false;
                        SortBarNeedToRefresh = false;
                        _buttonsToRefresh.Clear();
                        // Only the subclass fade-in is replayed, not FadeInCoroutine, so the
                        // StageDirector, overlay and SetActiveMenus are not set again.
                        yield return OnFadeInCoroutine();
                    }
                    else
                    {
                        if (SortBarNeedToRefresh)
                        {
                            yield return OnRefreshSortBar();
                            SortBarNeedToRefresh = false;
                        }

                        yield return RefreshButtonsIfRequiredCoroutine();
                    }

                    if (OnMenuHasBeenRefreshed != null)
                    {
                        OnMenuHasBeenRefreshed();
                    }
                }
            }
        }


        protected virtual IEnumerator OnRefreshSortBar()
        {
            yield break;
        }

        IEnumerator RefreshButtonsIfRequiredCoroutine()
        {
            // Buttons are redrawn one after another in the order they were queued; the queue is
            // emptied only after all of them.
            foreach (var button in _buttonsToRefresh)
            {
                yield return OnRefreshButtonCoroutine(button);
            }

            _buttonsToRefresh.Clear();
        }

        #endregion

        #region Settings Implementation
        /// <summary>
        /// MenuData menus never look up settings, so they always log this warning and keep
        /// _menuSettings null. SingleOrDefault throws if two theme entries share the same menu
        /// code.
        /// </summary>
        void GetMenuSettings()
        {
            if (MenuModel == null)
            {
                return;
            }

            if (RvolutionBusiness.Instance.ThemeSettings != null &&
                MenuModel.Code != MenuCode.MenuData)
            {
                _menuSettings = RvolutionBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuModel.Code);
            }

            if (_menuSettings == null)
            {
                Debug.LogWarning("Unable to find ThemeSetting for Menu.Code = '" + MenuModel.Code + "'");

                return;
            }
        }
        #endregion

        /// <summary>
        /// Removes the handlers added in Awake and Start, then destroys child Canvas components and
        /// the menu's stage objects.
        /// </summary>
        void OnDestroy()
        {
            if (View?.OnPlay != null)
            {
                View.OnPlay.RemoveListener(OnPlayPress);
            }
            if (RefreshButtonObservable.Instance?.OnTopCoverChanged != null)
            {
                RefreshButtonObservable.Instance.OnTopCoverChanged -= AskRefreshButton;
            }

            if (MenuObservable.Instance?.OnPreviousMenuFocused != null)
            {
                MenuObservable.Instance.OnPreviousMenuFocused -= CheckIfMenuMustRefresh;
            }

            if (OnMenuHasBeenRefreshed != null)
            {
                OnMenuHasBeenRefreshed -= CheckForSoundtrack;
            }

            DestroyCanvas();
            DestroyStages();
        }

        /// <summary>
        /// Destroys Canvas components, not their GameObjects; Destroy is called once for each child
        /// transform of a Canvas, so a Canvas without children stays.
        /// </summary>
        void DestroyCanvas()
        {
            foreach(var comp in GetComponentsInChildren<Canvas>())
            {                
                foreach(var child in comp.transform)
                {                    
                    Destroy(comp);
                }
            }
        }

        /// <summary>
        /// Stage objects returned by the subclass are destroyed along with the menu; a null array
        /// or null entries are skipped.
        /// </summary>
        void DestroyStages()
        {
            var menuStages = GetMenuStages();

            if (menuStages == null)
            {
                return;
            }

            foreach (var menuStage in menuStages)
            {
                if (menuStage != null)
                    Destroy(menuStage.gameObject);
            }
        }

        /// <summary>
        /// Counts down 15 seconds of frame time (about 900 frames at 60 fps). On timeout it logs an
        /// error and ends normally, so callers cannot tell a timeout from readiness.
        /// </summary>
        public IEnumerator WaitReady()
        {
            float timeout = 15.0f;
            while (!IsReady && timeout > 0.0f)
            {
                timeout -= Time.deltaTime;
                if (timeout < 0.0f)
                {
                    Debug.LogError("WaitReady from BaseMenuComponent timeout");
                }
                yield return null;
            }
        }

        /// <summary>
        /// The stage array is read once, so stages the subclass replaces later are not checked.
        /// There is no timeout, and at least one frame passes even when every stage is clean on the
        /// first check.
        /// </summary>
        public IEnumerator WaitStageReady()
        {
            StageComponent[] stages = GetMenuStages();

            bool ready = false;
            while (!ready)
            {
                ready = true;
                foreach (StageComponent stage in stages)
                {
                    if (stage.IsMajorDirty())
                    {
                        ready = false;
                        break;
                    }
                }
                
                yield return null;
            }
        }

        #region IPointerEnterHandler implementation

        /// <summary>
        /// Moving the pointer over the menu clears any selection in the modules scroll list.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            ModulesComponent.Instance.ScrollModules.UnselectAnyElement();
        }

        #endregion

        /// <summary>
        /// Expects GetDisabledFilters to have run at least once, since only it assigns
        /// _disabledFilters.
        /// </summary>
        public void EnableFilter(string filter)
        {
            _disabledFilters.Remove(filter);
            SaveMenuFilters();
        }

        public void DisableFilter(string filter)
        {
            // The Exists check keeps the list free of duplicates.
            if (!_disabledFilters.Exists(k => k == filter))
            {
                _disabledFilters.Add(filter);
            }

            SaveMenuFilters();
        }

        /// <summary>
        /// Like the SortMethod setter, the filters are saved only in an entry that already exists
        /// for the menu name.
        /// </summary>
        void SaveMenuFilters()
        {
            if (!FilteringAndSortingHelper.MenuSortAndFiltersByMenuName.ContainsKey(MenuModel.Name.ToString()))
                return;

            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.Never.ToString())
            {
                FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()].DisabledFilters = _disabledFilters;
            }

            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters == SaveMenusSortAndFiltersEnum.Always.ToString())
            {
                StartCoroutine(VelmeLin.SetMenuSortAndFilters(MenuModel.Name, FilteringAndSortingHelper.MenuSortAndFiltersByMenuName[MenuModel.Name.ToString()]));
            }
        }

        /// <summary>
        /// Builds the sort-bar key for the selected button's group from the sort-method prefix.
        /// Examples: ByName, title "12 Monkeys" gives "#", "Alien" gives "A"; ByRating 87 gives
        /// floor(17.4)*5 = "85"; ByDuration 7000 gives floor(11.67)*600 = "6600", 20000 is capped
        /// to "18000"; ByAddDate created 3.5 days ago gives "3", capped at 99. A missing or zero
        /// value gives "0", and an unmatched prefix leaves an empty key.
        /// </summary>
        public void UpdateSortBar()
        {
            if (!IsSortBarAllowed())
            {
                //If SortBar is not allowed, why bother updating it?
                return;
            }

            var currentSelectedButton = GetCurrentlySelectedButton();

            if (currentSelectedButton == null)
            {
                return;
            }

            var currentChar = "";

            if (SortMethod.StartsWith("ByName"))
            {
                var charButton = currentSelectedButton.TitleWithoutDiacritics.FirstOrDefault();
                currentChar = (char.IsDigit(charButton) ? "#" : charButton.ToString());
            }

            if (SortMethod.StartsWith("ByAired"))
            {
                // The stored value is used as DateTime ticks, and only the year becomes the key.
                currentChar = (currentSelectedButton.ReleaseDate.HasValue && currentSelectedButton.ReleaseDate.Value != 0 ? new DateTime(currentSelectedButton.ReleaseDate.Value).Year : 0).ToString();
            }

            if (SortMethod.StartsWith("ByRating"))
            {
                //Groups ratings by 5, or 0 if there is not any ratings
                currentChar = (currentSelectedButton.Rating100.HasValue && currentSelectedButton.Rating100.Value != 0
                    ? Math.Floor(currentSelectedButton.Rating100.Value / 5f) * 5
                    : 0).ToString();
            }

            if (SortMethod.StartsWith("ByDuration"))
            {
                currentChar = (currentSelectedButton.Duration.HasValue && currentSelectedButton.Duration.Value != 0
                    ? Math.Min(18000, Math.Floor(currentSelectedButton.Duration.Value / 600f) * 600)
                    : 0).ToString();
            }

            if (SortMethod.StartsWith("ByAddDate"))
            {
                currentChar = (currentSelectedButton.CreationDate.HasValue && currentSelectedButton.CreationDate.Value != 0
                    ? Math.Min(99, Math.Floor((DateTime.UtcNow - new DateTime(currentSelectedButton.CreationDate.Value)).TotalDays))
                    : 0).ToString();
            }

            SortBarComponent.UpdateCurrentSortBarChoice(currentChar);
        }

        bool CanMenuHaveSavedSorts()
        {
            // Saved sorts apply to menus with a known name, and to unnamed menus only when their
            // code is Default.
            return MenuModel.Name != MenuName.Unknown || MenuModel.Code == MenuCode.Default;
        }
    }
}

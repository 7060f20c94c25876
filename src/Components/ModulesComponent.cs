/*
 * Displays the shown modules in a horizontal scroll list and handles the actions on them. On start
 * it fetches the shown subset, builds one element per module with its icon sprite, and fills the
 * scroll list. Enabling, disabling, resetting and reordering (through the
 * ModuleOrderManagerComponent on the same object) all end with Refresh, which fetches and rebuilds
 * again. Two popup flows fetch other module subsets, let the user choose by translated name, and
 * map the choice back to a module id. Update resizes the pooled elements whenever the content
 * grid's computed size changes.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using System.Globalization;

namespace Assets.Scripts.Components {
    /// <summary>
    /// Pairs a module from the API with the sprite loaded for its icon, one per scroll list entry.
    /// </summary>
    public class ModulesElement {
        public ModuleButton Module { get; set; }
        public Sprite Image { get; set; }
    }

    public class ModulesComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points to this object, so
        /// destroying an older instance does not clear a newer one.
        /// </summary>
        public static ModulesComponent Instance { get; private set; }

        public GameObject              ModulePrefab;
        public ScrollListModules       ScrollModules;
        public RectTransform           ViewContent;
        /// <summary>
        /// Replaced in Awake by the ModuleOrderManagerComponent found on the same GameObject, so
        /// any inspector value is overwritten.
        /// </summary>
        public ModuleOrderManagerComponent ModuleOrderManagerComponent;

        /// <summary>
        /// The last fetched list. It is null while a fetch is running and after a failed fetch.
        /// </summary>
        private List<ModuleButton>    _modules;
        private Anim                  _scrollAnim;
        /// <summary>
        /// Grid size seen in the previous Update; any difference triggers Resize.
        /// </summary>
        private Vector2               _lastSize;
        private Guid                  _lastModuleClicked;

        /// <summary>
        /// Becomes true once Init has filled the list. It is never set back to false, even when a
        /// later refresh fails.
        /// </summary>
        public bool IsLoaded {
            get;
            private set;
        }

        public Guid LastModuleClicked {
            get {
                return _lastModuleClicked;
            }

            // Assigning the same id again does nothing; a different id refreshes the scroll list.
            set {
                if (value == _lastModuleClicked) {
                    return;
                }

                _lastModuleClicked = value;
                this.ScrollModules.Refresh();
            }
        }

        private void Awake() {
            ModuleOrderManagerComponent = GetComponent<ModuleOrderManagerComponent>();
            Instance = this;
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the first fetch does not block the
        /// frame.
        /// </summary>
        private IEnumerator Start() { yield return RetrieveModules(); }

        private void Update() {
            // The field starts as the zero vector, so the first Update that sees a non-zero grid
            // size resizes the elements.
            if (ViewContent.GetComponent<Layout.GridElement>().GetCalculatedSize() != _lastSize) {
                Resize();
                _lastSize = ViewContent.GetComponent<Layout.GridElement>().GetCalculatedSize();
            }
        }

        /// <summary>
        /// Navigation is rebuilt before showing. SetActive is only called when the active state
        /// actually changes.
        /// </summary>
        public void ChangeActiveStatus(bool status) {
            if (status) {
                UpdateNavigation();
            }
            if (ScrollModules.gameObject.activeSelf != status) {
                ScrollModules.gameObject.SetActive(status);
            }
        }

        public void UpdateNavigation() {
            if(this.ScrollModules.EntranceListTrigger.Selectable == null) {
                return;
            }

            MenuManagerComponent menuManagerComponent = Menu.MenuManagerComponent.Instance;
            BaseMenuComponent baseMenuComponent = menuManagerComponent?.LastMenuComponent;
            // Navigation is a struct, so the whole value is replaced. Up, down and left are copied
            // from the current navigation; only right is set, to the last menu's entrance, or null
            // when there is no menu manager or last menu.
            this.ScrollModules.EntranceListTrigger.Selectable.navigation = new Navigation {
                mode          = Navigation.Mode.Explicit,
                selectOnDown  = this.ScrollModules.EntranceListTrigger.Selectable.navigation.selectOnDown,
                selectOnLeft  = this.ScrollModules.EntranceListTrigger.Selectable.navigation.selectOnLeft,
                selectOnUp    = this.ScrollModules.EntranceListTrigger.Selectable.navigation.selectOnUp,
                selectOnRight = baseMenuComponent == null ? null : baseMenuComponent.GetMenuEntranceSelectable()
            };

        }

        public void ShowDisabledModulesAvailable() {
            StartCoroutine(ShowDisabledModulesAvailableCoroutine());
        }

        /// <summary>
        /// Offers disabled modules in the choices popup; an empty result gives a notice instead of an
        /// empty popup. A chosen name is mapped back to its module id; a cancel enables nothing.
        /// </summary>
        private IEnumerator ShowDisabledModulesAvailableCoroutine() {
            ModulesResult modulesResult = null;
            yield return VelmeLin.GetModules(Rvolution.Api.Common.Requests.ModuleRequestSubSet.DisabledEnabled, result => {
                    modulesResult = result;
                }
            );
            if (modulesResult == null || modulesResult.ErrorCode != ErrorCode.Success) {
                string errorCode = "NULL";
                if (modulesResult != null) {
                    errorCode = modulesResult.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong when retrieving modules : " + errorCode);
                yield break;
            }
            // An empty result shows a notice and opens no popup.
            if (!modulesResult.Modules.Any()) {
                NotificatorComponent.Instance.Show("Module.NoNewModules", NotificationType.Information);
                yield break;
            }
            
            Dictionary<string, object> modules = new Dictionary<string, object>();
            // Keys are module ids and values are display names. Each name is the translated text
            // lowercased, then title-cased, so "MY MOVIES" becomes "My Movies".
            foreach(ModuleButton module in modulesResult.Modules) {
                modules.Add(module.Id.ToString(),CultureInfo.CurrentCulture.TextInfo.ToTitleCase(module.Text.TranslateText().ToLower()));
            }
            OutlinedChoicesPopupComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup", result => popup = result);
            if (popup == null) {
                yield break;
            }
            string selectedKey = null;
            popup.Init("Modules", modules.Values.Select(k => k.ToString()).ToList());
            // The popup returns a display name, and First maps it back to the first module with
            // that name. If two modules share a name, the one listed first is enabled.
            popup.OnConfirm += k => selectedKey = modules.First(v => v.Value.ToString() == k).Key;
            yield return popup.WaitForClose();

            if (selectedKey != null) {
                EnableModuleSelected(new Guid(selectedKey));
            }
        }

        public void EnableModuleSelected(Guid targetId) {
            StartCoroutine(EnableModuleCoroutine(targetId));
        }

        private IEnumerator EnableModuleCoroutine(Guid targetId) {
            SetModuleResult result = null;
            // The flag is false here and true in DisableSelectedModuleCoroutine. On success the
            // list is rebuilt from the server.
            yield return VelmeLin.SetModule(targetId, false, k => result = k);
            if (result == null || result.ErrorCode != ErrorCode.Success) {
                string errorCode = "NULL";
                if (result != null) {
                    errorCode = result.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong while enabling module " + targetId + "(" + errorCode + ")");
                yield break;
            }
            Refresh();
        }

        public void ShowListModulesCanBeInShowcase() {
            StartCoroutine(ShowListModulesCanBeInShowcaseCoroutine());
        }

        private IEnumerator ShowListModulesCanBeInShowcaseCoroutine() {
            ModulesResult modulesResult = null;
            yield return VelmeLin.GetModules(Rvolution.Api.Common.Requests.ModuleRequestSubSet.Enabled, result => {
                modulesResult = result;
                }
            );
            if (modulesResult == null || modulesResult.ErrorCode != ErrorCode.Success) {
                string errorCode = "NULL";
                if (modulesResult != null) {
                    errorCode = modulesResult.ErrorCode.ToString();
                }

                Debug.LogError("Something went wrong when retrieving modules : " + errorCode);
                yield break;
            }
            // Keyed by display name this time, so TryGetValue maps the chosen name straight to a
            // module id.
            Dictionary<string,string> modulesAvailable = new();
            foreach(ModuleButton module in modulesResult.Modules) {
                modulesAvailable.Add(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(module.Text.TranslateText().ToLower()),module.Id.ToString());
            }

            string resultChoice = null;
            OutlinedChoicesPopupComponent outlinedChoicesPopupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup", component => outlinedChoicesPopupComponent = component);
            outlinedChoicesPopupComponent.Init("Modules", modulesAvailable.Keys.ToList(), null);
            // If the popup closes without a confirm, resultChoice stays null.
            outlinedChoicesPopupComponent.OnConfirm += choice => modulesAvailable.TryGetValue(choice, out resultChoice);
            yield return outlinedChoicesPopupComponent.WaitForClose();

            // No module id string equals null, so a cancelled popup passes null to
            // SetAsShowcasedModuleSelected.
            ModuleButton moduleSelected = modulesResult.Modules.FirstOrDefault(k=>k.Id.ToString() == resultChoice);

            MainMenuComponent.Instance.SetAsShowcasedModuleSelected(moduleSelected);
        }

        public void SetSpecificEntranceTriggerNavigation(NavDirection navDirection, Selectable selectable) {
            ScrollModules.ChangeEntranceTriggerNavigation(navDirection, selectable);
        }

        public ModuleButton GetCurrentlySelectedButton() {
            // Null when nothing is selected or the selected element has no model.
            return ScrollModules.SelectedItem?.Model?.Module;
        }

        public bool IsCurrentlyFocused() {
            return ScrollModules.IsCurrentlyFocused();
        }

        public void UnfocusAllModule() {
            ScrollModules.UnfocusAll();
        }

        public bool IsCurrentModuleSelectedNotLegacy() {
            // Comparing with false means that no selection (null) gives false rather than an
            // exception.
            return GetCurrentlySelectedButton()?.IsLegacy == false;
        }

        public void SetActivationStatusForEntranceListTriggers(bool status) {
            ScrollModules.EntranceListTrigger.gameObject.SetActive(status);
        }

        public void SetActivationStatusForModulesScrollRect(bool activate) {
            ScrollModules.gameObject.GetComponent<ScrollRect>().enabled = activate;
        }

        /// <summary>
        /// Each pooled element recomputes its size. Scrolling then returns to the start and the
        /// list redraws.
        /// </summary>
        private void Resize() {
            if (ScrollModules == null || ScrollModules.GetPool() == null) {
                return;
            }

            foreach (AbstractScrollListElementComponent<ModulesElement, ModulesComponent> item in ScrollModules.GetPool()) {
                item.GetComponent<ScrollListElementModules>().RecalculateSize();
            }

            ScrollModules.ScrollRect.horizontalNormalizedPosition = 0f;
            ScrollModules.Refresh();
        }

        /// <summary>
        /// Public so callers can yield on it and wait for the list; Refresh runs it as its own
        /// coroutine.
        /// </summary>
        public IEnumerator RetrieveModules() {
            // Cleared first so that a failed fetch leaves no stale list behind.
            _modules = null;
            ModulesResult modulesResult = null;
            yield return VelmeLin.GetModules(Rvolution.Api.Common.Requests.ModuleRequestSubSet.Showed, result => {
                modulesResult = result;
            }
            );
            // A null, failed or module-less result logs the error code (or "null") and returns
            // before Init. The scroll list keeps its current content and IsLoaded is unchanged.
            if (modulesResult == null || modulesResult.ErrorCode != ErrorCode.Success || modulesResult.Modules == null) {
                string errorCode = "null";
                if (modulesResult != null) {
                    errorCode = modulesResult.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong when retrieving modules : " + errorCode);
                yield break;
            }
            _modules = modulesResult.Modules.ToList();
            Init();
        }

        private void Init() {
            ScrollModules.Init(ModulePrefab, this);

            List<ModulesElement> elements = new List<ModulesElement>();

            foreach (ModuleButton elem in _modules) {
                // Icon paths are mapped from MainMenu to Modules. Replace changes every
                // occurrence, so "MainMenu/Tv" becomes "Modules/Tv".
                string imageFilename = elem.Icon.Replace("MainMenu", "Modules");
                elements.Add(new ModulesElement {
                    Module = elem,
                    Image = RvolutionBusiness.Instance.GetSpriteFromResource(imageFilename)
                });
            }

            // The scroll position is reset before the elements are added, so the list starts at
            // its first entry.
            ScrollModules.ScrollRect.horizontalNormalizedPosition = 0f;
            ScrollModules.Add(elements.ToArray());

            IsLoaded = true;
        }

        /// <summary>
        /// StartCoroutine returns at once; the list changes only when the fetch completes.
        /// </summary>
        public void Refresh() {
            StartCoroutine(RefreshCoroutine());
        }

        private IEnumerator RefreshCoroutine() {
            yield return RetrieveModules();
        }

        public void OnPointerEnter(PointerEventData eventData) {
        }

        public void OnPointerExit(PointerEventData eventData) {
            // While the crossbar is visible, leaving this area keeps the current selection.
            if (Crossbar.CrossBarComponent.Instance.IsVisible) {
                return;
            }
            ScrollModules.UnselectAnyElement();
        }

        private IEnumerator DisableSelectedModuleCoroutine(Guid targetId) {
            SetModuleResult result = null;
            yield return VelmeLin.SetModule(targetId, true, k => result = k);

            if (result == null || result.ErrorCode != ErrorCode.Success) {
                string errorCode = "NULL";
                if (result != null) {
                    errorCode = result.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong while disabling module " + targetId + "(" + errorCode + ")");
                yield break;
            }
            
            Refresh();
        }

        public void ResetModules() {
            StartCoroutine(ResetModulesCoroutine());
        }

        public void DisableSelectedModule(ModuleButton source) {
            // source must be non-null, because its Id is read here before the coroutine starts.
            StartCoroutine(DisableSelectedModuleCoroutine(source.Id));
        }

        private IEnumerator ResetModulesCoroutine() {
            ResetModulesResult result = null;
            yield return VelmeLin.ResetModules(k => result = k);

            // Only a successful reset refreshes the list; a failure is only logged.
            if (result == null || result.ErrorCode != ErrorCode.Success) {
                string errorCode = "NULL";
                if (result != null) {
                    errorCode = result.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong while resetting modules (" + errorCode + ")");
            } else {
                Refresh();
            }
        }

        private void OnDestroy() {
            if (Instance == this) {
                Instance = null;
            }
        }
    }
}

/*
 * Keeps a stack of focused views and keeps the event system's selection in step with the view on
 * top. Focus pushes a view or pops everything above it, and Unfocus removes one view. Both then
 * recompute default navigation and either restore the top view's remembered element or, in mouse
 * mode, clear the selection. Each LateUpdate compares the selected object's instance ID with the
 * last one and tells the top view when it changes. Start subscribes to the input controller's
 * cancel, contextual-menu and any-key events, so InputsController.Instance must exist by then, and
 * OnDestroy unsubscribes.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
    public class NavigationController : MonoBehaviour
    {
        public const float DelayInSecondBeforeHeavyRequest = 0.8f;

        public static NavigationController Instance { get; private set; }

        /// <summary>
        /// Mirrors the top view's name, or "No View" when the stack is empty, and is updated with
        /// the stack.
        /// </summary>
        public string CurrentActiveViewName;

        public ViewComponent CurrentActiveView { get; private set; }

        private bool _canShowMenuBar;

        /// <summary>
        /// Makes the next LateUpdate report a selection change even if the selected object is the
        /// same. It is cleared once used.
        /// </summary>
        public bool MustForceSelectionChanged;
        /// <summary>
        /// Instance ID of the last selected object seen, with 0 meaning nothing was selected.
        /// </summary>
        private int _lastGameObjectSelectedInstanceId;
        private int _waitSomeFrame;
        private EventSystem _eventSystem;

        public bool IsMouseEnabled { get; private set; }

        /// <summary>
        /// Focus stack, with the last entry as the active view.
        /// </summary>
        private List<ViewComponent> _currentViews;

        private void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
            InitControls();
            _currentViews = new List<ViewComponent>();
            _eventSystem = GetComponent<EventSystem>();
            InputsController.OnCancel += OnCancelPerformed;
            InputsController.OnContextualMenu += OnContextualMenuPerformed;
            InputsController.Instance.OnAnyNavigationKeyPressed += OnAnyNavigationKeyPressed;
        }

        private void InitControls()
        {
            // IsMouseEnabled has a private setter and is assigned only here, always true. As a
            // result, each focus change in this class clears the live selection instead of
            // restoring it.
            IsMouseEnabled = true;
            Cursor.visible = IsMouseEnabled;
        }

        private void OnDestroy()
        {
            // The static events outlive the input controller, so they are left even when it is
            // already destroyed.
            InputsController.OnCancel -= OnCancelPerformed;
            InputsController.OnContextualMenu -= OnContextualMenuPerformed;
            if (InputsController.Instance != null)
            {
                InputsController.Instance.OnAnyNavigationKeyPressed -= OnAnyNavigationKeyPressed;
            }
        }

        public void OnContextualMenuPerformed()
        {
            OnContextualMenuPerformedCrossbar();
        }

        private void OnContextualMenuPerformedCrossbar()
        {
            if (CrossBarComponent.Instance == null)
            {
                return;
            }

            // The selected object's context takes priority over the active view's. If neither has
            // a known context, an open bar is closed with a null toggle.
            MenuBarContextHolder menuBarContextHolder = null;
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                menuBarContextHolder = EventSystem.current.currentSelectedGameObject.GetComponent<MenuBarContextHolder>();
            }
            if (menuBarContextHolder == null && CurrentActiveView != null)
            {
                menuBarContextHolder = CurrentActiveView.GetComponent<MenuBarContextHolder>();
            }

            if (menuBarContextHolder != null && menuBarContextHolder.ContextType != Business.CrossBarEnums.MenuBarContextsEnum.Unknown)
            {
                CrossBarComponent.Instance.Toogle(menuBarContextHolder);
            }
            else if (CrossBarComponent.Instance.IsVisible)
            {
                CrossBarComponent.Instance.Toogle(null);
            }
        }

        private void OnCancelPerformed()
        {
            if (IsCurrentViewAbstractMenu())
            {
                MenuManagerComponent.Instance.GoToPreviousMenu();
            }

        }

        public bool IsCurrentViewAbstractMenu()
        {
            if (CurrentActiveView == null)
            {
                return false;
            }

            if (CurrentActiveView.GetComponent<BaseMenuComponent>() != null)
            {
                return true;
            }

            return false;
        }

        public bool CanShowMenuBar()
        {
            return _canShowMenuBar;
        }

        private void OnAnyNavigationKeyPressed()
        {
            // When nothing is selected, a navigation key reselects the active view's current
            // element, so keyboard navigation resumes from there.
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(CurrentActiveView?.CurrentSelectedElement);
            }
        }

        void LateUpdate()
        {
            if (CheckIfSelectionChanged())
            {
                CurrentActiveView.OnCurrentlySelectedChanged();
            }
        }

        private bool CheckIfSelectionChanged()
        {
            if (CurrentActiveView == null)
            {
                return false;
            }

            // Example: selecting an object with ID 42 and then deselecting gives 42, then 0, and
            // both are reported as changes. Staying on 42 reports nothing unless
            // MustForceSelectionChanged is set.
            var idObject = 0;
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                idObject = EventSystem.current.currentSelectedGameObject.GetInstanceID();
            }

            if (!MustForceSelectionChanged && _lastGameObjectSelectedInstanceId == idObject)
            {
                return false;
            }
            if (MustForceSelectionChanged)
            {
                MustForceSelectionChanged = false;
            }
            _lastGameObjectSelectedInstanceId = idObject;
            return true;
        }

        // Push focus
        private void RegisterView(ViewComponent view)
        {
            _currentViews.Add(view);
            UpdateActiveView();
        }

        // Pop focus
        private void UnstackView(ViewComponent view)
        {
            // Once the view is removed, the new top menu is reactivated and announced, except
            // while the menu manager reports that it is unstacking.
            _currentViews.Remove(view);
            UpdateActiveView();
            if (!MenuManagerComponent.Instance.IsCurrentlyUnstacking)
            {
                NotifyPreviousMenuReactivation();
            }
        }

        private void NotifyPreviousMenuReactivation()
        {
            var menuComponent = CurrentActiveView?.GetComponent<BaseMenuComponent>();
            if (menuComponent != null)
            {
                menuComponent.SetActive(true);
                MenuObservable.Instance.OnPreviousMenuFocused?.Invoke(menuComponent);
            }
        }

        public void TryToSetMenuFocus(GameObject selected)
        {
            if (CurrentActiveView != null && CurrentActiveView.GetComponent<BaseMenuComponent>() != null)
            {
                // In mouse mode the object is stored as the view's remembered element, and the
                // live selection is cleared straight after being set.
                EventSystem.current.SetSelectedGameObject(selected);
                if (IsMouseEnabled)
                {
                    CurrentActiveView.SelectedElement = selected;
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        // Current view has now focus.
        public void Focus(ViewComponent view)
        {
            // Saves the outgoing view's live selection so it can be restored when that view is
            // focused again.
            if (CurrentActiveView != null)
            {
                CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
            }

            // Focusing a view that is already stacked pops every view above it, one UnstackView
            // call at a time, so each pop runs the reactivation step. Example: with stack A, B, C,
            // Focus(A) removes C and then B.
            if (_currentViews.Contains(view))
            {
                while (_currentViews.Last() != view)
                {
                    UnstackView(_currentViews.LastOrDefault());
                }
            }
            else
            {
                RegisterView(view);
            }

            if (CurrentActiveView != null && CurrentActiveView.DefaultNavigation)
            {
                NavigationComponent.DefaultComputeNavigation(view.Target);
            }

            // In mouse mode the selection is cleared instead of restored.
            GameObject newFocusGameObject = CurrentActiveView != null ? CurrentActiveView.CurrentSelectedElement : null;
            if (IsMouseEnabled)
            {
                newFocusGameObject = null;
            }
            EventSystem.current.SetSelectedGameObject(newFocusGameObject);
            CurrentActiveView.OnCurrentlySelectedChanged();
        }

        // Stop current view focus
        public void Unfocus(ViewComponent view)
        {
            if (EventSystem.current == null)
            {
                return;
            }

            if (CurrentActiveView != null)
            {
                CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
            }

            if (_currentViews.Contains(view))
            {
                UnstackView(view);
            }

            if (CurrentActiveView != null && CurrentActiveView.DefaultNavigation)
            {
                NavigationComponent.DefaultComputeNavigation(CurrentActiveView.Target);
            }

            // Runs on the view whether or not it was on the stack.
            view.SetPixelPerfectParent();

            GameObject selectedObject = CurrentActiveView != null ? CurrentActiveView.CurrentSelectedElement : null;
            if (IsMouseEnabled)
            {
                selectedObject = null;
            }
            EventSystem.current.SetSelectedGameObject(selectedObject);
        }

        private void UpdateActiveView()
        {
            // An empty stack gives null, and the menu-bar flag then becomes false.
            CurrentActiveView = _currentViews.LastOrDefault();
            CurrentActiveViewName = CurrentActiveView != null ? CurrentActiveView.name : "No View";
            _canShowMenuBar = IsCurrentViewAbstractMenu();
        }

        public void Refresh(bool force = false)
        {
            // Views without default navigation refresh only when forced.
            bool mustForceRefresh = CurrentActiveView.DefaultNavigation || force;
            if (mustForceRefresh)
            {
                CurrentActiveView.RefreshNavigation();
            }
        }

        public bool HasFocus(ViewComponent view)
        {
            return CurrentActiveView == view;
        }

        public void SetCurentlyActive(ViewComponent targetViewComponent, GameObject gameObjectSelected)
        {
            StartCoroutine(SetCurentlyActiveCoroutine(targetViewComponent, gameObjectSelected));
        }

        private IEnumerator SetCurentlyActiveCoroutine(ViewComponent targetViewComponent, GameObject gameObjectSelected)
        {

            if (targetViewComponent == null || gameObjectSelected == null)
            {
                yield break;
            }

            // Only the focused view gets the live selection. Other views just remember the element
            // for when they gain focus.
            if (HasFocus(targetViewComponent))
            {
                EventSystem.current.SetSelectedGameObject(gameObjectSelected);
            }

            targetViewComponent.SelectedElement = gameObjectSelected;
        }

        public GameObject GetCurrentSelected(ViewComponent view)
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                return null;
            }
            if (view.IsInView(EventSystem.current.currentSelectedGameObject))
            {
                return EventSystem.current.currentSelectedGameObject;
            }
            return null;
        }

        public ActorButtonComponent GetCurrentActorComponent()
        {
            if (CurrentActiveView != null)
            {
                // Syncs the remembered element with the live selection first, so the result
                // reflects what is selected now.
                CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
            }

            if (CurrentActiveView == null || CurrentActiveView.SelectedElement == null)
            {
                return null;
            }
            return CurrentActiveView.SelectedElement.GetComponent<ActorButtonComponent>();
        }

        public bool IsCurrentViewForbidsScreenSaver()
        {
            return CurrentActiveView != null && CurrentActiveView.ForbidScreenSaver;
        }

        public bool IsCurrentViewTypeOf(Type type)
        {
            return CurrentActiveView?.GetComponent(type) != null;
        }

        public bool IsInputFieldSelected()
        {
            var gameObject = EventSystem.current?.currentSelectedGameObject;
            if (gameObject == null)
            {
                return false;
            }

            var component = gameObject.GetComponent<Selectable>();
            // Only a UnityEngine.UI InputField counts. Any other selectable returns false.
            if (component != null && component is InputField)
            {
                return true;
            }
            return false;
        }
    }
}

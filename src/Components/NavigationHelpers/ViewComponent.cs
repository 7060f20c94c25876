/*
 * Makes a GameObject a navigable view. Global input events from InputsController reach this view's
 * UnityEvents only while NavigationController reports it as the current view, and focus changes
 * are registered with NavigationController. Awake sets Target and subscribes number keys. Start
 * waits 0.1 seconds, sets the module list visibility, caches Target's selectable children,
 * optionally takes focus and subscribes the other inputs. OnDestroy leaves focus and removes every
 * handler. The view remembers its selected element on focus out; otherwise CurrentSelectedElement
 * falls back to the first interactable child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.AmbiantMode;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NavigationHelpers
{
    public class ViewComponent : MonoBehaviour
    {
        /// <summary>
        /// Copied to the parent Canvas's pixelPerfect each time this view takes focus.
        /// </summary>
        public bool PixelPerfectParent = true;
        public bool FocusOnStart;
        public bool DefaultNavigation;
        public bool UnFocusOnSubmit;
        public bool UnFocusOnCancel;
        public bool DestroyOnCancel;
        public bool DestroyOnFocusOut;
        /// <summary>
        /// Selection remembered across focus changes. FocusOut fills it, as does the
        /// CurrentSelectedElement fallback.
        /// </summary>
        private GameObject _selected;
        public TriggerSelectableComponent ViewTriggerSelectableComponent;
        public GameObject Target;
        public bool IsMenuView { get; set; }

        public UnityEvent OnFocusIn;
        public UnityEvent OnFocusOut;

        public GameObject SelectedElement
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }

        /// <summary>
        /// Cached selectable children of Target. Start, CurrentSelectedElement and IsInView each
        /// rebuild it with their own filter.
        /// </summary>
        private List<Selectable> _selectables;

        public UnityEvent OnUp;
        public UnityEvent OnDown;
        public UnityEvent OnLeft;
        public UnityEvent OnRight;
        public UnityEvent OnSubmit;
        public UnityEvent OnCancel;
        public UnityEvent OnPlay;
        public UnityEvent OnPreviousMedia;
        public UnityEvent OnNextMedia;

        /// <summary>
        /// Evènement déclenché même si la vue n'est pas focus
        /// </summary>
        public UnityEvent OnCurrentlySelectedChangedAction;

        public UnityEvent<int> OnNumKeyPressedAction;
        [Tooltip("Doit-on cacher la liste des modules sur cette vue?")]
        public ScrollListModuleBehaviour ScrollListModuleBehaviour = ScrollListModuleBehaviour.SetInvisible;

        public bool ForbidScreenSaver;
        /// <summary>
        /// Set by FocusOut and cleared by FocusIn, so a view focuses out at most once per focus.
        /// After DestroyOnFocusOut, the FocusOut from OnDestroy therefore returns at once.
        /// </summary>
        private bool _isFocusingOut;

        private void Awake()
        {
            // Without an explicit Target, the view works on its own GameObject.
            Target = Target != null ? Target : gameObject;
            ViewTriggerSelectableComponent = GetComponent<TriggerSelectableComponent>();
            // Number keys are subscribed here rather than in Start, so unlike the other inputs
            // they are handled during Start's 0.1-second delay.
            InputsController.OnNumKeyPressed += OnNumKeyPressed;
        }

        private void OnNumKeyPressed(InputEnum keyPressed)
        {
            // Uses HasFocus rather than the CurrentActiveView check used by the other input
            // handlers.
            if (!NavigationController.Instance.HasFocus(this))
            {
                return;
            }

            if (OnNumKeyPressedAction == null)
            {
                return;
            }

            // Takes the text after the last underscore of the key's enum name as a number and
            // multiplies it by ten, so a name ending in "_3" gives 30. Every key name that reaches
            // here must end in digits after an underscore, or int.Parse throws.
            var numberWanted = int.Parse(keyPressed.ToString().Split('_').Last()) * 10;

            OnNumKeyPressedAction.Invoke(numberWanted);
        }

        private IEnumerator Start()
        {
            // Inputs other than number keys are not handled until this delay ends and the
            // subscriptions below are made.
            yield return new WaitForSeconds(0.1f);

            // On changer le statuts d'affichage du "ScrollListModule" en fonction des paramêtres de la vue.
            if (ScrollListModuleBehaviour != ScrollListModuleBehaviour.Unmodified)
            {
                // Unmodified leaves the module list as it is. Otherwise the list is shown only for
                // SetVisible and hidden for any other value.
                ModulesComponent.Instance?.ChangeActiveStatus(ScrollListModuleBehaviour == ScrollListModuleBehaviour.SetVisible);
            }

            if (RvolutionController.Instance != null)
            {
                // Registered once per view, and only when RvolutionController exists at this point.
                // A view started before it exists never gets the soundtrack listener.
                OnCurrentlySelectedChangedAction.AddListener(RvolutionController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack);
            }

            // Excludes scrollbars, including subclasses because of the is check, and any
            // Selectable on the view's own GameObject.
            _selectables = Target.GetComponentsInChildren<Selectable>()
                .Where(s => !(s is Scrollbar) && s.gameObject != gameObject)
                .ToList();

            if (FocusOnStart)
            {
                FocusIn();
            }

            // A view counts as a menu view when it or one of its children has a BaseMenuComponent.
            IsMenuView = this.GetComponentInChildren<BaseMenuComponent>() != null;

            InputsController.OnSubmit += OnSubmitPerformed;
            InputsController.OnCancel += OnCancelPerformed;
            InputsController.OnUp += OnUpPerformed;
            InputsController.OnDown += OnDownPerformed;
            InputsController.OnLeft += OnLeftPerformed;
            InputsController.OnRight += OnRightPerformed;
            InputsController.OnPlay += OnPlayPerformed;
            InputsController.OnPageDown += OnPageDownPerformed;
            InputsController.OnPageUp += OnPageUpPerformed;
        }

        private void OnUpPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnUp != null)
            {
                OnUp.Invoke();
            }
        }

        private void OnDownPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnDown != null)
            {
                OnDown.Invoke();
            }
        }

        private void OnLeftPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnLeft != null)
            {
                OnLeft.Invoke();
            }
        }

        private void OnRightPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnRight != null)
            {
                OnRight.Invoke();
            }
        }

        private void OnPlayPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnPlay != null)
            {
                OnPlay.Invoke();
            }
        }

        private void OnPageDownPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnNextMedia != null)
            {
                OnNextMedia.Invoke();
            }
        }

        private void OnPageUpPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnPreviousMedia != null)
            {
                OnPreviousMedia.Invoke();
            }
        }

        private void OnCancelPerformed()
        {
            if (!AmICurrentView())
            {
                return;
            }
            if (OnCancel != null)
            {
                OnCancel.Invoke();
            }
            // UnFocusOnCancel takes precedence. With both flags set, the view only focuses out,
            // and it is destroyed only if DestroyOnFocusOut is also set.
            if (UnFocusOnCancel)
            {
                FocusOut();
            }
            else if (DestroyOnCancel)
            {
                Destroy(gameObject);
            }
        }

        private void OnSubmitPerformed(ViewComponent viewComponentSource)
        {
            // Submit events carry their source view, so this filter replaces the current-view
            // check used by the other handlers.
            if (viewComponentSource != this)
            {
                return;
            }

            if (UnFocusOnSubmit)
            {
                FocusOut();
            }

            // If the selected object is itself a view that has a TriggerSelectableComponent and a
            // selectable child, focus moves into that nested view. This runs after the optional
            // FocusOut and before OnSubmit is invoked.
            var viewComponent = EventSystem.current.currentSelectedGameObject?.GetComponent<ViewComponent>();
            if (viewComponent != null)
            {
                if (viewComponent.IsInteractable())
                {
                    if (viewComponent.CurrentSelectedElement != null)
                    {
                        viewComponent.FocusIn();
                    }
                }
            }

            if (OnSubmit != null)
            {
                OnSubmit.Invoke();
            }
        }

        public void DestroyIfHasFocus()
        {
            if (NavigationController.Instance.HasFocus(this))
            {
                Destroy(gameObject);
            }
        }

        private bool AmICurrentView()
        {
            if (NavigationController.Instance.CurrentActiveView == this)
            {
                return true;
            }
            return false;
        }

        public void FocusIn()
        {
            // Clearing the flag lets FocusOut run again the next time the view loses focus.
            _isFocusingOut = false;
            if (OnFocusIn != null)
            {
                OnFocusIn.Invoke();
            }
            // When no NavigationController exists the Focus call is skipped, although OnFocusIn
            // has already been raised.
            if (NavigationController.Instance != null)
            {
                NavigationController.Instance.Focus(this);
            }

            SetPixelPerfectParent();
        }

        public void SetPixelPerfectParent()
        {
            Canvas gui = gameObject.GetComponentInParent<Canvas>();
            if (gui != null)
            {
                gui.pixelPerfect = PixelPerfectParent;
            }
        }

        public void FocusOut()
        {
            // Returns when a focus out is already under way, which stops the FocusOut from
            // OnDestroy repeating work after DestroyOnFocusOut. It also returns when no
            // EventSystem exists.
            if (_isFocusingOut || EventSystem.current == null)
            {
                return;
            }
            _isFocusingOut = true;


            // The selection is saved before OnFocusOut and Unfocus run, so CurrentSelectedElement
            // can restore it on the next focus.
            SelectedElement = NavigationController.Instance?.GetCurrentSelected(this);
            if (OnFocusOut != null)
            {
                OnFocusOut.Invoke();
            }
            NavigationController.Instance?.Unfocus(this);

            if (DestroyOnFocusOut)
            {
                Destroy(gameObject);
            }
        }

        public void RefreshNavigation()
        {
            NavigationComponent.DefaultComputeNavigation(Target);
        }

        public UnityEngine.UI.Selectable FirstElement
        {
            get
            {
                if (_selectables == null)
                {
                    return null;
                }

                // Compares the exact type, so only plain Scrollbar instances are excluded here.
                // The element must also be interactable.
                return _selectables.FirstOrDefault(s => !typeof(Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject
                            && s.IsInteractable());
            }
        }

        public GameObject CurrentSelectedElement
        {
            get
            {
                if (SelectedElement != null)
                {
                    return SelectedElement;
                }
                // dans le cas de l'initialisation
                _selectables = Target.GetComponentsInChildren<Selectable>().ToList();
                _selectables = _selectables.Where(s => !typeof(Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject
                                                        && s.IsInteractable())
                                            .ToList();
                SelectedElement = FirstElement?.gameObject;
                return SelectedElement;
            }
        }

        public bool IsInView(GameObject item)
        {
            // Passing true includes inactive children. The rebuilt cache replaces the one the
            // other members read, and an item without a Selectable is not found.
            _selectables = Target.GetComponentsInChildren<Selectable>(true).Where(s => !typeof(Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject).ToList();
            return _selectables.Contains(item.GetComponent<Selectable>());
        }

        public bool IsInteractable()
        {
            // Only checks whether Awake found a TriggerSelectableComponent.
            return ViewTriggerSelectableComponent != null;
        }

        /// <summary>
        /// Function used by unity events to free modal.
        /// </summary>
        public void FocusOut(string _)
        {
            // The string argument is ignored; this overload lets a string-typed UnityEvent call
            // FocusOut.
            FocusOut();
        }

        /// <summary>
        /// Mise à jour du composant visuel ScrollListModule pour synchroniser l'état de la vue.
        /// </summary>
        public void OnCurrentlySelectedChanged()
        {
            // On change la vue pour cette instance.
            if (ModulesComponent.Instance != null && ModulesComponent.Instance.ScrollModules.View != this)
            {
                // The view and its visibility are updated only when the module list points to a
                // different view, so repeated selection changes within one view do not reapply
                // visibility.
                ModulesComponent.Instance.ScrollModules.View = this;

                // On changer le statuts d'affichage du "ScrollListModule" en fonction des paramêtres de la vue.
                if (ScrollListModuleBehaviour != ScrollListModuleBehaviour.Unmodified)
                {
                    ModulesComponent.Instance?.ChangeActiveStatus(ScrollListModuleBehaviour == ScrollListModuleBehaviour.SetVisible);
                }
            }

            // Invoke des events associés aux changements de sélection, même s'il n'y a pas de scrollist (sans focus sur un groupe).
            OnCurrentlySelectedChangedAction?.Invoke();
        }

        private void OnDestroy()
        {
            // Focus is released before the handlers are removed, so NavigationController unfocuses
            // this view. The removals have no effect for a view destroyed before Start subscribed
            // them.
            FocusOut();
            InputsController.OnSubmit -= OnSubmitPerformed;
            InputsController.OnCancel -= OnCancelPerformed;
            InputsController.OnUp -= OnUpPerformed;
            InputsController.OnDown -= OnDownPerformed;
            InputsController.OnLeft -= OnLeftPerformed;
            InputsController.OnRight -= OnRightPerformed;
            InputsController.OnPlay -= OnPlayPerformed;
            InputsController.OnPageDown -= OnPageDownPerformed;
            InputsController.OnPageUp -= OnPageUpPerformed;
            InputsController.OnNumKeyPressed -= OnNumKeyPressed;
        }
    }
}

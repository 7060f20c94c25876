/*
 * Reads keyboard, mouse and virtual-button input once per frame and turns it into navigation
 * events, mostly static, that other controllers subscribe to. Update runs the mouse checks first,
 * then the arrow keys, then other key presses, so HasMouseMovedThisFrame is reset and set within
 * the same frame. Arrow keys fire on the frame they are pressed and repeat while held, once both
 * the long-press delay and the cooldown allow it. Every navigation path also raises the instance
 * event OnAnyNavigationKeyPressed, which subscribers reach through the Instance set in Awake.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Controllers
{
    public class InputsController : MonoBehaviour
    {
        /// <summary>
        /// Seconds between repeated arrow moves. Awake also sets the input module's rate to its
        /// inverse: 1.0 gives 1 action per second, and 0.25 gives 4.
        /// </summary>
        [SerializeField]
        private float _cooldown = 1.0f;

        [SerializeField]
        private float _timeBeforeLongPressAction = 0.5f;

        /// <summary>
        /// Time of the last fresh arrow press. MinValue makes the long-press delay count as already
        /// elapsed before any press.
        /// </summary>
        private DateTime _lastNavigationKeyDown = DateTime.MinValue;
        private DateTime _lastInputCheck = DateTime.MinValue;

        public static InputsController Instance { get; private set; }
        public static event Action OnUp;
        public static event Action OnDown;
        public static event Action OnLeft;
        public static event Action OnRight;
        public static event Action<ViewComponent> OnSubmit;
        public event Action OnAnyNavigationKeyPressed;
        public static event Action OnCancel;
        public static event Action OnContextualMenu;
        public static event Action OnPlay;
        public event Action OnMouseMove;
        public static event Action OnPageUp;
        public static event Action OnPageDown;
        public static event Action OnRenderTextureCall;
        public static event Action<BaseEventData> OnScroll;
        public static event Action<InputEnum> OnNumKeyPressed;

        public bool HasMouseMovedThisFrame { get; private set; }

        private Vector3 _lastMousePosition;

        private void Awake()
        {
            Instance = this;
            GetComponent<StandaloneInputModule>().inputActionsPerSecond = 1f / _cooldown;
        }

        void Update()
        {
            HasMouseMovedThisFrame = false;
            CheckMouseInputs();
            CheckArrowKeys();
            CheckAnyKeyDown();
        }

        /// <summary>
        /// A fresh arrow press is handled at once; a held arrow is throttled by the cooldown, so with
        /// the default of 1.0 it moves at most once per second.
        /// </summary>
        private void CheckArrowKeys()
        {
            // A fresh press is handled on the frame it happens, whatever the delay
            if (CheckNavigationMovementKeysShortPress())
            {
                _lastInputCheck = DateTime.Now;
                return;
            }

            // Check only when a specified delay has passed
            if ((DateTime.Now - _lastInputCheck).TotalSeconds < _cooldown)
            {
                return;
            }

            // Check only if any key is pressed
            if (!Input.anyKey)
            {
                return;
            }

            // Store last check time
            _lastInputCheck = DateTime.Now;

            // Arrows keys
            CheckNavigationMovementKeys();
        }

        /// <summary>
        /// Stops at the first key that is handled, so F12 wins over the numeric keys, which win
        /// over submit, cancel and the rest.
        /// </summary>
        private void CheckAnyKeyDown()
        {
            // Check only if a key was down this frame
            if (!Input.anyKeyDown)
            {
                return;
            }

            if (CheckVariousKeys())
            {
                return;
            }

            if (CheckNumKeys())
            {
                return;
            }

            if (CheckNavigationKeys())
            {
                return;
            }
        }

        private void CheckMouseInputs()
        {
            CheckScrollMouse();
            CheckMousePosition();
        }

        private void CheckMousePosition()
        {
            // A move counts only if the pointer travelled more than one pixel since the last
            // frame. The position is stored every frame, so drift under one pixel per frame is
            // never reported.
            if ((_lastMousePosition - Input.mousePosition).magnitude > 1)
            {
                HasMouseMovedThisFrame = true;
                OnMouseMove?.Invoke();
            }
            _lastMousePosition = Input.mousePosition;
        }

        private void CheckScrollMouse()
        {
            float scrollMove = Input.GetAxis("Mouse ScrollWheel");
            if (scrollMove == 0)
            {
                return;
            }

            // Forge event for listeners
            PointerEventData pointerData = new PointerEventData(EventSystem.current)
            {
                scrollDelta = new Vector2(0, scrollMove)
            };
            HasMouseMovedThisFrame = true;
            OnScroll?.Invoke(pointerData);
        }

        private bool CheckVariousKeys()
        {
            if (Input.GetKeyDown(KeyCode.F12))
            {
                OnRenderTextureCall?.Invoke();
                return true;
            }

            return false;
        }

        private bool CheckNumKeys()
        {
            // Looks for virtual buttons key_0 to key_9. The same name is parsed into InputEnum, so
            // each of the ten names must be defined both as a button and as an enum member, or the
            // lookup or Enum.Parse throws.
            for (int index = 0; index < 10; index++)
            {
                if (Input.GetButtonDown(string.Format("key_{0}", index)))
                {
                    OnNumKeyPressed?.Invoke((InputEnum)Enum.Parse(typeof(InputEnum), string.Format("key_{0}", index)));
                    OnAnyNavigationKeyPressed?.Invoke();
                    return true;
                }
            }
            return false;
        }

        private bool CheckNavigationMovementKeys()
        {
            if (CheckNavigationMovementKeysShortPress())
            {
                return true;
            }

            return CheckNavigationMovementKeysLongPress();
        }

        /// <summary>
        /// Only one arrow is handled per frame, checked in the order up, down, left, right. Each
        /// press records the time that starts the long-press delay.
        /// </summary>
        private bool CheckNavigationMovementKeysShortPress()
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                _lastNavigationKeyDown = DateTime.Now;
                return TriggerNavigationEvent(OnUp);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                _lastNavigationKeyDown = DateTime.Now;
                return TriggerNavigationEvent(OnDown);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _lastNavigationKeyDown = DateTime.Now;
                return TriggerNavigationEvent(OnLeft);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                _lastNavigationKeyDown = DateTime.Now;
                return TriggerNavigationEvent(OnRight);
            }
            return false;
        }

        private bool CheckNavigationMovementKeysLongPress()
        {
            // GetKey is true for every frame the key is held, which is what lets a held arrow keep
            // firing once the delay has passed.
            if ((DateTime.Now - _lastNavigationKeyDown).TotalSeconds < _timeBeforeLongPressAction)
            {
                return false;
            }

            if (Input.GetKey(KeyCode.UpArrow))
            {
                return TriggerNavigationEvent(OnUp);
            }

            if (Input.GetKey(KeyCode.DownArrow))
            {
                return TriggerNavigationEvent(OnDown);
            }

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                return TriggerNavigationEvent(OnLeft);
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                return TriggerNavigationEvent(OnRight);
            }
            return false;
        }

        private bool CheckNavigationKeys()
        {
            if (Input.GetButtonDown("Submit"))
            {
                // Listeners get the navigation controller's active view. Passing null afterwards
                // makes TriggerNavigationEvent raise only the any-key event.
                OnSubmit?.Invoke(NavigationController.Instance.CurrentActiveView);
                return TriggerNavigationEvent(null);
            }

            if (Input.GetButtonDown("Cancel"))
            {
                return TriggerNavigationEvent(OnCancel);
            }

            if (Input.GetButtonDown("Options") || Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Tab))
            {
                return TriggerNavigationEvent(OnContextualMenu);
            }

            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.PageDown))
            {
                return TriggerNavigationEvent(OnPageDown);
            }

            if (Input.GetKeyDown(KeyCode.B) || Input.GetKeyDown(KeyCode.PageUp))
            {
                return TriggerNavigationEvent(OnPageUp);
            }

            // A space typed into a selected input field does not raise OnPlay.
            if (Input.GetKeyDown(KeyCode.Space)
                && !NavigationController.Instance.IsInputFieldSelected())
            {
                return TriggerNavigationEvent(OnPlay);
            }
            return false;
        }

        public void SimulateBackAction()
        {
            TriggerNavigationEvent(OnCancel);
        }

        /// <summary>
        /// Returns true every time, so callers can return its result directly to mark the key as
        /// handled. A null action still raises the any-key event.
        /// </summary>
        private bool TriggerNavigationEvent(Action action)
        {
            action?.Invoke();
            OnAnyNavigationKeyPressed?.Invoke();
            return true;
        }
    }
}

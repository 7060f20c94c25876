/*
 * Turns a touch on a UI element into a short press, a long press or nothing. A begin records the
 * start point and time and assumes a short press. Stationary callbacks promote it to LongPressed
 * after LongPresTimeTrigger seconds, unless the finger has drifted too far. The end callback fires
 * the action that matches TouchState, then Reset clears the state; cancel and finger-out only
 * reset. Distance limits are scaled by ScreenDensityCanvasScaler.CanvasZoomFactor.
 */
using System;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class TouchReceiverButton : TouchReceiver
    {
        public TouchButtonState TouchState;
        public Action OnShortPressAction;
        public Action OnLongPressAction;
        public Action OnDirectLongPress;
        /// <summary>
        /// Seconds of stationary hold after which a press counts as long.
        /// </summary>
        public float LongPresTimeTrigger = 0.5f;

        private float _timePressed;
        private float _deltaStationnary;

        private bool _touchStartedOnMe;
        private bool _directLongPressInvoked;
        private Vector2 _initialPosition;
        /// <summary>
        /// Release drift limit before scaling; with a zoom factor of 2, a finger released 41 units
        /// from its start fires nothing.
        /// </summary>
        private const float Threshold = 20f;

        private float _totalDisplacement;
        private const float DisplacementThreshold = 50f;

        /// <summary>
        /// With a zoom factor of 1 the limit is 50. Once reached, the value stays true until the
        /// next begin or Reset, because the distance stops being updated.
        /// </summary>
        private bool _displacementExceeded
        {
            get
            {
                if (_totalDisplacement >= DisplacementThreshold * ScreenDensityCanvasScaler.CanvasZoomFactor)
                {
                    return true;
                }

                return false;
            }
        }

        private void Start()
        {
            Init();
            TouchState = TouchButtonState.Neutral;
            OnTouchBegin = touch =>
            {
                _touchStartedOnMe = true;
                _initialPosition = touch.position;
                TouchState = TouchButtonState.ShortPressed;
                _timePressed = Time.time;
            
                _totalDisplacement = 0f;
            };

            OnTouchStationary = touch =>
            {
                // -1 is the value Reset leaves; a stationary frame seen in that state starts
                // timing from now.
                if (Math.Abs(_timePressed - -1f) < 0.1f)
                    _timePressed = Time.time;
                _deltaStationnary = Time.time - _timePressed;

                if (!_displacementExceeded)
                {
                    _totalDisplacement = Vector2.Distance(touch.position, _initialPosition);

                    if (_deltaStationnary > LongPresTimeTrigger)
                    {
                        TouchState = TouchButtonState.LongPressed;

                        // The flag limits OnDirectLongPress to one call per press, made while the
                        // finger is still down; only Reset clears it.
                        if (OnDirectLongPress != null && _directLongPressInvoked == false)
                        {
                            OnDirectLongPress();
                            _directLongPressInvoked = true;
                        }
                    }
                    else
                    {
                        if (_touchStartedOnMe)
                            TouchState = TouchButtonState.ShortPressed;
                        else
                            TouchState = TouchButtonState.Neutral;

                    }
                }
                else
                {
                    TouchState = TouchButtonState.Neutral;
                }
            };

            OnTouchEnd = touch =>
            {
                // Drift at release overrides the earlier state: with a zoom factor of 1, a release
                // 25 units from the start exceeds 20, so even a long press fires nothing.
                if ((touch.position - _initialPosition).magnitude >
                    Threshold * ScreenDensityCanvasScaler.CanvasZoomFactor)
                {
                    TouchState = TouchButtonState.Neutral;
                }

                switch (TouchState)
                {
                    case TouchButtonState.ShortPressed:
                        if (OnShortPressAction != null)
                        {
                            OnShortPressAction();
                        }

                        break;
                    case TouchButtonState.LongPressed:
                        if (OnLongPressAction != null)
                        {
                            OnLongPressAction();
                        }

                        break;
                    case TouchButtonState.Neutral:
                        break;
                }

                Reset();
            };

            onTouchCancelled = (touch) =>
                {
                    Reset();
                };

            OnFingerOut = (touch) =>
                {
                    Reset();
                };
        }

        private void Reset()
        {
            _deltaStationnary = 0f;
            _timePressed = -1f;
            TouchState = TouchButtonState.Neutral;
            _directLongPressInvoked = false;
            _touchStartedOnMe = false;
            _initialPosition = Vector2.zero;
            _totalDisplacement = 0f;
        }

        private void Update()
        {
        }
    }
}

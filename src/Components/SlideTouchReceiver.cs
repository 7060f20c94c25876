/*
 * Recognizes a one-finger slide on a UI element and locks it to either the horizontal or the
 * vertical axis. Start assigns the base class touch callbacks. A begin records the finger and
 * start point and moves to Pending. A move past Radius picks an axis from the larger component of
 * the travel, and later moves report the signed offset along that axis. An end or finger-out calls
 * OnDragEnd only if an axis was chosen, then Reset returns to Idle, so only the first finger is
 * followed until then.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class SlideTouchReceiver : TouchReceiver
    {
        /// <summary>
        /// Minimum travel, in touch position units, before Pending becomes a drag; with 5, a move
        /// of (3,4) has magnitude 5 and triggers.
        /// </summary>
        public float Radius = 5;
        public Action<float> OnVerticalMove;
        public Action<float> OnHorizontalMove;
        public Action<Touch, Vector2, SlideTouchRecognizerState> OnDragEnd;
        public Action OnBeginDrag;


        public SlideTouchRecognizerState CurrState;
        private Vector2 _initialPos;
        /// <summary>
        /// -1 means no finger is owned; only Reset sets it back, so other fingers are ignored until
        /// then.
        /// </summary>
        private int _currentFingerId = -1;

        private Vector2 _currentMoveVector;
        private Vector2 _customDelta;
        /// <summary>
        /// Flipped on each begin; Reset sets it to true so the next begin clears the saved delta.
        /// </summary>
        private bool _resetDelta;

        private void Start()
        {
            Init();
            Reset();

            OnTouchBegin = touch =>
            {
                if (_currentFingerId == -1)
                {
                    _currentFingerId = touch.fingerId;
                    // The start point is only taken from Idle; in any other state the earlier
                    // start point is kept.
                    if (CurrState == SlideTouchRecognizerState.Idle)
                        _initialPos = new Vector2(touch.position.x, touch.position.y);

                    CurrState = SlideTouchRecognizerState.Pending;

                    if (_resetDelta)
                    {
                        _customDelta = Vector2.zero;
                        _resetDelta = false;
                    }
                    else
                        _resetDelta = true;
                }
            };

            OnTouchMove = touch =>
            {
                if (touch.fingerId == _currentFingerId)
                {
                    _currentMoveVector = _initialPos - touch.position;
                    // Only frames with horizontal motion replace the delta, so OnDragEnd receives
                    // the last delta whose x was nonzero.
                    if (touch.deltaPosition.x != 0f)
                    {
                        _customDelta = touch.deltaPosition;
                    }

                    if (CurrState == SlideTouchRecognizerState.Pending)
                    {
                        if (IsOutOfRadiusTrigger(touch.position))
                        {
                            var dir = GestureDirection(_currentMoveVector);
                            if (OnBeginDrag != null) OnBeginDrag();

                            // The axis is fixed once, on the first move outside Radius, and stays
                            // fixed until Reset.
                            if (dir != SlideTouchRecognizerState.Ended)
                                CurrState = dir;
                        }
                    }

                    if (CurrState == SlideTouchRecognizerState.Horizontal)
                    {
                        if (OnHorizontalMove != null)
                            OnHorizontalMove(touch.position.x - _initialPos.x);
                    }

                    if (CurrState == SlideTouchRecognizerState.Vertical)
                    {
                        if (OnVerticalMove != null)
                            OnVerticalMove(touch.position.y - _initialPos.y);
                    }
                }
            };

            OnTouchEnd = touch =>
            {
                if (touch.fingerId == _currentFingerId)
                {
                    if (CurrState == SlideTouchRecognizerState.Horizontal || CurrState == SlideTouchRecognizerState.Vertical)
                    {
                        if (OnDragEnd != null) OnDragEnd(touch, _customDelta, CurrState);
                    }

                    Reset();
                }
            };

            // Runs for any finger, not only the tracked one.
            OnFingerOut = touch =>
            {
                if (OnDragEnd != null && (CurrState == SlideTouchRecognizerState.Horizontal || CurrState == SlideTouchRecognizerState.Vertical))
                    OnDragEnd(touch, _customDelta, CurrState);

                Reset();
            };

            // This reports OnDragEnd whatever the state, and leaves the state and the owned finger
            // unchanged.
            onTouchCancelled = (touch) =>
                {
                    if (OnDragEnd != null) OnDragEnd(touch, _customDelta, CurrState);
                };

            Reset();
        }

        private void Reset()
        {
            _initialPos = Vector2.zero;
            CurrState = SlideTouchRecognizerState.Idle;
            _currentFingerId = -1;
            _resetDelta = true;
        }

        private bool IsOutOfRadiusTrigger(Vector2 currPos)
        {
            var v = currPos - _initialPos;
            return v.magnitude >= Radius;
        }

        /// <summary>
        /// The argument is the start-minus-current vector and only magnitudes are compared, so
        /// (-30,10) gives Horizontal, and equal magnitudes also give Horizontal.
        /// </summary>
        private SlideTouchRecognizerState GestureDirection(Vector2 currPos)
        {
            if (Math.Abs(currPos.x) < Math.Abs(currPos.y))
                return SlideTouchRecognizerState.Vertical;
            return SlideTouchRecognizerState.Horizontal;
        }
    }
}

/*
 * Turns single touches into up, down, left or right swipe callbacks. Update follows the first
 * finger down, keeping its start position, start time and its offset so far, and resets all of it
 * when any touch ends or is cancelled. The handlers set in Start check for a fast swipe while the
 * finger moves and for a long enough stroke when it lifts. _gestureAlreadyReceived ensures at most
 * one gesture fires per touch.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class GestureRecognizer : TouchReceiver
    {
        /// <summary>
        /// Minimum stroke length, in screen pixels, for a gesture detected when the touch ends.
        /// </summary>
        public float GestureMoveThreshold = 20;
        /// <summary>
        /// Seconds within which a stroke must happen to count as a gesture.
        /// </summary>
        public float GestureTimeThreshold = 2;
        /// <summary>
        /// Minimum speed, in pixels per second, for a gesture detected while the finger moves.
        /// </summary>
        public float GestureSpeedThreshold = 100;

        public System.Action OnUpGesture;
        public System.Action OnDownGesture;
        public System.Action OnLeftGesture;
        public System.Action OnRightGesture;

        /// <summary>
        /// -1 means no finger is tracked; Update sets it to the first touch it sees after a reset.
        /// </summary>
        private int _currentTouchFingerId = -1;
        private float _initialTouchTime;
        private Vector2 _initialTouchPosition;

        /// <summary>
        /// Offset of the tracked finger from where it went down, public so other code can read the
        /// live drag.
        /// </summary>
        public Vector2 FingerMoveVector;
        public float XVelocity;
        public float YVelocity;

        void Start()
        {
            // Init comes from TouchReceiver and runs before the callbacks below are assigned.
            Init();
            OnTouchMove = (touch =>
            {
                if (!_gestureAlreadyReceived)
                {
                    _gestureAlreadyReceived = CheckGestureMove();
                }
            });
            OnTouchEnd = (touch =>
            {
                if (!_gestureAlreadyReceived)
                {
                    CheckGestureOnEnd();
                }
            });
            // A cancelled touch is judged the same way as an ended one.
            onTouchCancelled = (touch =>
            {
                if (!_gestureAlreadyReceived)
                {
                    CheckGestureOnEnd();
                }
            });
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                foreach (var touch in Input.touches)
                {
                    // Only the first touch after a reset is tracked, and other fingers do not
                    // change the offset.
                    if (_currentTouchFingerId == -1)
                    {
                        _initialTouchPosition = touch.position;
                        _currentTouchFingerId = touch.fingerId;
                        _initialTouchTime = Time.time;
                    }

                    if (_currentTouchFingerId == touch.fingerId)
                    {
                        FingerMoveVector = touch.position - _initialTouchPosition;
                    }

                    
                    // This runs for every touch, so another finger ending also clears the tracked
                    // one.
                    switch (touch.phase)
                    {
                        //We check the end/cancel of the touch for event relaunch
                        case TouchPhase.Ended:
                            ResetTouch();
                            break;
                        case TouchPhase.Canceled:
                            ResetTouch();
                            break;
                    }
                }
            }
        }

        private bool _gestureAlreadyReceived;
        private void ResetTouch()
        {
            _currentTouchFingerId = -1;
            _initialTouchTime = -1;
            _gestureAlreadyReceived = false;
            FingerMoveVector = new Vector2();
        }

        /// <summary>
        /// Ignores motion in the first 0.2 s and any after GestureTimeThreshold. The larger axis
        /// decides between vertical and horizontal, with ties going horizontal. Speed is that
        /// axis's offset divided by the elapsed time: 60 px up after 0.3 s gives 200 px/s, above
        /// the default 100, so OnUpGesture fires. Returns true only when a callback actually ran,
        /// so the check repeats on each move until one does.
        /// </summary>
        private bool CheckGestureMove()
        {
            float timeSinceInit = Time.time - _initialTouchTime;
            if (timeSinceInit < 0.2f || timeSinceInit > GestureTimeThreshold)
            {
                return false;
            }
            if (Mathf.Abs(FingerMoveVector.x) < Mathf.Abs(FingerMoveVector.y))
            {
                YVelocity = FingerMoveVector.y / timeSinceInit;
                if (YVelocity > GestureSpeedThreshold && OnUpGesture != null)
                {
                    OnUpGesture();
                    return true;
                }
                if (YVelocity < -GestureSpeedThreshold && OnDownGesture != null)
                {
                    OnDownGesture();
                    return true;
                }
                return false;
            }
            XVelocity = FingerMoveVector.x / timeSinceInit;
            if (XVelocity < -GestureSpeedThreshold && OnLeftGesture != null)
            {
                OnLeftGesture();
                return true;
            }
            if (XVelocity > GestureSpeedThreshold && OnRightGesture != null)
            {
                OnRightGesture();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the total stroke when the finger lifts. An offset on the dominant axis beyond
        /// GestureMoveThreshold, within GestureTimeThreshold seconds, picks the direction: with
        /// default values, a 30 px rightward stroke over 0.5 s fires OnRightGesture. Returns true
        /// when a direction matched, even if nobody subscribed to it.
        /// </summary>
        private bool CheckGestureOnEnd()
        {
            var result = false;
            if (Mathf.Abs(FingerMoveVector.x) < Mathf.Abs(FingerMoveVector.y))
            {
                if (FingerMoveVector.y > GestureMoveThreshold && (Time.time - _initialTouchTime) < GestureTimeThreshold)
                {
                    if (OnUpGesture != null)
                    {
                        OnUpGesture();
                        return true;
                    }

                    result = true;
                }
                if (FingerMoveVector.y < -GestureMoveThreshold && (Time.time - _initialTouchTime) < GestureTimeThreshold)
                {
                    if (OnDownGesture != null)
                    {
                        OnDownGesture();
                        return true;
                    }

                    result = true;
                }
                return result;
            }

            if (FingerMoveVector.x < -GestureMoveThreshold && (Time.time - _initialTouchTime) < GestureTimeThreshold)
            {
                if (OnLeftGesture != null)
                {
                    OnLeftGesture();
                    return true;
                }

                result = true;
            }
            if (FingerMoveVector.x > GestureMoveThreshold && (Time.time - _initialTouchTime) < GestureTimeThreshold)
            {
                if (OnRightGesture != null)
                {
                    OnRightGesture();
                    return true;
                }

                result = true;
            }

            return result;
        }
    }

}

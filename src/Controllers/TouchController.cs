using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// The touch controller class allow
    /// to raycast a touch with a "touch receiver" component.
    /// </summary>
    public class TouchController : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The main camera
        /// </summary>
        public Camera MainCam;

        /// <summary>
        /// The raycast from each touch
        /// </summary>
        private Ray _raycast;

        /// <summary>
        /// The hit point
        /// </summary>
        private RaycastHit2D[] _hitPoints;

        /// <summary>
        /// The current receivers
        /// </summary>
        private TouchReceiver[] _receivers;

        /// <summary>
        /// Check if the raycast has to be stopped
        /// </summary>
        private bool _stopRaycast;

        /// <summary>
        /// Collect all touchs
        /// </summary>
        private Dictionary<TouchReceiver, Touch> _previousTouchs;

        /// <summary>
        /// Collect all touchs
        /// </summary>
        private Dictionary<TouchReceiver, Touch> _currentTouchs;

        /// <summary>
        /// The results of the event system raycast
        /// </summary>
        private List<RaycastResult> _overlayResults;

        /// <summary>
        /// Check if the receivers loop has to be stopped
        /// </summary>
        private bool _shouldBreak;

        /// <summary>
        /// Current finger id
        /// </summary>
        private int _currentTouchFingerId = -1;

        /// <summary>
        /// The instance
        /// </summary>
        private static TouchController _instance;

        #endregion
        #region Properties

        public static TouchController Instance {
            get { return _instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unity method when the component is initialized
        /// </summary>
        private void Start()
        {
            // Instance is set in Start, so it is null for callers that run before this component
            // starts.
            _instance = this;
            // Creating this here gives the first touched frame a previous set to compare against.
            _currentTouchs = new Dictionary<TouchReceiver, Touch>();

            if (MainCam == null)
            {
                MainCam = RootController.Instance.MainCamera;
            }
        }

        /// <summary>
        /// Unity method to update touch controller
        /// </summary>
        private void Update()
        {
            // Frames without touches are skipped entirely. OnFingerOut for the last touched
            // receivers only fires on the next frame that has a touch.
            if (Input.touchCount <= 0)
            {
                return;
            }

            //Save previous Touch and re-init it
            _previousTouchs = _currentTouchs;
            // The previous set is kept to find receivers the finger has left.
            _currentTouchs = new Dictionary<TouchReceiver, Touch>();

            foreach (var touch in Input.touches)
            {
                // The first finger seen is tracked. Other fingers are ignored until it ends or is
                // cancelled.
                if (_currentTouchFingerId == -1)
                {
                    _currentTouchFingerId = touch.fingerId;
                }

                if (_currentTouchFingerId != touch.fingerId)
                {
                    continue;
                }
                // create a raycast for the current touch
                _stopRaycast = false;

                var evtPointer = new PointerEventData(EventSystem.current)
                {
                    position = touch.position
                };

                _overlayResults = new List<RaycastResult>();
                // The event system returns hits sorted nearest first, so front elements are
                // handled before those behind.
                EventSystem.current.RaycastAll(evtPointer, _overlayResults);

                _receivers = null;
                _shouldBreak = false;
                foreach (var result in _overlayResults)
                {
                    // Only objects tagged "Collider" count. Their parent carries the TouchReceiver
                    // components.
                    if (result.gameObject.tag != "Collider")
                    {
                        continue;
                    }

                    // Once a receiver with StopRaycast has been handled, receivers behind it get
                    // nothing this frame.
                    if (_shouldBreak)
                    {
                        break;
                    }

                    if (result.gameObject != null)
                    {
                        _receivers = result.gameObject.transform.parent.GetComponents<TouchReceiver>();

                        if (_receivers != null && _receivers.Length >= 1)
                        {
                            foreach (var receiver in _receivers)
                            {
                                if (_shouldBreak)
                                {
                                    break;
                                }

                                // A receiver reached through a second collider is not called
                                // twice. This also keeps Add in CheckReceiver from throwing on a
                                // duplicate key.
                                if (receiver == null || _currentTouchs.ContainsKey(receiver))
                                {
                                    continue;
                                }

                                CheckReceiver(receiver, touch);

                                if (receiver.StopRaycast)
                                {
                                    _shouldBreak = true;
                                }
                            }
                        }
                    }
                }

                // Ending or cancelling the tracked finger frees tracking, so the next touch of any
                // finger is taken.
                switch (touch.phase)
                {
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        ResetTouch();
                        break;
                    default:
                        break;
                }
            }

            // Receivers touched last frame but not this one get OnFingerOut with last frame's
            // touch data.
            foreach (var previousTouch in _previousTouchs)
            {
                if (!_currentTouchs.ContainsKey(previousTouch.Key) && previousTouch.Key.OnFingerOut != null)
                {
                    previousTouch.Key.OnFingerOut(previousTouch.Value);
                }
            }
        }

        private void CheckReceiver(TouchReceiver receive, Touch touch)
        {
            // A receiver without focus is not recorded, so one that loses focus while touched gets
            // OnFingerOut next frame.
            if (receive == null || !receive.HasFocus())
            {
                return;
            }
            _currentTouchs.Add(receive, touch);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (receive.OnTouchBegin != null)
                    {
                        receive.OnTouchBegin(touch);
                    }
                    break;
                case TouchPhase.Ended:
                    if (receive.OnTouchEnd != null)
                    {
                        receive.OnTouchEnd(touch);
                    }

                    break;
                case TouchPhase.Stationary:
                    if (receive.OnTouchStationary != null)
                    {
                        receive.OnTouchStationary(touch);
                    }

                    break;
                case TouchPhase.Moved:
                    if (receive.OnTouchMove != null)
                    {
                        receive.OnTouchMove(touch);
                    }

                    break;
                case TouchPhase.Canceled:
                    if (receive.onTouchCancelled != null)
                    {
                        receive.onTouchCancelled(touch);
                    }

                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Call when a touch is ended to reset
        /// parameters
        /// </summary>
        private void ResetTouch()
        {
            _currentTouchFingerId = -1;
        }

        /// <summary>
        /// Calcul screen position Y of a given touch move delta
        /// </summary>
        private float GetYScreenMoveFromTouchMove(float touchDelta)
        {
            // The result always equals touchDelta * 1920 / Screen.width, the same scale as X. On
            // 1280x720 the ratio is 1.78, the reference height is 1080, and a 72 px move gives 72
            // * 1080 / 720 = 108.
            var screenRatio = (float) Screen.width / Screen.height;
            var screenWidth = 1920f / screenRatio;
            var moveYDelta = touchDelta * screenWidth / Screen.height;

            return moveYDelta;
        }

        /// <summary>
        /// Calcul screen position X of a given touch move delta
        /// </summary>
        private float GetXScreenMoveFromTouchMove(float touchDelta)
        {
            // This maps a pixel delta onto a 1920-wide reference. For example, 64 px on a
            // 1280-wide screen gives 96.
            var moveXDelta = touchDelta * 1920f / Screen.width;

            return moveXDelta;
        }

        #endregion
    }

}

/*
 * Fires OnOutFocus when this rect's vertical extent stops overlapping that of ParentMask, and
 * OnInFocus when it overlaps again. World-space corners are compared each frame, and horizontal
 * position is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class OutOfMaskBehaviourComponent : MonoBehaviour
    {
        public RectTransform ParentMask;
        private RectTransform _rectTransform;
        private Vector3[] _maskCorner;
        private Vector3[] _corners;

        /// <summary>
        /// Starts true, so an element that begins inside the mask raises nothing until it first
        /// leaves.
        /// </summary>
        private bool _isVisible = true;

        public UnityEvent OnOutFocus;
        public UnityEvent OnInFocus;

        // Use this for initialization
        void Start()
        {
            _rectTransform = transform as RectTransform;
            _maskCorner = GetCorners(ParentMask);
        }

        // Update is called once per frame
        void Update()
        {
            // No use to check if there is no event subscribe
            if (OnInFocus == null && OnOutFocus == null)
            {
                return;
            }

            _corners = GetCorners(_rectTransform);
            // Mask corners are re-read every frame, so a moving or resizing mask is taken into
            // account.
            _maskCorner = GetCorners(ParentMask);

            // GetWorldCorners puts bottom-left at index 0 and top-left at index 1, so this tests
            // the y ranges: with the mask spanning 0 to 100, a rect from 120 to 160 is out, while
            // one starting exactly at 100 still counts as in.
            if (!(_corners[0].y > _maskCorner[1].y || _corners[1].y < _maskCorner[0].y))
            {
                if (_isVisible)
                {
                    return;
                }
                if (OnInFocus != null)
                {
                    OnInFocus.Invoke();
                }
                _isVisible = true;
            }
            else
            {
                if (!_isVisible)
                {
                    return;
                }
                if (OnOutFocus != null)
                {
                    OnOutFocus.Invoke();
                }
                _isVisible = false;
            }
        }

        private Vector3[] GetCorners(RectTransform tr)
        {
            var corners = new Vector3[4];
            tr.GetWorldCorners(corners);
            return corners;
        }
    }
}

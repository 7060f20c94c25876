/*
 * Pins a RectTransform to the top of its parent. Start stretches its anchors across the parent's
 * top edge. Then Update, which also runs in edit mode, resets the anchored position to zero each
 * frame while the element is shorter than its parent.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Helpers
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class SetAnchoredPositionToTop : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private RectTransform _parentRectTransform;

        private readonly Vector3[] _corners = new Vector3[4];
        private readonly Vector3[] _parentCorners = new Vector3[4];

        void Start()
        {
            _rectTransform = transform as RectTransform;
            _parentRectTransform = transform.parent as RectTransform;
            // The parent is read only once here; if it was not a RectTransform at that time,
            // Update never does anything.
            if (_rectTransform != null)
            {
                _rectTransform.anchorMin = new Vector2(0, 1);
                _rectTransform.anchorMax = new Vector2(1, 1);
            }
        }

        void Update()
        {
            if (_rectTransform != null && _parentRectTransform != null)
            {
                _rectTransform.GetLocalCorners(_corners);
                _parentRectTransform.GetLocalCorners(_parentCorners);
                // Local corners [1] and [0] are top-left and bottom-left, so both sides compare
                // heights; an element as tall as or taller than its parent keeps its anchored
                // position.
                if (_corners[1].y - _corners[0].y < _parentCorners[1].y - _parentCorners[0].y)
                {
                    _rectTransform.anchoredPosition = new Vector2();
                }
            }
        }
    }
}

/*
 * Slides a container so that a chosen child RectTransform lines up with its origin, animating the
 * move with a TweenRectTransform on the container. SetCurrentActiveElement re-reads the children,
 * builds the tween target from the chosen child's offsetMin and starts the tween by its name.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class IndexFollowComponent : MonoBehaviour
    {
        public float AnimationDuration = 1;

        public GameObject ElementContainer;

        public bool MoveOnX = true;
        public bool MoveOnY = true;
        public bool MoveOnZ = true;
        private RectTransform[] _elements;
        private int _currentActiveElementIndex;
        private Vector3 _moveToApply;
        private TweenRectTransform _gotoTween;

        public void RefreshElements()
        {
            // Children are re-read on every selection; a child without a RectTransform becomes a
            // null entry.
            _elements = new RectTransform[ElementContainer.transform.childCount];
            for (var i = 0; i < ElementContainer.transform.childCount; i++)
            {
                _elements[i] = ElementContainer.transform.GetChild(i) as RectTransform;
            }
        }

        public void SetCurrentActiveElement(int index)
        {
            RefreshElements();
            // An out-of-range index leaves the earlier selection and tween as they were.
            if (index < 0 || index >= _elements.Length) return;
            _currentActiveElementIndex = index;
            _moveToApply = _elements[_currentActiveElementIndex].offsetMin;
            SetTweenForCurrentMove(_moveToApply);
            GameObjectExtension.RunTween(this, _gotoTween.Name);
        }

        private void SetTweenForCurrentMove(Vector3 moveToApply)
        {
            // The component is added once and then reconfigured, so repeated selections don't
            // stack tweens.
            if (_gotoTween == null)
            {
                _gotoTween = ElementContainer.AddComponent<TweenRectTransform>();
                _gotoTween.Name = "goto";
            }

            _gotoTween.Duration = AnimationDuration;

            _gotoTween.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _gotoTween.PosYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _gotoTween.PosZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            _gotoTween.FromPosition = (ElementContainer.transform as RectTransform).anchoredPosition3D;

            // Enabled axes take the negated offsetMin, so a child at (200, -50) moves the
            // container to x -200, y 50; a disabled axis keeps its current position.
            _gotoTween.ToPosition = new Vector3(MoveOnX ? -_moveToApply.x : (ElementContainer.transform as RectTransform).anchoredPosition3D.x, MoveOnY ? -_moveToApply.y : (ElementContainer.transform as RectTransform).anchoredPosition3D.y, MoveOnZ ? (ElementContainer.transform as RectTransform).anchoredPosition3D.z : (ElementContainer.transform as RectTransform).anchoredPosition3D.z);

            _gotoTween.Method = TweenMethod.Manual;
        }
    }
}

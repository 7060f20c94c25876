/*
 * Rescales the minimum and preferred sizes of a LayoutElement on the same object, setting each
 * halfway between its value at Start and that value divided by the inherited ScreenSpaceFactor.
 * Start stores the four originals once and applies them, and Update hands device checks to the
 * base class's RefreshIfDeviceChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ResponsiveLayoutElement : ResponsiveBase
    {
        private LayoutElement _layoutElement;

        private float _originalMinWidth;
        private float _originalMinHeight;
        private float _originalPreferredWidth;
        private float _originalPreferredHeight;

        private void Start()
        {
            _layoutElement = GetComponent<LayoutElement>();
            // Without a LayoutElement nothing is stored or applied.
            if (_layoutElement == null)
            {
                return;
            }
            _originalMinWidth = _layoutElement.minWidth;
            _originalMinHeight = _layoutElement.minHeight;
            _originalPreferredWidth = _layoutElement.preferredWidth;
            _originalPreferredHeight = _layoutElement.preferredHeight;
            Refresh();
        }

        private float GetLerpValue(float originalVal)
        {
            // Always derived from a stored original, so values don't shrink further on each
            // refresh; for example, 80 with a factor of 4 gives Lerp(80, 20, 0.5) = 50.
            return Mathf.Lerp(originalVal, originalVal / ScreenSpaceFactor, 0.5f);
        }

        // Update is called once per frame
        void Update()
        {
            RefreshIfDeviceChanged();
        }

        public override void Refresh()
        {
            _layoutElement.minWidth = GetLerpValue(_originalMinWidth);
            _layoutElement.minHeight = GetLerpValue(_originalMinHeight);
            _layoutElement.preferredWidth = GetLerpValue(_originalPreferredWidth);
            _layoutElement.preferredHeight = GetLerpValue(_originalPreferredHeight);
        }
    }
}

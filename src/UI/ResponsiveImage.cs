/*
 * Scales an Image's rect halfway between its starting size and that size divided by the inherited
 * ScreenSpaceFactor. This is applied in Start and then checked each frame through the base class's
 * RefreshIfDeviceChanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Image))]
    public class ResponsiveImage : ResponsiveBase
    {
        private RectTransform _rectTransform;
        private Vector2 _originalSizeDelta;

        public void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            if (_rectTransform == null)
            {
                return;
            }
            _originalSizeDelta = _rectTransform.sizeDelta;
            Refresh();
        }

        // Update is called once per frame
        void Update()
        {
            RefreshIfDeviceChanged();
        }

        public override void Refresh()
        {
            // Computed from the size stored in Start, so repeated refreshes don't compound; for
            // example, a width of 200 with a factor of 2 gives 150.
            _rectTransform.sizeDelta = Vector2.Lerp(_originalSizeDelta,
                _originalSizeDelta / ScreenSpaceFactor, 0.5f);
        }
    }
}

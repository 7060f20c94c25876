/*
 * Coroutine that moves a rect to the mouse pointer one frame after it starts. It flips the pivot
 * so the rect opens upward or leftward when it would otherwise run past the bottom or right screen
 * edge. Pixel positions are converted to canvas units by dividing by the scaler's zoom factor.
 */
using System.Collections;
using Assets.Scripts.Components.CanvasScalers;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class SetAnchroredPositionToMouseCoord : MonoBehaviour
    {

        /// <summary>
        /// Captured on the first call and written back each time, so any size change made between
        /// calls is undone.
        /// </summary>
        private Vector2 _sizeDelta;

        void Start()
        {
        }

        void OnEnable()
        {
        }

        public IEnumerator ResetPosition()
        {
            yield return null;
            RectTransform t = transform as RectTransform;
            if (t != null)
            {
                if (_sizeDelta == Vector2.zero)
                {
                    _sizeDelta = t.sizeDelta;
                }
                // y is measured downward from the top as a negative number: on a 1080-pixel-high
                // screen, a mouse at 780 gives −300.
                Vector2 vector = new Vector2(Input.mousePosition.x, -(Screen.height - Input.mousePosition.y));
                //0 y shoulb be at top
                t.pivot = new Vector2(0, 1);

                // If the rect, scaled by the zoom factor, would pass the bottom edge, it is placed
                // on the bottom edge with a bottom pivot so it extends upward.
                if (vector.y - t.rect.height * ScreenDensityCanvasScaler.CanvasZoomFactor < -Screen.height)
                {
                    vector.y = -Screen.height;
                    t.pivot = new Vector2(t.pivot.x, 0);
                }

                // Only the pivot changes here: x stays at the mouse, and the rect extends leftward
                // from it.
                if (vector.x + t.rect.width * ScreenDensityCanvasScaler.CanvasZoomFactor > Screen.width)
                {
                    t.pivot = new Vector2(1, t.pivot.y);
                }

                // A top-left anchor matches the coordinate system built above, where (0,0) is the
                // screen's top-left corner.
                t.anchorMin = new Vector2(0, 1);
                t.anchorMax = new Vector2(0, 1);

                vector.x = vector.x / ScreenDensityCanvasScaler.CanvasZoomFactor;
                vector.y = vector.y / ScreenDensityCanvasScaler.CanvasZoomFactor;

                t.anchoredPosition = vector;
                t.sizeDelta = _sizeDelta;
            }
        }

    }
}

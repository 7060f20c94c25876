/*
 * Insets a RectTransform from its parent by the configured overscan margins, stretching it to the
 * parent and shifting it when left and right, or top and bottom, differ. ApplyOverscan does the
 * layout, and OnDestroy detaches it from RootController's refresh event. Start removes the
 * component on its first run.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Controllers;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class OverscanConfig
    {
        public int Top { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }

    public class OverscanApplicatorComponent : MonoBehaviour
    {
        IEnumerator Start()
        {
            // Destroying the component here leads to OnDestroy, which unsubscribes ApplyOverscan.
            Destroy(this);
            yield break;
        }

        private void ApplyOverscan()
        {
            var conf = RvolutionBusiness.Instance.Configuration.OverscanConfig;
            if (conf == null)
            {
                return;
            }
            var rtr = GetComponent<RectTransform>();
            if (rtr == null)
            {
                Debug.LogError("Can't apply Overscan on a gameobject without a rect transform");
                return;
            }

            var canvas = GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                Debug.LogError("Auncun canvas trouvé");
                return;
            }

            var zoomer = canvas.GetComponent<ScreenDensityCanvasScaler>();
            var zoom = 1.0f;
            if (zoomer != null)
            {
                // The size margins are divided by this static zoom factor when the canvas carries
                // a ScreenDensityCanvasScaler; otherwise the factor of 1 leaves them unchanged.
                zoom = ScreenDensityCanvasScaler.CanvasZoomFactor;
            }

            rtr.anchorMin = Vector2.zero;
            rtr.anchorMax = Vector2.one;
            // With stretched anchors, shifting by half the difference and shrinking by the sum
            // sets each edge apart: Left 20, Right 10 and zoom 1 give x 5 and width delta -30, so
            // the left edge sits 20 in and the right edge 10 in.
            rtr.anchoredPosition = new Vector2((0.5f * conf.Left - 0.5f * conf.Right), (0.5f * conf.Bottom - 0.5f * conf.Top));
            rtr.sizeDelta = new Vector2(-conf.Right - conf.Left, -conf.Top - conf.Bottom) / zoom;
        }

        void OnDestroy()
        {
            if (RootController.Instance != null)
            {
                RootController.Instance.OnRefreshOverscan -= ApplyOverscan;
            }
        }
    }
}

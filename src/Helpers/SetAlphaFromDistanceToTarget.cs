/*
 * Fades a UI element according to its horizontal distance from a target rect. Each frame, Update
 * recomputes a reference distance with GetDist. It then sets the CanvasGroup alpha to 1 +
 * MinimumOpacity minus the ratio of the centre-to-centre x gap to that distance. Start first finds
 * the nearest Canvas, which decides how the reference distance is measured.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class SetAlphaFromDistanceToTarget : MonoBehaviour
    {
        public bool CameraCanvas { get; set; }

        public RectTransform Target;
        private RectTransform _rect;

        public CanvasGroup canvasGroup;
        public float MinimumOpacity;

        /// <summary>
        /// This multiplies the target's world width on camera canvases. With a target 2 wide, 3
        /// here gives a distance of 6, and alpha reaches MinimumOpacity at a gap of 6.
        /// </summary>
        public float nbElementVisible = 3f;
        private float _dist;

        private Vector3[] _corners;

        [ExecuteInEditMode]
        void Start()
        {
            if (canvasGroup == null)
                canvasGroup = GetComponent<CanvasGroup>();
            _rect = GetComponent<RectTransform>();
            _corners = new Vector3[4];
            GetCanvas(gameObject);
            _dist = GetDist();
        }

        void Update()
        {
            _dist = GetDist();
            // Example: with MinimumOpacity 0.2 and a gap of half the distance, alpha = 1.2 − 0.5 =
            // 0.7.
            canvasGroup.alpha = 1 + MinimumOpacity - Mathf.Abs(GetCentroid(Target).x - GetCentroid(_rect).x) / _dist;
        }


        Vector3 GetCentroid(RectTransform transform)
        {
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            return (corners[0] + corners[1] + corners[2] + corners[3]) / 4;
        }

        float GetDist()
        {
            // Overlay canvases work in screen pixels, so half the screen width is used; a
            // 1920-pixel-wide screen gives 960.
            if (!CameraCanvas)
                return Screen.width * 0.5f;

            Target.GetWorldCorners(_corners);
            return Mathf.Abs(_corners[0].x - _corners[2].x) * nbElementVisible;
        }

        void GetCanvas(GameObject g)
        {
            Canvas c = null;
            if (g.GetComponent<Canvas>() != null)
            {
                c = g.GetComponent<Canvas>();
                CameraCanvas = c.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else
            {
                if (g.transform.parent != null)
                    GetCanvas(g.transform.parent.gameObject);
            }
        }
    }
}

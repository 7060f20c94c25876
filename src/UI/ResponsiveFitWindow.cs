using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class ResponsiveFitWindow : ResponsiveBase
    {
        /*
        To make this script work the content must be aligned to center
        */

        /// <summary>
        /// Store the rectTransform for the layer Element
        /// </summary>
        public RectTransform SelectionPanel { get; set; }

        private void Awake()
        {
            SelectionPanel = GetComponent<RectTransform>();
            Refresh();
        }

        // Update is called once per frame
        void Update()
        {
            RefreshIfDeviceChanged();
        }

        public override void Refresh()
        {
            if (SelectionPanel == null)
            {
                return;
            }

            var values = SelectionPanel.sizeDelta *
                        ScreenDensityCanvasScaler.CanvasZoomFactor;

            // Screens with a diagonal of 9.1 or more keep the panel's own size while it fits;
            // anything else is forced to the full screen.
            if (ScreenHelper.CurrentDevice.Diagonal >= 9.1 && (values.x <= Screen.width && values.y <= Screen.height)) // is a big screen device lets remove the component if needed
            {
                return;
            }

            // Screen pixels are divided by the zoom factor to get canvas units, e.g. 1920x1080 at
            // zoom 2 gives 960x540.
            var vals = new Vector2(Screen.width, Screen.height);
            vals = vals / ScreenDensityCanvasScaler.CanvasZoomFactor;

            // The panel do not fit into the canvas reformat it to look pretty
            SelectionPanel.sizeDelta = vals;
        }
    }
}

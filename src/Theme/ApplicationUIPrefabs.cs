/*
 * Groups menu prefab definitions into separate lists for buttons, borders and shadows.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Theme
{
    class ApplicationUIPrefabs
    {
        public List<ApplicationUIPrefab> ButtonPrefabs { get; set; }
        public List<ApplicationUIPrefab> BorderPrefabs { get; set; }

        public List<ApplicationUIPrefab> ShadowPrefabs { get; set; }
    }
}
